/*
 * Holds a settable Guid inside a Java.Lang.Object subclass.
 */
using System;
using Java.Lang;

namespace Brimeto.OBVANEX.FieldApp
{
    public class GuidHolder : Java.Lang.Object
    {
        public Guid Guid { get; set; }
    }
}
