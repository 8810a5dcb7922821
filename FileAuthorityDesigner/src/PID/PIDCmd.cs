/*
 * Picks the message for the current licence status, writes it to the console and returns it.
 * Expired, wrong-machine, wrong-user and unknown statuses each get their own resource text.
 */
using System;
using MultiCommon;
using static PID.PIDCore;
using FileAuthorityDesigner.Lib;

namespace PID
{
	internal class PIDCmd
	{
		public static string ShowLicenseMessageCmd()
		{
			string text = null;
			switch (GlobalPIDValues.pidValues.LicenceStatus)
			{
			case LIC_STATUS.EXPIRED:
				text = CultureControl.GetResString("CLS_PWN_ERR_EXP");
				Console.WriteLine(text);
				break;
			case LIC_STATUS.INVALID_MACHINE:
				// Three resource lines are joined with line breaks into one message.
				text = CultureControl.GetResString("CLS_PWN_ERR_MCN001") + Environment.NewLine + CultureControl.GetResString("CLS_PWN_ERR_MCN002") + Environment.NewLine + CultureControl.GetResString("CLS_PWN_ERR_MCN003");
				Console.WriteLine(text);
				break;
			case LIC_STATUS.INVALID_USER:
				text = CultureControl.GetResString("CLS_PWN_ERR_ACC001") + Environment.NewLine + CultureControl.GetResString("CLS_PWN_ERR_ACC002") + Environment.NewLine + CultureControl.GetResString("CLS_PWN_ERR_ACC003");
				Console.WriteLine(text);
				break;
			// A valid licence and no licence at all both return null without printing anything, so
			// callers treat null as no message.
			case LIC_STATUS.VALID:
			case LIC_STATUS.NOT_EXIST:
				break;
			default:
				text = CultureControl.GetResString("CLS_PWN_ERR_INV");
				Console.WriteLine(text);
				break;
			}
			return text;
		}
	}
}
