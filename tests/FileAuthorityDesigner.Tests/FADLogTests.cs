/*
 * Checks the logger through its static entry points. Each test calls TestEnvironment.Init, writes
 * entries tagged with a fresh GUID marker, and reads back only the lines that carry that marker,
 * so entries other tests leave in the same log do not change the counts. The switches
 * FADLog.IsDetail, FADConfig.fadConval.LogEnabled and EvnetlogText are static state shared by
 * every test, so the tests that change them set them again in finally blocks. The last test packs
 * the logs into a zip and reads every entry back as text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    public class FADLogTests
    {
        [Fact]
        public void Error_WritesOneEntryWithItsPlaceAndTheException()
        {
            TestEnvironment.Init();
            // The "N" format gives 32 hex digits with no hyphens, so the marker stays one token
            // inside a tab-separated line.
            string marker = Guid.NewGuid().ToString("N");

            FADLog.Error("copy failed " + marker, new InvalidOperationException("inner text"));

            // Single fails unless exactly one line holds the marker. After the split on tabs,
            // field 1 is the level, field 3 the place, field 4 the message, and fields 5 and 6 the
            // exception's type and message.
            string[] fields = TestEnvironment.LogLinesWith(marker).Single().Split('\t');
            Assert.Equal("ERROR", fields[1]);
            // Only the file and method part of the place is checked; whatever follows the colon is
            // left open.
            Assert.StartsWith("FADLogTests.cs(Error_WritesOneEntryWithItsPlaceAndTheException:", fields[3]);
            Assert.Equal("copy failed " + marker, fields[4]);
            Assert.Equal("System.InvalidOperationException", fields[5]);
            Assert.Equal("inner text", fields[6]);
        }

        [Fact]
        public void DetailAndLogSwitches_DecideWhichEntriesAreWritten()
        {
            TestEnvironment.Init();
            string marker = Guid.NewGuid().ToString("N");
            try
            {
                FADLog.IsDetail = false;
                FADLog.Info("info off " + marker);
                FADLog.Summary("summary off " + marker);
                FADLog.Error("error off " + marker, null);
                // With detail off, only the error is written and the Info and Summary calls leave
                // nothing.
                Assert.Equal(new[] { "ERROR" }, TestEnvironment.LogLinesWith(marker).Select(l => l.Split('\t')[1]));

                FADLog.IsDetail = true;
                // Turning detail on also sets DEBUG in the shared config.
                Assert.True(FADConfig.fadConval.DEBUG);
                FADLog.Info("info on " + marker);
                FADLog.Summary("summary on " + marker);
                // The error from the first step is still in the log, so it comes first, before the
                // two entries written now.
                Assert.Equal(new[] { "ERROR", "INFO", "SUMMARY" }, TestEnvironment.LogLinesWith(marker).Select(l => l.Split('\t')[1]));

                FADConfig.fadConval.LogEnabled = false;
                FADLog.Error("error disabled " + marker, null);
                // With LogEnabled off even an error is dropped, so the count stays at 3.
                Assert.Equal(3, TestEnvironment.LogLinesWith(marker).Length);
            }
            finally
            {
                FADLog.IsDetail = false;
                FADConfig.fadConval.LogEnabled = true;
            }
        }
        [Fact]
        public void TextEventLog_IsWrittenOnlyWhileLogsAreRecorded()
        {
            TestEnvironment.Init();
            string marker = Guid.NewGuid().ToString("N");
            // The text event log is read from the file named with today's local date.
            string file = Path.Combine(FADLog.LogFolder, "FADEventlog_" + DateTime.Now.ToString("yyyyMMdd") + ".tsv");
            bool IsText = FADConfig.fadConval.EvnetlogText;
            try
            {
                FADConfig.fadConval.EvnetlogText = true;
                FADEventLog.WriteEventLog(710, "on " + marker);
                FADConfig.fadConval.LogEnabled = false;
                FADEventLog.WriteEventLog(710, "off " + marker);
                // Only the entry written while logging was on is found; the message is the last
                // tab-separated field.
                Assert.Equal(new[] { "on " + marker }, File.ReadAllLines(file).Where(l => l.Contains(marker)).Select(l => l.Split('\t').Last()));
            }
            finally
            {
                FADConfig.fadConval.EvnetlogText = IsText;
                FADConfig.fadConval.LogEnabled = true;
            }
        }

        [Fact]
        public void SupportZip_HoldsTheLogs_AndHidesNamesWhenMasked()
        {
            TestEnvironment.Init();
            string marker = Guid.NewGuid().ToString("N");
            // The message holds an account, a UNC path and a folder name that masking must remove,
            // plus the marker that must survive it.
            FADLog.Error(@"copy failed for VEGA\taro on \\fileserv01\Projects\Budget " + marker, null);
            string zipPath = Path.Combine(Path.GetTempPath(), marker + ".zip");
            try
            {
                string keyFile;
                // Unmasked, the call returns at least 1 and gives no key file.
                Assert.True(FADLog.CreateSupportZip(zipPath, false, 1, "environment " + marker, out keyFile) >= 1);
                Assert.Null(keyFile);
                string plain = ZipText(zipPath);
                Assert.Contains(@"VEGA\taro", plain);
                Assert.Contains("environment " + marker, plain);

                // The same zip path is written again with masking on, and the key file it returns
                // is FADLog.MapFile.
                FADLog.CreateSupportZip(zipPath, true, 1, "environment " + marker, out keyFile);
                Assert.Equal(FADLog.MapFile, keyFile);
                string masked = ZipText(zipPath);
                // The marker survives masking, so the entry is still in the zip while the names in
                // it are gone.
                Assert.Contains(marker, masked);
                Assert.DoesNotContain("taro", masked);
                Assert.DoesNotContain("fileserv01", masked);
                Assert.DoesNotContain("Budget", masked);
            }
            finally
            {
                File.Delete(zipPath);
            }
        }

        private static string ZipText(string zipPath)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                // Every entry's text is joined with newlines, so one Contains call can check the
                // whole archive.
                return string.Join("\n", zip.Entries.Select(e => new StreamReader(e.Open()).ReadToEnd()));
            }
        }
    }
}
