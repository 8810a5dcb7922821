/*
 * Negative result codes for a password check: protected, unprotected, bad file and error.
 */
using System.Security.Cryptography;

namespace FileAuthorityDesigner.PasswordCheck
{
    static class FPMain
    {
        public const int RET_PROTECT = -1;
        public const int RET_UNPROTECT = -2;
        public const int RET_BAD_FILE = -7;
        public const int RET_ERROR = -11;
    }
}
