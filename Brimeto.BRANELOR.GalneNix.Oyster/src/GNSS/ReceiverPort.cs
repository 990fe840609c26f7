using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    ///<summary>This class identifies a port belonging to a GNSS receiver. In particular,
    ///it identifies a receiver specific port that can be used with a certain protocol. It
    ///hides other implementations of ReceiverPorts.</summary>
    public abstract class ReceiverPort : IEquatable<ReceiverPort>
    {
        public int PortIndex { get; private set; }
        internal byte ProtocolSpecificType { get; private set; }

        protected ReceiverPort(ReceiverPort other)
        {
            if (other == null)
                throw new ArgumentNullException("ReceiverPort parameter is null");
            PortIndex = other.PortIndex;
            ProtocolSpecificType = other.ProtocolSpecificType;
        }

        public static bool operator ==(ReceiverPort first, ReceiverPort second)
        {
            // The static object.Equals returns true for two nulls and false for one null before
            // calling the instance Equals, so comparing with null never throws.
            return Equals(first, second);
        }

        public static bool operator !=(ReceiverPort first, ReceiverPort second)
        {
            return !(first == second);
        }

        public override bool Equals(object other)
        {
            return Equals(other as ReceiverPort);
        }

        /// <summary>
        /// Only PortIndex and the exact run-time type decide equality, and ProtocolSpecificType is
        /// ignored. Ports of different subclasses with the same index are unequal.
        /// </summary>
        public bool Equals(ReceiverPort other)
        {
            // If parameter is null return false:
            if (Object.ReferenceEquals(other, null))
                return false;

            // Optimize the case where both are the same object:
            if (Object.ReferenceEquals(this, other))
                return true;

            // If run-time types are not exactly the same, return false:
            if (this.GetType() != other.GetType())
                return false;

            // Return true if the fields match:
            return PortIndex == other.PortIndex;
        }

        public override int GetHashCode()
        {
            // Only the port index is hashed, matching Equals, which ignores the protocol type.
            return PortIndex.GetHashCode();
        }

        /// <summary>
        /// Internal, so subclasses outside this assembly can only be built by copying an existing
        /// port.
        /// </summary>
        internal ReceiverPort(int portIndex, byte protocolSpecificType)
        {
            this.PortIndex = portIndex;
            this.ProtocolSpecificType = protocolSpecificType;
        }
    }
}
