/*
 * Loads and saves an array of SettingsAtExecutePath records as XML with XmlSerializer, in
 * Settings.xml beside the running executable. Each record holds one public UNC string, which
 * XmlSerializer writes as an element of that name.
 */
using System.Xml.Serialization;
using System.IO;

namespace Weldaria.Win.Class
{
    public class SettingsAtExecutePath
    {
        /// <summary>
        /// UNCパス(//Server/Share)
        /// </summary>
        public string UNC;
    }

    public static class TorvoLio_XMLFileWin
    {
        private static string XMLAtExecutablePathSetting = "Settings.xml";

        /// <summary>
        /// XMLAtExePath　;　フルパス
        /// </summary>
        public static string XMLAtExecutablePathFullPath
        {
            get
            {
                // The path is rebuilt on each read from the executable's folder; for example, a
                // program in C:\Tools gives C:\Tools\Settings.xml.
                return TorvoLio_FileWin.GetExecutableDirectoryPath() + @"\" + XMLAtExecutablePathSetting;
            }
        }

        /// <summary>
        /// 実行ファイルと置いているSettings.xmlを、読み込む（ロード）
        /// </summary>
        public static SettingsAtExecutePath[] XMLAtExecutablePathLoad()
        {
            //serializerのインスタンス作る
            if (System.IO.File.Exists(XMLAtExecutablePathFullPath))
            {
                // This runs only when the file exists; a missing file returns null rather than an
                // empty array, so callers must check for null.
                XmlSerializer mySerializer01 = new XmlSerializer(typeof(SettingsAtExecutePath[]));
                //読み込みモードでストリームを開く
                FileStream myFile01 = new FileStream(XMLAtExecutablePathFullPath, FileMode.Open, FileAccess.Read);
                //ファイル取得したデータを返す
                SettingsAtExecutePath[] settingsAtExecutePaths = (SettingsAtExecutePath[])mySerializer01.Deserialize(myFile01);
                myFile01.Close();

                return settingsAtExecutePaths;
            }

            return null;
        }

        /// <summary>
        /// 実行ファイルと置いているSettings.xmlを、保存する
        /// </summary>
        /// <param name="settingsAtExecutePaths"></param>
        public static void XMLAtExecutablePathSave(SettingsAtExecutePath[] settingsAtExecutePaths)
        {
            XmlSerializer mySerializer01 = new XmlSerializer(typeof(SettingsAtExecutePath[]));
            // FileMode.Create truncates an existing file, so the given array replaces the previous
            // settings entirely.
            FileStream myFile01 = new FileStream(XMLAtExecutablePathFullPath, FileMode.Create);
            mySerializer01.Serialize(myFile01, settingsAtExecutePaths);
            myFile01.Close();
        }

    }
}
