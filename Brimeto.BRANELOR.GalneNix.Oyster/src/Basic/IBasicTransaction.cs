using System.Collections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// Interface implemented by objects which wish to flow request ID information through the system.
    /// </summary>
    public interface IBasicTransaction : IEnumerable
    {
        /// <summary>
        /// User-defined transaction identifier
        /// </summary>
        /// <example>Used to track responses to user-defined Basic send/request transactions</example>
        int ID { get; set; }
    }
}
