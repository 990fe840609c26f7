using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Sdk
{
    // Jobs 7 and 8: settings kept in an XML file; GPS time and running statistics.
    public class SettingsTimeStatsTests : EnUsCulture
    {
        /// <summary>
        /// Only Name, Ratio and Units have defaults. Count and Flag fall back to 0 and false.
        /// </summary>
        class Settings : SettingsManagerBase
        {
            public Settings(ISettingsStore store) : base(store)
            {
                Defaults["Name"] = "field";
                Defaults["Ratio"] = 0.5;
                Defaults["Units"] = DistanceUnits.Feet;
            }
            public string Name { get => GetStringValue("Name"); set => SetStringValue("Name", value); }
            public int Count { get => GetIntValue("Count"); set => SetIntValue("Count", value); }
            public bool Flag { get => GetBoolValue("Flag"); set => SetBoolValue("Flag", value); }
            public double Ratio { get => GetDoubleValue("Ratio"); set => SetDoubleValue("Ratio", value); }
            public DistanceUnits Units { get => (DistanceUnits)GetEnumValue("Units", typeof(DistanceUnits)); set => SetEnumValue("Units", value); }
        }

        /// <summary>
        /// Each call gives a new folder, so tests running in parallel never share a file. The tests
        /// delete the folder when they finish.
        /// </summary>
        static string NewSettingsFile() => Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N"), "settings.xml");

        [Fact]
        public void SettingsSurviveAReloadAndRaiseChanges()
        {
            string file = NewSettingsFile();
            Settings settings = new Settings(new XmlSettingsStore(file));
            List<string> changed = new List<string>();
            settings.SettingsChanged += (s, e) => changed.AddRange(e.ChangedKeys);

            Assert.Equal("field", settings.Name);
            Assert.Equal(0.5, settings.Ratio);
            settings.Name = "site 7";
            settings.Count = 42;
            settings.Flag = true;
            settings.Ratio = 1.25;
            settings.Units = DistanceUnits.USSurveyFeet;
            // Setting the value it already holds raises no change, so only five keys are reported.
            settings.Count = 42;
            Assert.Equal(new[] { "Name", "Count", "Flag", "Ratio", "Units" }, changed);

            // EnUsCulture restores the previous culture on Dispose, so this switch ends with the
            // test.
            CultureInfo_DeDe();
            Settings reloaded = new Settings(new XmlSettingsStore(file));
            Assert.Equal("site 7", reloaded.Name);
            Assert.Equal(42, reloaded.Count);
            Assert.True(reloaded.Flag);
            Assert.Equal(1.25, reloaded.Ratio);
            Assert.Equal(DistanceUnits.USSurveyFeet, reloaded.Units);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        // Doubles are stored with the invariant culture, so a reload under a decimal-comma culture reads them right.
        static void CultureInfo_DeDe() => System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");

        [Fact]
        public void SettingsCacheHidesOtherWritersUntilCleared()
        {
            string file = NewSettingsFile();
            Settings first = new Settings(new XmlSettingsStore(file));
            Settings second = new Settings(new XmlSettingsStore(file));
            // This read caches 0. The later write through the other store stays hidden until
            // ClearValueCache.
            Assert.Equal(0, second.Count);
            first.Count = 3;
            Assert.Equal(0, second.Count);
            second.ClearValueCache();
            Assert.Equal(3, second.Count);

            // A hand-written file with values that cannot be read: the integer becomes 0 and the
            // enum its zero value. A ratio in exponent notation still parses.
            File.WriteAllText(file, "<UserState Count=\"many\" Units=\"Parsecs\" Ratio=\"1e-5\" />");
            Settings corrupt = new Settings(new XmlSettingsStore(file));
            Assert.Equal(0, corrupt.Count);
            Assert.Equal(DistanceUnits.Meters, corrupt.Units); // the enum's zero value, not the default
            Assert.Equal(1e-5, corrupt.Ratio);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void GpsTimeConvertsToAndFromUtcWithLeapSeconds()
        {
            DateTime utc = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            double gps = GpsTimeConverter.FromUtc(utc);
            // GPS time counts seconds from 6 January 1980 and runs 18 leap seconds ahead of UTC in
            // 2024.
            Assert.Equal((utc - new DateTime(1980, 1, 6)).TotalSeconds + 18, gps);
            Assert.Equal(utc, GpsTimeConverter.ToUtc(gps));
            // ToUtc marks its result as UTC.
            Assert.Equal(DateTimeKind.Utc, GpsTimeConverter.ToUtc(gps).Kind);

            // 1 January 1999 to 31 December 2005: 13 leap seconds.
            Assert.Equal(new DateTime(2000, 1, 1), GpsTimeConverter.ToUtc(GpsTimeConverter.FromUtc(new DateTime(2000, 1, 1))));
            // In 2000 the offset is 13 s, not 18.
            Assert.Equal((new DateTime(2000, 1, 1) - new DateTime(1980, 1, 6)).TotalSeconds + 13, GpsTimeConverter.FromUtc(new DateTime(2000, 1, 1)));
            // AsDateTime shows GPS time as a DateTime without removing the leap seconds.
            Assert.Equal(utc.AddSeconds(18), GpsTimeConverter.AsDateTime(gps));
            // A null time prints the unknown symbol.
            Assert.Equal(Punctuation.UnknownSymbol, GpsTimeConverter.AsString(null));
        }

        [Fact]
        public void StatsKeepRunningMeanAndStandardDeviation()
        {
            StatsCalculator stats = new StatsCalculator();
            // The average of no values is NaN. The standard deviation stays NaN with one value,
            // because it divides by n − 1.
            Assert.True(double.IsNaN(stats.Average));
            stats.Add(1000002);
            Assert.True(double.IsNaN(stats.StandardDeviation));
            // Values near 1e6 differ only in their last digits. This tests that the running sums
            // keep precision.
            foreach (double v in new double[] { 1000004, 1000004, 1000004, 1000005, 1000005, 1000007, 1000009, 1000100 })
                stats.Add(v);
            stats.Delete(1000100);
            Assert.Equal(8, stats.Count);
            Assert.Equal(1000005, stats.Average, 1e-9);
            // After 1000100 is deleted, the deviations from 1000005 are −3, −1, −1, −1, 0, 0, 2,
            // 4. Their squares sum to 32, and dividing by n − 1 = 7 gives the variance.
            Assert.Equal(Math.Sqrt(32.0 / 7), stats.StandardDeviation, 1e-9);
            Assert.Equal(8000040, stats.Sum, 1e-6);
            stats.Reset();
            Assert.Equal(0, stats.Count);
        }
    }
}
