/*
 * Maps a geometry type to its localized display name from the resource strings. Every value
 * without its own case gets the resource text for an unknown type.
 */
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Properties;

namespace Brimeto.MGISSDK.Utilities
{
    public static class GeometryTypeConverter
    {
        public static string ToString(GeometryType geometryType)
        {
            // Preset to the unknown text, so a type that none of the cases list still returns a
            // readable name and never null.
            string text = Resources.Unknown;

            switch (geometryType)
            {
                case GeometryType.Point:
                    text = Resources.Point;
                    break;
                case GeometryType.Line:
                    text = Resources.Line;
                    break;
                case GeometryType.MultiPoint:
                    text = Resources.MultiPoint;
                    break;
                case GeometryType.Polygon:
                    text = Resources.Polygon;
                    break;
                case GeometryType.Null:
                    text = Resources.Null;
                    break;
            }

            return text;
        }
    }
}
