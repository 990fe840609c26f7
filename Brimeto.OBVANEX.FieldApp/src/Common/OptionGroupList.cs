using System.Collections.Generic;
using System.Linq;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Choices shown in an options dialog (filter, base maps): groups of options, each group
    /// either one choice or any number.
    /// </summary>
    public class OptionGroupList : List<OptionGroup>
    {
        /// <summary>
        /// A copy the dialog can edit without touching this list.
        /// </summary>
        public OptionGroupList Copy()
        {
            var copy = new OptionGroupList();
            foreach (var group in this)
            {
                var groupCopy = new OptionGroup(group.Name, group.SingleChoice);
                groupCopy.Options.AddRange(group.Options.Select(o => new Option(o.Name, o.Value) { Selected = o.Selected }));
                copy.Add(groupCopy);
            }
            return copy;
        }
    }

    public class OptionGroup
    {
        public OptionGroup(string name, bool singleChoice)
        {
            Name = name;
            SingleChoice = singleChoice;
            Options = new List<Option>();
        }

        public string Name { get; private set; }

        public bool SingleChoice { get; private set; }

        public List<Option> Options { get; private set; }

        /// <summary>
        /// Selecting in a one-choice group unselects the others; in the other groups it toggles.
        /// </summary>
        public void Toggle(Option option)
        {
            if (SingleChoice)
            {
                foreach (var other in Options)
                    other.Selected = other == option;
            }
            else
            {
                option.Selected = !option.Selected;
            }
        }
    }

    public class Option
    {
        public Option(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public bool Selected { get; set; }
    }
}
