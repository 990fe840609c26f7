using System;

namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// A form shown on the map, as the page names it when it is tapped.
    /// </summary>
    public class MapFeature
    {
        public Guid FeatureId { get; set; }
    }
}
