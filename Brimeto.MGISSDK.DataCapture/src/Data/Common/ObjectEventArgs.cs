using System;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// Event data carrying the object the event is about, for example the session that started.
    /// </summary>
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs()
        {
        }

        public ObjectEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; set; }
    }

    /// <summary>
    /// Handler for an event about an object.
    /// </summary>
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
