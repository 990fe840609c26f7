using System;
using System.IO;
using System.Linq;
using System.Text;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Sdk
{
    // Antenna definitions from antenna.ini / receiverantenna.ini and the adjusted antenna height.
    public class AntennaTests
    {
        public AntennaTests()
        {
            AntennaStore.ConfigurationFolder = AppContext.BaseDirectory;
            AntennaStore.CacheConfigurationData = false;
        }

        [Fact]
        public void StoreListsTheReceiversAntennasAndSettingsAdjustTheHeight()
        {
            AntennaStore store = new AntennaStore();
            var antennas = store.GetAntennaDefinitionsForReceiver("Geo 7X");
            Assert.Equal(new[] { "FB", "XF", "I5" }, antennas.Select(a => a.CharCode));
            Assert.True(antennas[0].Internal);
            Assert.Equal("Center of bumper", antennas[2].MeasurementMethods[2].Name);

            AntennaSettings settings = new AntennaSettings(store);
            settings.AntennaType = "I5";
            settings.MeasurementMethod = "2";   // radial 0.08, vertical 0.03
            settings.AntennaHeight = 1.5;
            Assert.Equal(Math.Sqrt(1.5 * 1.5 - 0.08 * 0.08) + 0.03, settings.GetActualAntennaHeight(), 1e-12);
            settings.MeasurementMethod = "1";   // vertical 0.065
            Assert.Equal(1.565, settings.GetActualAntennaHeight(), 1e-12);
            Assert.Equal(4, settings.DatAntennaType);
        }

        [Fact]
        public void HeightFallsBackToTheEnteredValue()
        {
            AntennaSettings settings = new AntennaSettings(new AntennaStore());
            settings.AntennaHeight = 2.0;
            Assert.Equal("E", settings.AntennaType);
            Assert.Equal(2.0, settings.GetActualAntennaHeight());   // no antenna: no method offsets
            settings.AntennaType = "I5";
            settings.MeasurementMethod = "9";
            Assert.Equal(2.0, settings.GetActualAntennaHeight());   // unknown method
            settings.MeasurementMethod = "1";
            settings.ApplyAntennaAdjustment = false;
            Assert.Equal(2.0, settings.GetActualAntennaHeight());
            settings.ApplyAntennaAdjustment = true;
            Assert.Equal(2.065, settings.GetActualAntennaHeight(), 1e-12);
            settings.MeasurementMethod = "9";
            Assert.Equal(2.0, settings.GetActualAntennaHeight());
            Assert.Equal(2.0, settings.GetActualAntennaHeight());   // read again: no offsets of method 1
        }

        [Fact]
        public void ConnectedAntennaDecidesWhichTypeIsUsed()
        {
            AntennaSettings settings = new AntennaSettings(new AntennaStore());
            settings.AntennaHeight = 1.5;
            int changes = 0;
            settings.AntennaSettingsChanged += (s, e) => changes++;
            settings.SetDefaultAntennaType("FB", "0");
            settings.AntennaType = "XF";            // an external antenna
            settings.MeasurementMethod = "1";
            Assert.Equal(1.52, settings.GetActualAntennaHeight(), 1e-12);
            settings.ActualAntennaStatusChanged(true, true);
            Assert.Equal("FB", settings.AntennaType);
            Assert.Equal(1.5, settings.GetActualAntennaHeight(), 1e-12);
            settings.ActualAntennaStatusChanged(true, false);
            Assert.Equal("XF", settings.AntennaType);
            settings.AntennaType = "FB";            // internal, while an external one is connected
            Assert.Equal("E", settings.AntennaType);
            Assert.Equal(5, changes);
        }

        [Fact]
        public void MappingListsAllAntennasAndCachedLookupsUseMethodIndexes()
        {
            AntennaStore.CacheConfigurationData = true;
            AntennaStore store = new AntennaStore();
            var all = store.GetAntennaDefinitionsForReceiver("");
            AntennaStore.CacheConfigurationData = false;
            Assert.Equal(new[] { "XE", "FB", "XF", "I5" }, all.Select(a => a.CharCode));
            Assert.Equal(0.065, store.GetMeasurementMethod("I5", "1").Value.Vertical);
            Assert.Null(store.GetMeasurementMethod("I5", "x"));
            Assert.Equal("Internal rover antenna", store.GetAntennaDefinition("FB").Value.DisplayName);
            Assert.Empty(new AntennaStore().GetAntennaDefinitionsForReceiver("No such receiver"));
        }

        class MappingStore : AntennaStore
        {
            public override StreamReader GetAntennaIniStreamReader() => new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(
                "[Mapping]\nAnt1=Patch,default\n[Version]\n[Patch]\nCharCode=P1\nMeasMethod0=0,0.1,0,\"Base\"\n")));
        }

        [Fact]
        public void MappingNamesAreCutAtTheComma()
        {
            Assert.Equal("P1", new MappingStore().GetAntennaDefinitionsForReceiver(null).Single().CharCode);
            AntennaStore.ConfigurationFolder = "";
            Assert.Empty(new AntennaStore().GetAntennaDefinitionsForReceiver("Geo 7X"));
            Assert.Null(new AntennaStore().GetAntennaDefinition("FB"));
        }

        [Fact]
        public void ReceiversGetTheirDefaultAntenna()
        {
            AntennaStore.GetDefaultAntennaInfo("Geo 7X", false, out string type, out string method, out bool apply);
            Assert.Equal(("FB", "0", true), (type, method, apply));
            AntennaStore.GetDefaultAntennaInfo("Some phone", true, out type, out method, out apply);
            Assert.Equal(("XE", "0", false), (type, method, apply));
        }
    }
}
