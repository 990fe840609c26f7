namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The capture map's view model: the map's, over the form list.
    /// </summary>
    public class LeafletMapCaptureViewModel : LeafletMapViewModel
    {
    }
}
