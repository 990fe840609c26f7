namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Service type specifies which of the OmniSTAR services will be used for RTC.
    /// </summary>
    public enum OmniSTARServiceType
    {
        /// <summary>
        /// No RTC.
        /// </summary>
        Off,

        /// <summary>
        /// Search in order of VBS->G2->XP->HP.
        /// </summary>
        AutoTrack,

        /// <summary>
        /// VBS only.
        /// </summary>
        VBS,

        /// <summary>
        /// XP only.
        /// </summary>
        XP,

        /// <summary>
        /// HP only.
        /// </summary>
        HP,

        /// <summary>
        /// Search for HP, G2 or XP. Sometimes called HPXP mode.
        /// </summary>
        HPXP,

        /// <summary>
        /// G2 only.
        /// </summary>
        G2,

        /// <summary>
        /// Search for HP or G2. Sometimes called HPG2 mode.
        /// </summary>
        HPG2,
        
        /// <summary>
        /// RTX
        /// </summary>
        RTX
    }
}
