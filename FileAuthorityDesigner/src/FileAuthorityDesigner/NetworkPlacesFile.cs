/*
 * The network places of the folder tree (\\server and \\server\share), kept in Settings.xml
 * beside the program.
 */
using System.Collections.Generic;
using System.Linq;
using Weldaria.Win.Class;

namespace FileAuthorityDesigner
{
    internal static class NetworkPlacesFile
    {
        public static string FullPath
        {
            get { return TorvoLio_XMLFileWin.XMLAtExecutablePathFullPath; }
        }

        /// <summary>null when there is no file.</summary>
        public static string[] Load()
        {
            SettingsAtExecutePath[] settings = TorvoLio_XMLFileWin.XMLAtExecutablePathLoad();
            return settings == null ? null : settings.Select(s => s.UNC).ToArray();
        }

        public static void Save(List<string> paths)
        {
            TorvoLio_XMLFileWin.XMLAtExecutablePathSave(paths.Select(p => new SettingsAtExecutePath { UNC = p }).ToArray());
        }
    }
}
