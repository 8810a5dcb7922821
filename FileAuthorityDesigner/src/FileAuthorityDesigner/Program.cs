/*
 * The start of the window (FileAuthorityDesigner.exe) and of the console front end (FADCmd.exe,
 * which hands its arguments and exit code through here). Messages, settings, the log switches,
 * the language and the stored LDAP sign-ins are loaded first; then the main window runs, or, from
 * FADCmd, the command on the command line. The window refuses commands.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using MultiCommon;

namespace FileAuthorityDesigner
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            EmbeddedAssemblies.Register();
            Assembly entry = Assembly.GetEntryAssembly();
            UIMode.IsCUI = entry != null && string.Equals(entry.GetName().Name, "FADCmd", StringComparison.OrdinalIgnoreCase);

            Init();

            if (UIMode.IsCUI)
            {
                return StartCommand.CommandLine.Run(args);
            }
            if (args.Length > 0)
            {
                MessageDialog.Show(null, Messages.Message(1149), Messages.Message(100), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return 2;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain400_Main());
            return 0;
        }

        /// <summary>
        /// Messages, settings, the log and its detail switch, the language and the stored LDAP
        /// sign-ins; the licence status is the licence library's own.
        /// </summary>
        internal static void Init()
        {
            Messages.Init();
            FADDefine.Init_Dic();
            FADConfig.fadConval = FADConVal.ReadConfig();
            FADLog.Init();
            FADLog.IsDetail = FADConfig.fadConval.DEBUG;
            if (FADConfig.fadConval.LICD != 0)
            {
                Messages.LCID = (Messages.ENUM_LCID)FADConfig.fadConval.LICD;
            }
            string strLang;
            if (FADConVal.dicLang.TryGetValue((int)Messages.LCID, out strLang))
            {
                CultureControl.SetCulture(strLang);
            }
            LdapPasswordStore.Apply(FADConfig.fadConval.LDAPPasswords);
        }
    }
}
