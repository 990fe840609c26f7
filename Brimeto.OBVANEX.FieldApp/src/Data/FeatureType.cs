using System.Collections.Generic;
using Brimeto.MGISSDK.Geometries;

namespace TerraFlex.Core.Features
{
    /// <summary>
    /// A form template: the kind of feature a form collects, its symbol and its fields.
    /// </summary>
    public class FeatureType
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Point, Line, Polygon, or Null for a form without a geometry.
        /// </summary>
        public GeometryType GeometryType { get; set; }

        /// <summary>
        /// The symbol colour as 0xAARRGGBB.
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// The worst horizontal accuracy (metres) a position may have to be used for the geometry;
        /// null uses every position.
        /// </summary>
        public double? RequiredAccuracy { get; set; }

        public List<FieldDefinition> Fields { get; set; } = new List<FieldDefinition>();
    }

    /// <summary>
    /// The kinds of field a template can hold; each is shown by one of the form elements.
    /// </summary>
    public enum FieldKind
    {
        Text,
        Number,
        List,
        YesNo,
        Date,
        Photo,
        Signature,
        SubInspection
    }

    /// <summary>
    /// One field of a template. Choices are the list's items, or a sub-inspection's steps.
    /// </summary>
    public class FieldDefinition
    {
        public string Name { get; set; }

        public FieldKind Kind { get; set; }

        public bool Required { get; set; }

        public List<string> Choices { get; set; } = new List<string>();
    }
}
