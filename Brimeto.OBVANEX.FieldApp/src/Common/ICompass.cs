namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Headings in radians.
    /// </summary>
    public delegate void HeadingReceivedEventHandler(float magneticHeading, float trueHeading);

    /// <summary>
    /// Headings arrive through HeadingReceived; StartListening and StopListening bracket when a
    /// caller wants them.
    /// </summary>
    public interface ICompass
    {
        event HeadingReceivedEventHandler HeadingReceived;

        float MagneticHeading { get; }

        float TrueHeading { get; }

        void StartListening();

        void StopListening();
    }
}
