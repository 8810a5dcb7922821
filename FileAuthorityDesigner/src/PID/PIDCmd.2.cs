/*
 * Turns the global license status into a localized message, writing it to the console and
 * returning it.
 */
using System;
using MultiCommon;
using PIDCore;

namespace PID
{
    internal class PIDCmd
    {
        /// <summary>
        /// Returns null for VALID and NOT_EXIST, so a non-null result means a problem message was
        /// shown; the machine and user cases join three resource strings with Environment.NewLine.
        /// </summary>
        public static string ShowLicenseMessageCmd()
        {
            string message = null;

                switch (GlobalPIDValues.pidValues.LicenceStatus)
                {
                    case LIC_STATUS.EXPIRED:
                        message = CultureControl.GetResString("CLS_PWN_ERR_EXP");
                    Console.WriteLine(message);
                        break;
                    case LIC_STATUS.INVALID_MACHINE:
                        message = CultureControl.GetResString("CLS_PWN_ERR_MCN001") + Environment.NewLine +
                                  CultureControl.GetResString("CLS_PWN_ERR_MCN002") + Environment.NewLine +
                                  CultureControl.GetResString("CLS_PWN_ERR_MCN003");
                    Console.WriteLine(message);
                        break;
                    case LIC_STATUS.INVALID_USER:
                        message = CultureControl.GetResString("CLS_PWN_ERR_ACC001") + Environment.NewLine +
                                  CultureControl.GetResString("CLS_PWN_ERR_ACC002") + Environment.NewLine +
                                  CultureControl.GetResString("CLS_PWN_ERR_ACC003");
                    Console.WriteLine(message);
                    break;
                    case LIC_STATUS.VALID:
                    break;
                    case LIC_STATUS.NOT_EXIST:
                    break;
                    // Any status not listed above gets the generic invalid-license message.
                    default:
                        message = CultureControl.GetResString("CLS_PWN_ERR_INV");
                    Console.WriteLine(message);
                    break;
                }

            return message;
        }

    }
}
