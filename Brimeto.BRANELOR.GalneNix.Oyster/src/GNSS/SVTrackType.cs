/*
 * Satellite signal track types as sequential ordinals, not the bit flags of
 * ReceiverCapabilitiesConstants.SignalTypes; None is 0 and CA is 1.
 */
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A BD-960 SV Track Type enumeration
    /// </summary>
    public enum SVTrackType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        None = 0,

        CA,
        
        P,

        L2EnhancedXCorr,

        L2CCM,

        L2CCL,

        L2CCMCL,

        L5I,

        L5Q,

        L5IQ,

        Y,

        M,

        BPSK10PD,

        BPSK10P,

        BPSK10D,

        AltBOCCompPD,

        AltBOCCompP,

        AltBOCCompD,

        AltBOCPD,

        BOCPD,

        BOCP,

        BOCD,

        MBOCPD,

        MBOCP,

        MBOCD,

        BPSK2B1,

        BPSK2B12,

        BPSK2B2,

        BPSK10B3,

        QZSSL1CASBAS,

        QZSSLEX,

        G3PD,

        G3P,

        G3D,

        E6PD,

        E6P,

        /// <summary>
        /// Last member, with value 36; inserting or reordering any member above it shifts every
        /// later value.
        /// </summary>
        E6D,
    }
}
