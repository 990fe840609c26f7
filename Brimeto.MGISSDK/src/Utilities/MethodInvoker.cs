namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// A method without parameters and without return value.
    /// </summary>
    public delegate void MethodInvoker();
}
