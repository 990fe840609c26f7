namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	using System;

	using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
	using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
	using Brimeto.BRANELOR.GalneNix.CoralReef;

	/// <summary>
	/// Base class to all IGNSSSendData implementations.
	/// </summary>
	public abstract class GNSSSendDataBase : PublishableBase, IGNSSSendData
	{
		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		/// <value>ID</value>
		public GNSSSendDataID ID { get; protected set; }

        /// <summary>
        /// Gets or sets the unique identifier used as a transaction indicator.
        /// </summary>
        public int TransactionID { get; set; }

		/// <summary>
		/// Initializes a new instance of the GNSSSendDataBase class.
		/// </summary>
		/// <param name="id">Unique ID</param>
		public GNSSSendDataBase(GNSSSendDataID id)
		{
			// ID names the kind of send data; TransactionID is left at zero until a caller sets
			// it.
			this.ID = id;
		}

		/// <summary>
		/// Initializes a new instance of the GNSSSendDataBase class.
		/// </summary>
		/// <param name="other">Copy parent instance.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// GNSSSendDataBase parameter is null
		/// </exception>
		public GNSSSendDataBase(GNSSSendDataBase other)
			: base(other)
		{
			// This check runs after the base copy constructor, which has already received other.
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			this.ID = other.ID;
			// Copies keep the same transaction ID, so a cloned request carries the same value as
			// the one it came from.
			this.TransactionID = other.TransactionID;
		}
	}
}
