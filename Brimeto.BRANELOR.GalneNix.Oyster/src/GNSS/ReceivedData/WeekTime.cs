namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Core;

    /// <summary>
    /// Represents epoch time entry.
    /// </summary>
    public sealed class WeekTime : GNSSReceivedDataBase, IWeekTime
    {
        /// <summary>
        /// WeekTime constructor.
        /// </summary>
        /// <param name="weekTime">DateTime</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// WeekTime parameter is null
        /// </exception>
        public WeekTime(GPSDateTime weekTime)
            : base(GNSSReceivedDataID.WeekTime)
        {
            // Null is rejected here, but the DateTime setter accepts null.
            if (weekTime == null)
            {
                throw new ArgumentNullException("weekTime");
            }

            this.DateTime = weekTime;
        }

        /// <summary>
        /// Gets or sets the current date/time.
        /// </summary>
        public GPSDateTime DateTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the WeekTime class.
        /// </summary>
        /// <param name="other">Copy parent instance.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// WeekTime parameter is null
        /// WeekTime DateTime entry is null
        /// </exception>
        private WeekTime(WeekTime other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // A DateTime cleared through the setter makes Clone throw.
            if (other.DateTime == null)
            {
                throw new ArgumentNullException("other");
            }

            // The GPSDateTime is rebuilt through its own copy constructor rather than shared.
            this.DateTime = new GPSDateTime(other.DateTime);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new WeekTime(this);
        }
    }
}
