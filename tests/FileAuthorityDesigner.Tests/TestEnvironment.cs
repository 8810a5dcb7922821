using FileAuthorityDesigner.Lib;
using Xunit;

// The program keeps its messages, settings and log switches in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileAuthorityDesigner.Tests
{
    /// <summary>
    /// The start-up steps that every test needs, done once for the test run.
    /// </summary>
    internal static class TestEnvironment
    {
        private static readonly object s_lock = new object();

        public static void Init()
        {
            lock (s_lock)
            {
                if (Messages.IsInitialized) return;
                Messages.Init();
                FADDefine.Init_Dic();
                FADConfig.fadConval = new FADConVal();
            }
        }
    }
}
