using System.Runtime.InteropServices;

namespace Brimeto.Geodetic
{
    /// <summary>
    /// Geographic position with optional height and elevation.
    /// </summary>
    internal struct Geog
    {
        public double latitude;
        public double longitude;
        public double height;
        public double elevation;
        /// <summary>
        /// Each flag is marshalled as one byte. Without this, the default bool marshalling uses
        /// four bytes and would shift the layout that native code expects.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool height_is_valid;
        [MarshalAs(UnmanagedType.I1)]
        public bool elevation_is_valid;
    }
}
