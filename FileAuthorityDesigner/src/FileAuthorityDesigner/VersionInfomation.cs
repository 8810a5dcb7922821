/*
 * Help > About: the version dialog with its texts in the current language.
 */
using Weldaria.Win.UserControl;

namespace FileAuthorityDesigner
{
    public class VersionInfomation : TorvoLio_VersionInfomation
    {
        public VersionInfomation()
        {
            SetLang();
        }
    }
}
