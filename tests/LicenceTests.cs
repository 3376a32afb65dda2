/*
 * Checks the licence rules directly against LicenceMonitor and the LicenceManager singleton. It
 * runs inside the shared program collection, so the fixture's processor folder and trial already
 * exist and no other test runs alongside. Tests that read errors swap Console.Error for a
 * StringWriter and restore it in finally, since the console is process wide.
 */
using System;
using System.IO;
using syneRio;
using Xunit;

namespace Tests
{
    /// <summary>The licence gate's rules. No test makes a valid key.</summary>
    [Collection("Program")]
    public class LicenceTests
    {
        /// <summary>
        /// The unused fixture parameter only ties the class to the collection, so the fixture is
        /// built first.
        /// </summary>
        public LicenceTests(ProgramFixture fx)
        {
        }

        private static LicenceMonitor NewMonitor()
        {
            return new LicenceMonitor("TexecomConnect", "<PRODUCT_CODE>", "SafeAsHouses", false, true);
        }

        [Fact]
        public void EmptyOfflineKeyIsIgnored()
        {
            var errors = new StringWriter();
            TextWriter original = Console.Error;
            Console.SetError(errors);
            try
            {
                using (LicenceMonitor monitor = NewMonitor())
                {
                    // An empty key must neither validate nor log any offline key error.
                    monitor.ApplyOfflineKey("");
                    Assert.False(monitor.IsValid());
                }
            }
            finally
            {
                Console.SetError(original);
            }
            Assert.DoesNotContain("offline key", errors.ToString());
        }

        [Fact]
        public void WrongOfflineKeyIsLoggedAndTheTrialGoesOn()
        {
            LicenceManager manager = LicenceManager.GetInstance();
            string record = File.ReadAllText(LicenceManager.GetTrialPath());
            // Stopping the trial first shows that, after the wrong key below, the trial is active
            // again.
            manager.StopTrial();
            Assert.False(manager.IsTrialActive());
            var errors = new StringWriter();
            TextWriter original = Console.Error;
            Console.SetError(errors);
            try
            {
                using (LicenceMonitor monitor = NewMonitor())
                {
                    monitor.ApplyOfflineKey(ProgramFixture.WrongKey);
                    Assert.False(monitor.IsValid());
                    Assert.True(monitor.IsEnabled());
                }
            }
            finally
            {
                Console.SetError(original);
            }
            Assert.Contains("Invalid offline key entered", errors.ToString());
            Assert.True(manager.IsTrialActive());
            // The trial file is untouched, so the resumed trial still counts from its original
            // start.
            Assert.Equal(record, File.ReadAllText(LicenceManager.GetTrialPath()));
        }

        [Fact]
        public void TrialCountsDownTheDaysLeftFromItsRecordedStart()
        {
            LicenceManager manager = LicenceManager.GetInstance();
            // The start is set 9 days and 23 hours ago. An expected count of TrialDays minus 10
            // shows a partly used day counts as used. This rewrites the shared folder's start, but
            // the trial stays active.
            ProcessorFolder.WriteTrialStart(Environment.GetEnvironmentVariable("CRESTRON_ROOT"), DateTime.UtcNow.AddDays(-10).AddHours(1));
            string record = File.ReadAllText(LicenceManager.GetTrialPath());
            // Calls the status check directly with null so the count is refreshed at once.
            manager.HandleStatusCheck(null);
            Assert.Equal(LicenceManager.TrialDays - 10, manager.GetCount());
            Assert.Equal(record, File.ReadAllText(LicenceManager.GetTrialPath()));
        }
    }
}
