/*
 * Declares the callbacks a user-matrix host exposes to fill one sheet column from a directory or
 * account name, plus a shared lock object.
 */
using System.Windows.Forms;
using System.DirectoryServices;
using VB = Microsoft.VisualBasic;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Core;

namespace FileAuthorityDesigner.Core
{
    interface IUserMatrixHost
    {
        void LookupColumnByCN(string strLDAP_DN_Full, int nColumn);
        void LookupColumnByNTAccount(string strNTAccount_LongName_Fixed, int nColumn, string strServerName_FileRoot);
        object SheetLock { get; }

    }
}
