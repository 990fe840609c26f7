using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Makes the Android form elements (Brimeto.OBVANEX.Dialog.Droid): text and numbers in entries,
    /// lists, yes/no, dates, photos, signatures and sub-inspections (a step is done when it has a
    /// relationship; the value lists the done steps).
    /// </summary>
    public class AndroidElementFactory : IElementFactory
    {
        public Element CreateElement(FieldDefinition field, string value)
        {
            Element element;
            switch (field.Kind)
            {
                case FieldKind.Number:
                    // A number stays text in the value; only the keyboard is numeric.
                    element = new EntryElement(field.Name, value) { EntryType = EntryElement.Type.Numeric };
                    break;
                case FieldKind.List:
                    element = new ListElement(field.Name, value, field.Choices.ToList());
                    break;
                case FieldKind.YesNo:
                    // bool.Parse accepts "True" or "False" in any case and throws FormatException
                    // on anything else; GetValue writes them back with bool.ToString.
                    element = new YesNoElement(field.Name, string.IsNullOrEmpty(value) ? (bool?)null : bool.Parse(value));
                    break;
                case FieldKind.Date:
                    // Read in the round-trip format GetValue writes ("o"); RoundtripKind keeps the
                    // value's UTC or local kind.
                    element = new DateTimeElement(field.Name, string.IsNullOrEmpty(value) ? (DateTime?)null : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
                    break;
                case FieldKind.Photo:
                    // The value is file names joined by CollectedFeature.FileSeparator, one image
                    // each.
                    element = new ImageElement(field.Name, Files(value).Select(f => new ImageElementItem(f)).ToList(), true);
                    break;
                case FieldKind.Signature:
                    // A signature is a single file name.
                    element = new SignatureElement(field.Name, string.IsNullOrEmpty(value) ? null : new ImageElementItem(value));
                    break;
                case FieldKind.SubInspection:
                    var done = Files(value);
                    // A step counts as done when its name is in the value; steps not among
                    // field.Choices are ignored here.
                    element = new SubInspectionElement(field.Name, "{0} done", field.Choices.ToList(),
                        field.Choices.Select(step => new SubInspectionElementItem(step, done.Contains(step) ? step : null)).ToList());
                    // The done steps, which CompleteStep adds to.
                    element.Tag = value;
                    break;
                default:
                    element = new EntryElement(field.Name, value);
                    break;
            }
            element.Required = field.Required;
            return element;
        }

        public string GetValue(FieldDefinition field, Element element)
        {
            string value;
            switch (field.Kind)
            {
                case FieldKind.YesNo:
                    var yesNo = ((YesNoElement)element).BooleanValue;
                    value = yesNo.HasValue ? yesNo.Value.ToString() : null;
                    break;
                case FieldKind.Date:
                    var date = ((DateTimeElement)element).DateTimeValue;
                    value = date.HasValue ? date.Value.ToString("o", CultureInfo.InvariantCulture) : null;
                    break;
                case FieldKind.Photo:
                    value = string.Join(CollectedFeature.FileSeparator.ToString(), ((ImageElement)element).Items.Select(i => i.FileName));
                    break;
                case FieldKind.Signature:
                    var item = ((SignatureElement)element).Item;
                    value = item != null ? item.FileName : null;
                    break;
                case FieldKind.SubInspection:
                    value = ((SubInspectionElement)element).Tag as string;
                    break;
                default:
                    // An entry's text as shown, also while it is still being typed.
                    var entry = element as EntryElement;
                    // Trimmed, so text of only spaces becomes null below.
                    object shown = entry != null && entry.EditText != null ? entry.EditText.Text : element.Value;
                    value = shown != null ? shown.ToString().Trim() : null;
                    break;
            }
            // An empty value is always returned as null.
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Marks a step of a sub-inspection element done; its count shows it.
        /// </summary>
        public static void CompleteStep(FieldDefinition field, SubInspectionElement element, string step)
        {
            var done = Files(element.Tag as string);
            // A step already done is not added twice.
            if (!done.Contains(step))
                done.Add(step);
            element.Tag = string.Join(CollectedFeature.FileSeparator.ToString(), done);
            // The items are rebuilt from field.Choices so the element's count shows the new step.
            element.ResetValues(field.Choices.ToList(), field.Choices.Select(s => new SubInspectionElementItem(s, done.Contains(s) ? s : null)).ToList());
        }

        private static List<string> Files(string value)
        {
            // Null or empty gives an empty list; two separators in a row give an empty entry.
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split(CollectedFeature.FileSeparator).ToList();
        }
    }
}
