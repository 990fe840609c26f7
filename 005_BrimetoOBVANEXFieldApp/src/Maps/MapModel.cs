namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// The state of the map screens. Made once at start-up; the screens reach it through Instance.
    /// </summary>
    public class MapModel
    {
        public MapModel()
        {
            Instance = this;
        }

        public static MapModel Instance { get; private set; }
    }
}
