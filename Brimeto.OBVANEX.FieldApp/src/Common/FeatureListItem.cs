using System;
using System.IO;
using System.Linq;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Data.Common.Feature;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A row of the form list: the form's symbol, status, type (layer), its first two values, its
    /// first photo and its distance from the current position.
    /// </summary>
    public class FeatureListItem
    {
        public FeatureListItem(CollectedFeature feature, FeatureType type, string filesFolder)
        {
            Feature = feature;
            FeatureStatus = feature.Status;
            if (type == null)
            {
                Layer = feature.Status == FeatureStatus.Corrupt ? "Unreadable form" : "Unknown form type";
                return;
            }
            Layer = type.Name;
            FeatureImageData = new FeatureImageData(type.GeometryType, type.Color);
            var values = type.Fields
                .Where(f => f.Kind == FieldKind.Text || f.Kind == FieldKind.Number || f.Kind == FieldKind.List || f.Kind == FieldKind.Date)
                .Select(f => feature.GetValue(f.Name))
                .Where(v => !string.IsNullOrEmpty(v))
                .ToList();
            Label1 = values.ElementAtOrDefault(0);
            Label2 = values.ElementAtOrDefault(1);
            var photo = type.Fields.Where(f => f.Kind == FieldKind.Photo)
                .Select(f => feature.GetValue(f.Name))
                .FirstOrDefault(v => !string.IsNullOrEmpty(v));
            if (photo != null)
                ImageFilename = Path.Combine(filesFolder, photo.Split(CollectedFeature.FileSeparator)[0]);
        }

        public CollectedFeature Feature { get; private set; }

        public bool IsSelected { get; set; }

        public FeatureImageData FeatureImageData { get; private set; }

        public FeatureStatus FeatureStatus { get; private set; }

        public string Layer { get; private set; }

        public string Label1 { get; private set; }

        public string Label2 { get; private set; }

        public string ImageFilename { get; private set; }

        public bool ShowThumbnail
        {
            get { return ImageFilename != null; }
        }

        /// <summary>
        /// Metres from the last position, NaN without a position or a geometry.
        /// </summary>
        public double Distance { get; private set; } = double.NaN;

        /// <summary>
        /// Radians from north to the form's first vertex.
        /// </summary>
        public double Bearing { get; private set; } = double.NaN;

        public string DistanceText
        {
            get { return double.IsNaN(Distance) ? null : DistanceConverter.Format(Distance, UnitSystem.Metric); }
        }

        /// <summary>
        /// Whether the distance is from a live position.
        /// </summary>
        public bool DistanceIsEnabled { get; private set; }

        /// <summary>
        /// Works out the distance and bearing from the position; a null position keeps the last
        /// ones, greyed.
        /// </summary>
        public void UpdateDistance(GnssPosition position)
        {
            DistanceIsEnabled = position != null;
            if (position == null || Feature.Geometry.Count == 0)
                return;
            var vertex = Feature.Geometry[0];
            double bearing, backBearing, distance;
            new Ellipsoid().InverseOnEllipsoid(position.Latitude, position.Longitude, vertex[0], vertex[1], out bearing, out backBearing, out distance);
            Distance = distance;
            Bearing = bearing;
        }
    }
}
