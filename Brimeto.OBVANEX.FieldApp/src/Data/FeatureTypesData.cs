using Data.Common.Feature;
using TerraFlex.Core.Features;

namespace Data.Field.Feature
{
    /// <summary>
    /// A row of the feature type list: a template, or a separator naming the group below it.
    /// </summary>
    public class FeatureTypesData
    {
        public FeatureTypesData(string separatorName)
        {
            Name = separatorName;
        }

        public FeatureTypesData(FeatureType featureType)
        {
            FeatureType = featureType;
            Name = featureType.Name;
            IsFeature = true;
            ImageData = new FeatureImageData(featureType.GeometryType, featureType.Color);
        }

        public bool IsFeature { get; private set; }

        public string Name { get; private set; }

        public FeatureImageData ImageData { get; private set; }

        public FeatureType FeatureType { get; private set; }
    }
}
