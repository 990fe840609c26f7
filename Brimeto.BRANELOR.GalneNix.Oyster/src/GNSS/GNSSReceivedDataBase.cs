namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	using System;

	using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

	/// <summary>
	/// A base class for all IGNSSReceivedData implementations.
	/// </summary>
	/// <seealso cref="T:Brimeto.BRANELOR.GalneNix.Oyster.GNSS.IGNSSReceivedData"/>
	public abstract class GNSSReceivedDataBase : PublishableBase, IGNSSReceivedData
	{
		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		/// <value>ID</value>
		public GNSSReceivedDataID ID { get; protected set; }

		/// <summary>
		/// Initializes a new instance of the GNSSReceivedDataBase class.
		/// </summary>
		/// <param name="id">Unique ID</param>
		public GNSSReceivedDataBase(GNSSReceivedDataID id)
		{
			// ID names the kind of received data and is copied by the copy constructor.
			this.ID = id;
		}

		/// <summary>
		/// Initializes a new instance of the GNSSReceivedDataBase class.
		/// </summary>
		/// <param name="other">Copy parent instance.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// GNSSReceivedDataBase parameter is null
		/// </exception>
		public GNSSReceivedDataBase(GNSSReceivedDataBase other)
			: base(other)
		{
			// This check runs after the base copy constructor, which has already received the same
			// argument.
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			this.ID = other.ID;
		}
	}
}
