/*
 * Entry point passing arguments to FileAuthorityDesigner.Program.Main, returning its exit code.
 */
namespace FADCmd
{
    using System.Runtime.CompilerServices;

    internal class FADCmd
    {
        private static int Main(string[] args)
        {
            return FileAuthorityDesigner.Program.Main(args);
        }
    }
}
