using System;
using System.Collections.Generic;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Data.Field.Feature
{
    /// <summary>
    /// A collected form: the template it was made from, its field values by field name, and its
    /// geometry. Photos and signatures are file names in the project's files folder; a field with
    /// several photos holds them separated by '|'.
    /// </summary>
    public class CollectedFeature
    {
        public const char FileSeparator = '|';

        public string Id { get; set; }

        public string ProjectId { get; set; }

        public string JobId { get; set; }

        public string TypeId { get; set; }

        public FeatureStatus Status { get; set; }

        public Dictionary<string, string> Values { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Vertices as [latitude, longitude, height].
        /// </summary>
        public List<double[]> Geometry { get; set; } = new List<double[]>();

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        /// <summary>
        /// Whether this version has been sent to the service.
        /// </summary>
        public bool Uploaded { get; set; }

        public string GetValue(string field)
        {
            string value;
            return Values.TryGetValue(field, out value) ? value : null;
        }

        /// <summary>
        /// The photo and signature files the form refers to.
        /// </summary>
        public IEnumerable<string> GetFiles(TerraFlex.Core.Features.FeatureType type)
        {
            foreach (var field in type.Fields)
            {
                if (field.Kind != TerraFlex.Core.Features.FieldKind.Photo && field.Kind != TerraFlex.Core.Features.FieldKind.Signature)
                    continue;
                string value = GetValue(field.Name);
                if (string.IsNullOrEmpty(value))
                    continue;
                foreach (var file in value.Split(FileSeparator))
                    yield return file;
            }
        }
    }
}
