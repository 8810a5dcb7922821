/*
 * Round-trips the settings through WriteConfig and ReadConfig at ConfigPath, and checks that a
 * missing file and a truncated file both give the defaults. Each test deletes the file in finally,
 * so no test reads settings left behind by another.
 */
using System.IO;
using FileAuthorityDesigner.Lib;
using Xunit;

namespace FileAuthorityDesigner.Tests
{
    public class FADConValTests
    {
        [Fact]
        public void WriteConfig_ThenReadConfig_GivesTheSavedValues()
        {
            TestEnvironment.Init();
            // Every setting differs from its default (for example, LogEnabled false against the
            // default true, and a keep level of 4 against 2), so a setting that is not written or
            // not read makes an assert fail.
            var saved = new FADConVal
            {
                X = 10, Y = 20, WIDTH = 900, HEIGHT = 700, STATE = 2,
                DGVCOLS = "30,72,70", PNLDIS = "300,250", LICD = 1041,
                COLORICON = true, LogEnabled = false, LogMask = true, DEBUG = true,
                CommitItemsPerSecond = 412.5, NumericUpDownOutputKeepLevel = 4,
                OutputHistoryKeep = 3, OutputHistoryFolder = "/tmp/history",
            };
            saved.UNC.Add(@"\\server1");
            saved.UNC.Add(@"\\server2");
            var entry = new LdapPasswordEntry();
            entry.strDNSDomainName.value = "vega.example";
            entry.strNTAccount_LongName_Fixed.value = @"VEGA\admin";
            // The password text is stored as given. ReadConfig must return the same text
            // unchanged.
            entry.strNTAccount_Password.value = "protected-text";
            saved.LDAPPasswords.Add(entry);
            try
            {
                FADConVal.WriteConfig(saved);
                FADConVal read = FADConVal.ReadConfig();

                Assert.Equal(new[] { 10, 20, 900, 700, 2, 1041, 4, 3 },
                    new[] { read.X, read.Y, read.WIDTH, read.HEIGHT, read.STATE, read.LICD, read.NumericUpDownOutputKeepLevel, read.OutputHistoryKeep });
                Assert.Equal(new[] { "30,72,70", "300,250", "/tmp/history" }, new[] { read.DGVCOLS, read.PNLDIS, read.OutputHistoryFolder });
                Assert.Equal(new[] { true, false, true, true }, new[] { read.COLORICON, read.LogEnabled, read.LogMask, read.DEBUG });
                Assert.Equal(412.5, read.CommitItemsPerSecond);
                // The UNC entries come back in the order they were added.
                Assert.Equal(new[] { @"\\server1", @"\\server2" }, read.UNC);
                LdapPasswordEntry readEntry = Assert.Single(read.LDAPPasswords);
                Assert.Equal(new[] { "vega.example", @"VEGA\admin", "protected-text" },
                    new[] { readEntry.strDNSDomainName.value, readEntry.strNTAccount_LongName_Fixed.value, readEntry.strNTAccount_Password.value });
            }
            finally
            {
                File.Delete(FADConVal.ConfigPath);
            }
        }

        [Fact]
        public void ReadConfig_WithNoFileOrABrokenFile_GivesTheDefaults()
        {
            TestEnvironment.Init();
            try
            {
                // The file is deleted first, so the missing case really has no file.
                File.Delete(FADConVal.ConfigPath);
                FADConVal missing = FADConVal.ReadConfig();
                // The XML is cut off and X is not a number, yet ReadConfig returns defaults
                // instead of throwing.
                File.WriteAllText(FADConVal.ConfigPath, "<FADConVal><X>not a number");
                FADConVal broken = FADConVal.ReadConfig();

                // Both cases must give the same defaults, including empty lists rather than null.
                foreach (FADConVal conval in new[] { missing, broken })
                {
                    Assert.True(conval.LogEnabled);
                    Assert.Equal(2, conval.NumericUpDownOutputKeepLevel);
                    Assert.Empty(conval.UNC);
                    Assert.Empty(conval.LDAPPasswords);
                }
            }
            finally
            {
                File.Delete(FADConVal.ConfigPath);
            }
        }
    }
}
