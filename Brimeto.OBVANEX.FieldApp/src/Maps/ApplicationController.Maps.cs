using System.IO;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The application's geometry capture: one collector for the form being edited, fed by the
    /// current position source.
    /// </summary>
    public partial class ApplicationController
    {
        private GeometryCollector _geometryCollector;

        /// <summary>
        /// Made on first use, once there is a position source; it follows later changes of source.
        /// </summary>
        public GeometryCollector GeometryCollector
        {
            get
            {
                if (_geometryCollector == null && PositionSource != null)
                {
                    _geometryCollector = new GeometryCollector(DataManager, PositionSource, Path.Combine(DataFolder, "Gnss"));
                    PositionSourceChanged += (sender, e) =>
                    {
                        if (PositionSource != null)
                        {
                            _geometryCollector.PositionSource = PositionSource;
                        }
                    };
                }
                return _geometryCollector;
            }
        }
    }
}
