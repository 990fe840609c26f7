/*
 * Two empty fragments bind the shared Leaflet map fragment base to the capture and the plain map
 * view models.
 */
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public class LeafletMapCaptureViewFragment : LeafletMapViewFragmentBase<LeafletMapCaptureViewModel>
    {
        
    }

    public class LeafletMapViewFragment : LeafletMapViewFragmentBase<LeafletMapViewModel>
    {
    }
}
