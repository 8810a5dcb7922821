/*
 * Holds one global flag, IsAsynchronous, which defaults to true.
 */
namespace FileAuthorityDesigner.Lib
{
    internal static class DebugSwitch
    {
        public static bool IsAsynchronous = true;
    }
}
