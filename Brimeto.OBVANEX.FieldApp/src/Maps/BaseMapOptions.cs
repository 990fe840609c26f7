using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// The base maps the map page can show under the forms, one at a time, as options for the base
    /// maps dialog.
    /// </summary>
    public class BaseMapOptions
    {
        /// <summary>
        /// The page's names of its base maps, with the names shown.
        /// </summary>
        private static readonly string[][] BaseMaps =
        {
            new[] { "Streets", "streets" },
            new[] { "None", "none" }
        };

        public OptionGroupList GetOptions()
        {
            var group = new OptionGroup("Base map", true);
            foreach (var baseMap in BaseMaps)
            {
                group.Options.Add(new Option(baseMap[0], baseMap[1]) { Selected = baseMap[1] == MapModel.Instance.BaseMap });
            }
            var options = new OptionGroupList();
            options.Add(group);
            return options;
        }

        public void ApplyOptions(OptionGroupList options)
        {
            foreach (var option in options[0].Options)
            {
                if (option.Selected)
                {
                    MapModel.Instance.BaseMap = (string)option.Value;
                }
            }
        }
    }
}
