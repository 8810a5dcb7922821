/*
 * Tool > Audit Report: the previous and the current authority output, and the report of what
 * changed between them.
 */
using System;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal class AuditDiffForm : ReportToolForm
    {
        public AuditDiffForm()
            : base(10123, 10168, new[] { 10154, 10155 }, 10157, 10163, "AuditDiff_")
        {
        }

        protected override string Create(string[] astrInput, string strReport, bool IsInherited)
        {
            AuditDiff.Result result = AuditDiff.Create(astrInput[0], astrInput[1], strReport, IsInherited);
            string strMessage = Messages.Message(10161) + result.Total.ToString("N0");
            return result.Warning == "" ? strMessage : strMessage + Environment.NewLine + result.Warning;
        }
    }
}
