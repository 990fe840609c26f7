namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// What the map screen is for: viewing the job's forms, or capturing the geometry of one form.
    /// </summary>
    public enum MapMode
    {
        None,
        View,
        Point,
        Line,
        Area
    }
}
