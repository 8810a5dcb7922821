/*
 * The notice shown when the permission output runs without a valid licence: which edition the
 * function belongs to, and how many lines the output is cut to.
 */
using System;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal static class FreeEditionLimit
    {
        public static string NoticeText()
        {
            return Messages.Message(10054) + Messages.Message(10053) + Messages.Message(10055) + Environment.NewLine +
                Messages.Message(415) + 10.ToString() + Messages.Message(416);
        }
    }
}
