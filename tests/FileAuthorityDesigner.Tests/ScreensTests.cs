/*
 * Builds each listed dialog under English and Japanese settings, shows it, pumps messages so its
 * Load runs, checks that it has a caption and closes it. The language and culture are static
 * program state, so they are restored afterwards whatever happens.
 */
using System;
using System.Windows.Forms;
using FileAuthorityDesigner.ExcelApply;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    public class ScreensTests
    {
        // Every built dialog is constructed in both languages: an unregistered message id, a
        // missing resource or a broken font makes its constructor or Load throw.
        [Theory]
        [InlineData(1033, "en-US")]
        [InlineData(1041, "ja-JP")]
        public void BuiltDialogs_ConstructAndLoad_InEachLanguage(int lcid, string culture)
        {
            // Program start-up has to run first, because the form array below already calls
            // Messages.Message.
            TestEnvironment.Init();
            Messages.ENUM_LCID saved = Messages.LCID;
            try
            {
                // Both settings are switched before the array is built, so every constructor below
                // runs under the chosen language and culture.
                Messages.LCID = (Messages.ENUM_LCID)lcid;
                MultiCommon.CultureControl.SetCulture(culture);
                Form[] forms =
                {
                    new PermissionEditForm(@"C:\Share\Data", true, @"VEGA\taro", "M+0; [R+0]"),
                    new OrphanSidConfirmForm(3, 5),
                    new OrphanSidConfirmForm(string.Format(Messages.Message(10499), 2), Messages.Message(10498), Messages.Message(10554)),
                    new CommitProgressForm(Environment.CurrentDirectory, new ItemCounter(Environment.CurrentDirectory), 300),
                    new ErrForm(new[] { "error one" }),
                    new PurchaseDialog(),
                    new PIDWin_RegFormFAD1(),
                    new LDAP_Password(),
                    new NTAccountViewer(),
                };
                foreach (Form form in forms)
                {
                    using (form)
                    {
                        // Show followed by DoEvents lets Load run; the type name in the assertion
                        // identifies a dialog left without a caption.
                        form.Show();
                        Application.DoEvents();
                        Assert.False(string.IsNullOrEmpty(form.Text), form.GetType().Name);
                        form.Close();
                    }
                }
            }
            finally
            {
                // Restored in finally because later tests share this static state and expect
                // English.
                Messages.LCID = saved;
                MultiCommon.CultureControl.SetCulture("en-US");
            }
        }
    }
}
