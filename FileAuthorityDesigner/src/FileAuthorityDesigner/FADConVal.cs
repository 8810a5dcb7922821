/*
 * The program's settings, held by FADConfig.fadConval: window bounds, grid column widths,
 * splitter positions, network places, language, option flags, log switches, LDAP passwords and
 * output-history settings. ReadConfig loads them at start and WriteConfig saves them, as XML
 * beside the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    public class FADConVal
    {
        // Window bounds and state of the last session (0: not saved, the default size is used).
        public int X;
        public int Y;
        public int WIDTH;
        public int HEIGHT;
        public int STATE;

        // Column widths of the permission and share grids, and "top,right" splitter distances,
        // as comma lists.
        public string DGVCOLS;
        public string SHDGVCOLS;
        public string PNLDIS;

        // Network places of the folder tree.
        public List<string> UNC = new List<string>();

        // Language as an LCID (1041, 1033); 0 follows the culture.
        public int LICD;

        // Options of the Tool menu.
        public bool COLORICON;
        public bool FETCHDIR;
        public bool OwnerSettingDisplay;
        public bool Evnetlog;
        public bool EvnetlogText;

        // Log switches (FADLog): with no choice made, logging is on, masking and detail are off.
        public bool LogEnabled = true;
        public bool LogMask;
        public bool DEBUG;

        // Directory credentials per DNS domain (LDAP_Password).
        public List<LdapPasswordEntry> LDAPPasswords = new List<LdapPasswordEntry>();

        // Authority tab.
        public bool AutholityDetail;
        public double CommitItemsPerSecond;

        // Output tab.
        public bool CheckBoxOutputOmitInherited;
        public int NumericUpDownOutputKeepLevel = 2;
        public bool CheckBoxOutputPassword;
        public bool CLRRMV;

        // User list: search by account name key.
        public bool SRCKEY;

        public string OPTION = "";

        // Output history: outputs kept per target, and their folder ("" = <exe>\history).
        public int OutputHistoryKeep = 10;
        public string OutputHistoryFolder = "";

        /// <summary>
        /// LICD → culture name for CultureControl.SetCulture.
        /// </summary>
        public static Dictionary<int, string> dicLang = new Dictionary<int, string>
        {
            { (int)Messages.ENUM_LCID.JAPANESE, "ja-JP" },
            { (int)Messages.ENUM_LCID.ENGLISH, "en-US" },
        };

        public static string ConfigPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FADConfig.xml"); }
        }

        /// <summary>
        /// Settings saved by WriteConfig, or the defaults when none are saved or the file cannot
        /// be read.
        /// </summary>
        public static FADConVal ReadConfig()
        {
            try
            {
                if (File.Exists(ConfigPath))
                {
                    using (FileStream stream = File.OpenRead(ConfigPath))
                    {
                        return (FADConVal)new XmlSerializer(typeof(FADConVal)).Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("FADConVal.ReadConfig; " + ConfigPath, ex);
            }
            return new FADConVal();
        }

        /// <summary>
        /// Saves the settings; a failure is thrown to the caller.
        /// </summary>
        public static void WriteConfig(FADConVal conval)
        {
            using (FileStream stream = File.Create(ConfigPath))
            {
                new XmlSerializer(typeof(FADConVal)).Serialize(stream, conval);
            }
        }
    }
}
