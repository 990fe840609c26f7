using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// Data common to send and received formats
    /// </summary>
    public partial interface IBasicData : ICloneable
    {
        /// <summary>
        /// Is data valid within constraints of object
        /// </summary>
        bool IsValid { get; }
    }
}
