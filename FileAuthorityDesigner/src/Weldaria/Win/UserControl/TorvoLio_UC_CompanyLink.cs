/*
 * A link to the maker's site: shows TargetURL and, when clicked, asks before opening it.
 */
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;

namespace Weldaria.Win.UserControl
{
    public class TorvoLio_UC_CompanyLink : System.Windows.Forms.UserControl
    {
        private readonly LinkLabel m_linkLabel = new LinkLabel();

        public TorvoLio_UC_CompanyLink()
        {
            m_linkLabel.Dock = DockStyle.Fill;
            // Clicking asks before opening TargetURL, with the containing form as the dialog's
            // owner, and then marks the link as visited.
            m_linkLabel.LinkClicked += delegate
            {
                WebLink.OpenWithConfirm(FindForm(), Messages.Message(2021), TargetURL);
                m_linkLabel.LinkVisited = true;
            };
            Controls.Add(m_linkLabel);
        }

        public string TargetURL
        {
            // The URL is the label's own visible text, so setting it changes both what is shown
            // and what is opened.
            get { return m_linkLabel.Text; }
            set { m_linkLabel.Text = value; }
        }
    }
}
