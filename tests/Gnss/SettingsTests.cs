using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef.SettingsManager;
using Xunit;

namespace Tests.Gnss
{
    // CoralReef settings over a store, lists included.
    public class SettingsTests
    {
        /// <summary>
        /// An in-memory store that counts saves. Lists are copied on save, so later changes to the
        /// caller's list never reach the store.
        /// </summary>
        class MemoryStore : ISettingsStore
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public int Saves;
            void Put(string n, object v) { Values[n] = v; Saves++; }
            /// <summary>
            /// A missing name gives the default. A stored value of another type throws on the cast.
            /// </summary>
            T Get<T>(string n, T d) => Values.TryGetValue(n, out var v) ? (T)v : d;
            public void Save(string n, int v) => Put(n, v);
            public void Save(string n, string v) => Put(n, v);
            public void Save(string n, bool v) => Put(n, v);
            public void Save(string n, List<string> v) => Put(n, new List<string>(v));
            public void Save(string n, List<bool> v) => Put(n, new List<bool>(v));
            public void Save(string n, List<int> v) => Put(n, new List<int>(v));
            public int Load(string n, int d) => Get(n, d);
            public string Load(string n, string d) => Get(n, d);
            public bool Load(string n, bool d) => Get(n, d);
            public List<string> Load(string n, List<string> d) => Get(n, d);
            public List<bool> Load(string n, List<bool> d) => Get(n, d);
            public List<int> Load(string n, List<int> d) => Get(n, d);
        }

        class Settings : SettingsManagerBase
        {
            /// <summary>
            /// The default is used until Port is first saved. 5017 is what the first read returns.
            /// </summary>
            public Settings(ISettingsStore store) : base(store) { Defaults["Port"] = 5017; }
            public int Port { get => GetIntValue("Port"); set => SetIntValue("Port", value); }
            public List<string> Casters { get => GetStringArray("Casters"); set => SetStringArray("Casters", value); }
            public List<int> Rates { get => GetIntegerArray("Rates"); set => SetIntegerArray("Rates", value); }
        }

        [Fact]
        public void ValuesAndListsGoThroughTheStoreOncePerChange()
        {
            var store = new MemoryStore();
            var settings = new Settings(store);
            var changed = new List<string>();
            settings.SettingsChanged += (s, e) => changed.AddRange(e.ChangedKeys);

            Assert.Equal(5017, settings.Port);
            settings.Port = 2101;
            settings.Casters = new List<string> { "a", "b" };
            settings.Rates = new List<int> { 1, 5 };
            // The same values again must raise no event and cause no save.
            settings.Casters = new List<string> { "a", "b" };
            settings.Port = 2101;
            // The getter returns a copy, so this neither saves nor raises SettingsChanged.
            settings.Casters.Add("changes only a copy");

            Assert.Equal(new[] { "Port", "Casters", "Rates" }, changed);
            // Three saves, one for each real change; the repeated values added none.
            Assert.Equal(3, store.Saves);
            // A new manager over the same store must read back what was saved, not the defaults.
            var reloaded = new Settings(store);
            Assert.Equal(2101, reloaded.Port);
            Assert.Equal(new[] { "a", "b" }, reloaded.Casters);
            Assert.Equal(new[] { 1, 5 }, reloaded.Rates);
        }
    }
}
