namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A form is Complete when every required field is filled, else Draft; Corrupt when its file
    /// can't be read.
    /// </summary>
    public enum FeatureStatus
    {
        Draft,
        Complete,
        Corrupt
    }
}
