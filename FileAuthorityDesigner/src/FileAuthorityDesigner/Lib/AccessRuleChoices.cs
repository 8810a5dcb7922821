/*
 * The choices a permission entry offers, in the current language: allow or deny, and what it
 * applies to (the last choice is a file's own, the others a folder's).
 */
namespace FileAuthorityDesigner.Lib
{
    internal static class AccessRuleChoices
    {
        public static string[] AccessControlTypeItems
        {
            get { return new string[] { Messages.Message(311), Messages.Message(312) }; }
        }

        /// <summary>
        /// This folder only, …, Files only (0-6, a folder's) and This object
        /// only (7, a file).
        /// </summary>
        public static string[] ApplyOntoItems
        {
            get { return Messages.MessageArray(1088); }
        }
    }
}
