using Brimeto.MGISSDK.Geometries;

namespace Data.Common.Feature
{
    /// <summary>
    /// What a feature's symbol is drawn from: its geometry type and colour (0xAARRGGBB).
    /// </summary>
    public class FeatureImageData
    {
        public FeatureImageData(GeometryType geometryType, int color)
        {
            GeometryType = geometryType;
            Color = color;
        }

        public GeometryType GeometryType { get; private set; }

        public int Color { get; private set; }
    }
}
