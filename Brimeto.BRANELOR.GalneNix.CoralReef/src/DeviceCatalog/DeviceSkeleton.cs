/*
 * Base for catalog devices that gives them value equality on an identifier fixed at construction.
 * Two instances are equal only when they share the same runtime type and their identifiers match
 * ordinally. The hash code comes from the identifier, which keeps hashed sets consistent with that
 * rule.
 */
namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    public abstract class DeviceSkeleton<TImplementation> where TImplementation : DeviceSkeleton<TImplementation>
    {
        public DeviceSkeleton(string identifier)
        {
            Identifier = identifier;
        }
        public string Identifier { get; private set; }
        /// <summary>
        /// Any argument that is not a TImplementation casts to null and compares unequal.
        /// </summary>
        public bool Equals(ISupportedDevice other)
        {
            return EqualsImpl(other as TImplementation);
        }
        private bool EqualsImpl(TImplementation other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;
            if (GetType() != other.GetType())
                return false;
            return string.CompareOrdinal(Identifier, other.Identifier) == 0;
        }
        public override bool Equals(object obj)
        {
            return EqualsImpl(obj as TImplementation);
        }

        public override int GetHashCode()
        {
            return Identifier.GetHashCode();
        }
        public abstract string Name { get; }
        public override string ToString()
        {
            return string.Format("{{Device name: \"{0}\", identifier: {1}}}", Name, Identifier);
        }
    }
}
