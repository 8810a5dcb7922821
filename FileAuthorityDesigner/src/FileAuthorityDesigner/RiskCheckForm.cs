/*
 * Tool > Risk Check: the authority output to read and the report of the folders and files on
 * which broad groups have more than read access.
 */
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal class RiskCheckForm : ReportToolForm
    {
        public RiskCheckForm()
            : base(10531, 10533, new[] { 10189 }, 10190, 10535, "RiskCheck_")
        {
        }

        protected override string Create(string[] astrInput, string strReport, bool IsInherited)
        {
            return Messages.Message(10534) + RiskCheck.Create(astrInput[0], strReport, IsInherited).ToString("N0");
        }
    }
}
