/*
 * Returns true only when the global licence status is VALID. Otherwise it shows an information
 * message built from three Messages texts, titled with the calling form's text, and returns false.
 */
using FileAuthorityDesigner.Lib.UI;
using System;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner {
	internal class LicenseCheck
	{
		public static bool CheckLicStatus(Form frm)
		{
			bool result;
			if (PID.PIDCore.GlobalPIDValues.pidValues.LicenceStatus != PID.PIDCore.LIC_STATUS.VALID)
			{
				MessageDialog.Show(frm, Messages.Message(10054) + Messages.Message(10053) + Messages.Message(10055) + Environment.NewLine, frm.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}
}
