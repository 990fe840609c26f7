namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	using System;

	using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

	/// <summary>
	/// Represents the current hardware specific status of the Kraken.
	/// </summary>
	public sealed class HardwareStatus : GNSSReceivedDataBase, IHardwareStatus
	{
		/// <summary>
		/// Gets or sets a value indicating battery charging status.
		/// </summary>
		/// <value>
		/// True if the battery is charging, false otherwise
		/// </value>
		public bool IsCharging { get; set; }

		/// <summary>
		/// Gets or sets the power percent that remains.
		/// </summary>
		/// <value>
		/// Ratio (0.0 - 1.0)
		/// </value>
		public double PowerPercent { get; set; }

		/// <summary>
		/// Gets or sets the power percent where "low power" is active.
		/// </summary>
		public double BatteryLowPercent { get; set; }

		/// <summary>
		/// Gets or sets the power percent where "dead battery" is active.
		/// </summary>
		public double BatteryDeadPercent { get; set; }

		/// <summary>
		/// Gets or sets the antenna connected status.
		/// </summary>
		/// <value>
		/// True if the antenna is connected, false otherwise
		/// </value>
		public bool AntennaConnected { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether using an external antenna.
		/// </summary>
		public bool ExternalAntenna { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether high accuracy mode is active.
		/// </summary>
		/// <value>
		/// True if High accuracy mode is enabled; false otherwise
		/// </value>
		public bool HighAccuracyEnabled { get; set; }

		/// <summary>
		/// Initializes a new instance of the HardwareStatus class.
		/// </summary>
		public HardwareStatus()
			: base(GNSSReceivedDataID.HardwareStatus)
		{
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="other">The object to compare with the current object.</param>
		/// <returns>True if the specified object  is equal to the current object; otherwise, false.</returns>
		public bool Equals(IHardwareStatus other)
		{
			// This overload takes the interface and does not override Object.Equals or
			// GetHashCode, so hashed collections still compare by reference.
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// The doubles are compared exactly, so values that differ only by rounding count as
			// different.
			return (IsCharging == other.IsCharging)
				&& (PowerPercent == other.PowerPercent)
				&& (BatteryLowPercent == other.BatteryLowPercent)
				&& (BatteryDeadPercent == other.BatteryDeadPercent)
				&& (AntennaConnected == other.AntennaConnected)
				&& (HighAccuracyEnabled == other.HighAccuracyEnabled)
				&& (ExternalAntenna == other.ExternalAntenna);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			// Every field is a value type, so this copy shares nothing with the original.
			return new HardwareStatus(this);
		}

		/// <summary>
		/// Initializes a new instance of the HardwareStatus class.
		/// </summary>
		/// <param name="other">Copy parent instance.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// HardwareStatus parameter is null
		/// </exception>
		private HardwareStatus(HardwareStatus other)
			: base(other)
		{
			// The string given here is used as the parameter name of the exception.
			if (other == null)
			{
				throw new ArgumentNullException("HardwareStatus parameter is null");
			}

			this.IsCharging = other.IsCharging;
			this.PowerPercent = other.PowerPercent;
			this.BatteryLowPercent = other.BatteryLowPercent;
			this.BatteryDeadPercent = other.BatteryDeadPercent;
			this.AntennaConnected = other.AntennaConnected;
			this.ExternalAntenna = other.ExternalAntenna;
			this.HighAccuracyEnabled = other.HighAccuracyEnabled;
		}
	}
}
