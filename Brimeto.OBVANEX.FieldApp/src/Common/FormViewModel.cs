using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Droid;
using Data.Field;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The form of the feature being edited: an element per field of its type. Saving keeps it
    /// Draft, or Complete when every required field is filled.
    /// </summary>
    public class FormViewModel : ViewModelBaseEx
    {
        private List<KeyValuePair<FieldDefinition, Element>> _fields = new List<KeyValuePair<FieldDefinition, Element>>();

        public CollectedFeature Feature { get; private set; }

        public FeatureType FeatureType { get; private set; }

        public List<Element> Elements { get; private set; }

        /// <summary>
        /// The form's geometry line, or null for a type without geometry.
        /// </summary>
        public PositionElement PositionElement { get; private set; }

        public string Title
        {
            get { return FeatureType != null ? FeatureType.Name : string.Empty; }
        }

        /// <summary>
        /// Builds the elements of ApplicationController.CurrentFeature, with its values.
        /// </summary>
        public void Load()
        {
            Feature = ApplicationController.Instance.CurrentFeature;
            FeatureType = FieldStore.Local.GetFeatureType(Feature.ProjectId, Feature.TypeId);
            var factory = Services.Get<IElementFactory>();
            var files = FieldStore.Local.FilesFolder(Feature.ProjectId);
            _fields = FeatureType.Fields
                .Select(f => new KeyValuePair<FieldDefinition, Element>(f, factory.CreateElement(f, ToPaths(f, Feature.GetValue(f.Name), files))))
                .ToList();
            Elements = new List<Element>();
            PositionElement = null;
            if (FeatureType.GeometryType != GeometryType.Null)
            {
                PositionElement = new PositionElement();
                UpdatePositionStatus();
                Elements.Add(PositionElement);
            }
            Elements.AddRange(_fields.Select(f => f.Value));
        }

        /// <summary>
        /// The position line tells of the form's geometry as it is now.
        /// </summary>
        public void UpdatePositionStatus()
        {
            if (PositionElement != null)
                PositionElement.StatusText = Feature.Geometry.Count == 0 ? "No position" : string.Format("{0} positions", Feature.Geometry.Count);
        }

        /// <summary>
        /// Saves the form; returns null, or why it was not saved. A required field left empty, or a
        /// number that doesn't read as one, is marked in error; a form with such a field can't be
        /// Complete, and a bad number isn't saved at all.
        /// </summary>
        public string Save(bool complete)
        {
            var factory = Services.Get<IElementFactory>();
            var values = new Dictionary<FieldDefinition, string>();
            var missing = new List<string>();
            var invalid = new List<string>();
            foreach (var field in _fields)
            {
                string value = factory.GetValue(field.Key, field.Value);
                bool badNumber = field.Key.Kind == FieldKind.Number && value != null && !IsNumber(value);
                bool empty = field.Key.Required && value == null;
                field.Value.InError = badNumber || (complete && empty);
                if (badNumber)
                    invalid.Add(field.Key.Name);
                if (empty)
                    missing.Add(field.Key.Name);
                values[field.Key] = value;
            }
            if (invalid.Count > 0)
                return "Not a number: " + string.Join(", ", invalid);
            if (complete && missing.Count > 0)
                return "Required: " + string.Join(", ", missing);

            var store = FieldStore.Local;
            foreach (var pair in values)
            {
                string value = pair.Value;
                if (value != null && (pair.Key.Kind == FieldKind.Photo || pair.Key.Kind == FieldKind.Signature))
                {
                    value = string.Join(CollectedFeature.FileSeparator.ToString(),
                        value.Split(CollectedFeature.FileSeparator).Select(path => store.ImportFile(Feature.ProjectId, path)));
                }
                if (value == null)
                    Feature.Values.Remove(pair.Key.Name);
                else
                    Feature.Values[pair.Key.Name] = value;
            }
            Feature.Status = complete ? FeatureStatus.Complete : FeatureStatus.Draft;
            Feature.Modified = DateTime.UtcNow;
            Feature.Uploaded = false;
            store.SaveFeature(Feature);
            Log.Instance.InfoFormat("Form {0} saved {1}", Feature.Id, Feature.Status);
            ViewModelLocator.Get<FeatureListViewModel>().Refresh();
            return null;
        }

        /// <summary>
        /// Marks a step of a sub-inspection field done.
        /// </summary>
        public void CompleteSubInspection(string fieldName, string step)
        {
            var field = _fields.First(f => f.Key.Name == fieldName);
            AndroidElementFactory.CompleteStep(field.Key, (SubInspectionElement)field.Value, step);
        }

        private static bool IsNumber(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number)
                || double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Photo and signature file names become paths in the project's files folder.
        /// </summary>
        private static string ToPaths(FieldDefinition field, string value, string folder)
        {
            if (value == null || (field.Kind != FieldKind.Photo && field.Kind != FieldKind.Signature))
                return value;
            return string.Join(CollectedFeature.FileSeparator.ToString(), value.Split(CollectedFeature.FileSeparator).Select(n => Path.Combine(folder, n)));
        }
    }
}
