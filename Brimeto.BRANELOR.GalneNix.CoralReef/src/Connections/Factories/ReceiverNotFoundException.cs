/*
 * Exception type offering the three usual constructors and adding nothing beyond what Exception
 * provides.
 */
using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories
{
    public class ReceiverNotFoundException : Exception
    {
        public ReceiverNotFoundException()
        {
        }

        public ReceiverNotFoundException(string message)
            : base(message)
        {
        }

        public ReceiverNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
