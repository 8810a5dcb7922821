/*
 * Where the time of a permission report goes: each phase adds the time from its Start, on any
 * thread, and the summary log gets one line for the walk and one for the work after it.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace FileAuthorityDesigner
{
    internal static class OutputTiming
    {
        public enum Phase
        {
            // the walk
            List, Rules, Ace, Account, Owner, Stat, UiPath, Lock, Row,
            // after it
            ReverseLookup, Sort, HyperLink,
        }

        private static readonly long[] s_ticks = new long[(int)Phase.HyperLink + 1];
        private static readonly long[] s_counts = new long[(int)Phase.HyperLink + 1];

        public static void Reset()
        {
            for (int i = 0; i < s_ticks.Length; i++)
            {
                Interlocked.Exchange(ref s_ticks[i], 0);
                Interlocked.Exchange(ref s_counts[i], 0);
            }
        }

        public static long Start()
        {
            return Stopwatch.GetTimestamp();
        }

        public static void Add(Phase phase, long start)
        {
            Interlocked.Add(ref s_ticks[(int)phase], Stopwatch.GetTimestamp() - start);
            Interlocked.Increment(ref s_counts[(int)phase]);
        }

        /// <summary>"OutputTiming: walk List=120ms/35 Rules=…" (milliseconds/times).</summary>
        public static string WalkText()
        {
            return Text("walk", Phase.List, Phase.Row);
        }

        public static string PostText()
        {
            return Text("post", Phase.ReverseLookup, Phase.HyperLink);
        }

        private static string Text(string strTitle, Phase first, Phase last)
        {
            return "OutputTiming: " + strTitle + " " + string.Join(" ", Enumerable.Range((int)first, last - first + 1).Select(i =>
                (Phase)i + "=" + (Interlocked.Read(ref s_ticks[i]) * 1000 / Stopwatch.Frequency) + "ms/" + Interlocked.Read(ref s_counts[i])));
        }
    }
}
