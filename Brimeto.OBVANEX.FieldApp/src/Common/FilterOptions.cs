using System.Collections.Generic;
using System.Linq;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Which forms are shown: by status and by form type. Everything is shown at first.
    /// </summary>
    public class FilterOptions
    {
        private readonly OptionGroupList _options = new OptionGroupList();

        public FilterOptions()
        {
            var status = new OptionGroup("Status", false);
            status.Options.Add(new Option("Complete", FeatureStatus.Complete) { Selected = true });
            status.Options.Add(new Option("Draft", FeatureStatus.Draft) { Selected = true });
            _options.Add(status);
            _options.Add(new OptionGroup("Type", false));
        }

        /// <summary>
        /// Offers the form types given; a type new to the filter is shown.
        /// </summary>
        public void SetTypes(IEnumerable<string> typeNames)
        {
            var group = _options[1];
            var old = group.Options.ToDictionary(o => o.Name, o => o.Selected);
            group.Options.Clear();
            foreach (var name in typeNames.Distinct().OrderBy(n => n))
            {
                bool selected;
                group.Options.Add(new Option(name, name) { Selected = !old.TryGetValue(name, out selected) || selected });
            }
        }

        /// <summary>
        /// A copy for the filter dialog to edit.
        /// </summary>
        public OptionGroupList GetOptions()
        {
            return _options.Copy();
        }

        public void ApplyOptions(OptionGroupList options)
        {
            _options.Clear();
            _options.AddRange(options.Copy());
        }

        /// <summary>
        /// A corrupt form is always shown, so it can be seen and dealt with.
        /// </summary>
        public bool Shows(FeatureListItem item)
        {
            if (item.FeatureStatus == FeatureStatus.Corrupt)
                return true;
            var status = _options[0].Options.FirstOrDefault(o => (FeatureStatus)o.Value == item.FeatureStatus);
            var type = _options[1].Options.FirstOrDefault(o => o.Name == item.Layer);
            return (status == null || status.Selected) && (type == null || type.Selected);
        }
    }
}
