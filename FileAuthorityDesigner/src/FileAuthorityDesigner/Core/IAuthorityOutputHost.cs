/*
 * What the permission report engine needs of the window that runs it.
 */
namespace FileAuthorityDesigner
{
    internal interface IAuthorityOutputHost
    {
        /// <summary>Held for every write to the report sheet.</summary>
        object SheetLock { get; }
        void OnCurrentPath(string strFullPath);
        /// <summary>An account seen for the first time: its column is to be headed.</summary>
        void OnNewAccount(string strNTAccount_LongName_Fixed, int nColumn_Auhtolity, string strServerName_FileRoot);
        void RequestCancel();
        bool IsCancelRequested { get; }
        bool IsCommandLine { get; }
    }
}
