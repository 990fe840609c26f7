namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The kind of position source the user chose.
    /// </summary>
    public enum PositionSourceType
    {
        Internal,
        Branelor,
        Ssi
    }
}
