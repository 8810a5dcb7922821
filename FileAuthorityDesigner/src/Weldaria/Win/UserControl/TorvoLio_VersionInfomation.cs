using FileAuthorityDesigner.Lib;
using System.Reflection;
using System.Windows.Forms;

namespace Weldaria.Win.UserControl
{
    public partial class TorvoLio_VersionInfomation : Form
    {
        public TorvoLio_VersionInfomation()
        {
            InitializeComponent();
            ShowIcon = false;
            // A later SetLang call overwrites the title set here.
            this.Text = "バージョン情報";

            textBoxProductVersion.Text = Application.ProductVersion;
            textBoxProductName.Text = Application.ProductName;
            textBoxCompanyName.Text = Application.CompanyName;

            // 著作権情報を実行アセンブリから取得する
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            string strCopyright = "-";
            object[] attributes = entryAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes != null && attributes.Length != 0)
            {
                strCopyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
            else
            {
                strCopyright = "Copyright (c) Vendor Co., Ltd.";
            }
            labelCopyright.Text = strCopyright;
        }

        /// <summary>
        /// 表示言語を設定する
        /// </summary>
        protected void SetLang()
        {
            this.Text = Messages.Message(2030);
            label2.Text = Messages.Message(2031);
            label1.Text = Messages.Message(2032);
            label3.Text = Messages.Message(2033);
        }

        /// <summary>
        /// リンク先URLを設定する
        /// </summary>
        /// <param name="strTargetURL"></param>
        public void SetURL(string strTargetURL)
        {
            torvoLio_UC_CompanyLink.TargetURL = strTargetURL;
        }
    }
}
