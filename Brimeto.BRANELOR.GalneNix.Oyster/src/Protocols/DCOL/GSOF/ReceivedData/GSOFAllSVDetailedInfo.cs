using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
	//=====================================================================================
	// This class represents the GSOF sub types 33/42/66/88/89/112.
	// It is a list of satellites that are in view of the base station.
	//=====================================================================================
	public sealed class GSOFAllSVDetailedInfo: GSOFReceivedDataBase
	{
		/// <summary>
		/// Every bit is independent, so one byte can carry several of these states at once.
		/// </summary>
		[Flags]		
        public enum SVFlags1 : byte
		{
			AboveHorizon = 0x01, 			// 00000001: SV is above the horizon [UTM0005392]		
			TryingToTrack = 0x02,			// 00000010: receiver is trying to track this SV		
			TrackingOnL1G1 = 0x04,			// 00000100: receiver is tracking this SV on L1 or G1		
			TrackingOnL2G2 = 0x08,			// 00001000: receiver is tracking this SV on L2 or G2		
			TrackedAtBaseOnL1G1 = 0x10,		// 00010000: base station is reporting tracking this SV on L1 or G1		
			TrackedAtBaseOnL2G2 = 0x20,		// 00100000: base station is reporting tracking this SV on L2 or G2		
			UsedInPosition = 0x40,			// 01000000: receiver used this SV in last valid position fix [UTM0005395]
			UsedInRTK = 0x80,    	
		}
		
		
		/// <summary>
		/// Members repeat values because the meaning of each bit depends on the satellite system of
		/// the entry, so test a bit only after checking System.
		/// </summary>
		[Flags]
		public enum SVFlags2 : byte
		{
			TrackingPCodeOnL1 = 0x01,				// Tracking PCode on L1/G1/saif_L1 [UTM0005398]
			TrackingPCodeOnL2 = 0x02,				// Tracking PCode on L2/G2 [UTM0005608]
			TrackingCSOnL2 = 0x04,					// Tracking C/S on L2/G2 [UTM0005609]
			TrackingOnL5 = 0x08,					// Tracking L5 or E5 [UTM0005610]

			/// <summary>
			/// These reuse bits 0x01 to 0x08 of the entry above; a value such as 0x01 matches both
			/// TrackingPCodeOnL1 and TrackingPCodeOnG1.
			/// </summary>
			TrackingPCodeOnG1 = 0x01,				// GLONASS P code on G1 [UTM0005611]
			TrackingPCodeOnG2 = 0x02,				// GLONASS P code on G2 [UTM0005612]
			GLONASSisM = 0x04,						// GLONASS is M
			GLONASSisK = 0x08,						// GLONASS is K

			TrackingPCodeOnE1 = 0x01,				// Galileo P Code on E1 [UTM0007007]
			TrackingPCodeOnE5A = 0x02,				// Galileo P Code on E5A [UTM0007008]
			TrackingPCodeOnE5B = 0x04,				// Galileo P Code on E5B [UTM0007009]
			TrackingPCodeOnE5AltBOC = 0x08,			// Galileo P Code on E5 AltBOC [UTM0007010]

			TrackingPCodeOnL1CA = 0x01,				// QZSS Tracking PCode on L1ca [UTM0008316]
			TrackingPCodeOnL1CBOC = 0x02,			// QZSS Tracking PCode on L1CBOC [UTM0008317]
			TrackingPCodeOnL1SAIF = 0x04,			// QZSS Tracking PCode on L1SAIF [UTM0008318]
			TrackingPCodeOnL2C = 0x08,				// QZSS Tracking PCode on L2C [UTM0008628]
			TrackingPCodeOnL5 = 0x10,				// QZSS Tracking PCode on L5
			TrackingPCodeOnLEX = 0x20				// QZSS Tracking PCode on LEX
		}

		/// <summary>
		/// One satellite as read from the frame; all values are kept raw and cannot change after
		/// construction.
		/// </summary>
		public sealed class SVEntry
		{
			/// <summary>
			/// Argument order matches the byte order read from the frame, so a reorder here must
			/// match the reads in the constructor below.
			/// </summary>
			public SVEntry(byte prn, byte system, byte flags1, byte flags2, sbyte elevation, ushort azimuth, byte snrL1x4, byte snrL2x4 , byte snrL5x4)
			{															   
				PRN = prn;
				System = system;
				Flags1 = flags1;
				Flags2 = flags2;
				Elevation = elevation;
				Azimuth = azimuth;
				SNRL1x4 = snrL1x4;
				SNRL2x4 = snrL2x4;
				SNRL5x4 = snrL5x4;
			}

			public byte PRN
			{
				get;
				private set;
			}

			public byte System
			{
				get;
				private set;
			}

			public byte Flags1
			{
				get;
				private set;
			}

			public byte Flags2
			{
				get;
				private set;
			}

			public sbyte Elevation
			{
				get;
				private set;
			}

			public ushort Azimuth
			{
				get;
				private set;
			}

			/// <summary>
			/// The x4 suffix suggests a scaled reading, so the raw byte is kept without conversion.
			/// </summary>
			public byte SNRL1x4
			{
				get;
				private set;
			}

            public byte SNRL2x4
			{
				get;
				private set;
			}

            public byte SNRL5x4
            {
                get;
                private set;
            }
		}

		/// <summary>
		/// The list is owned by this object and is exposed only through the read-only wrapper in
		/// Data.
		/// </summary>
		private List<SVEntry> _svEntries;

		public ReadOnlyCollection<SVEntry> Data
		{
			get;
			private set;
		}

		//-------------------------------------------------------------------------------------
		// Constructs an object of GSOFAllSVDetailedInfo from a frame.
		//-------------------------------------------------------------------------------------
		public GSOFAllSVDetailedInfo(IGSOFReceivedFrame frame)
			: base(frame, GSOFReceivedDataID.AllSVDetailedInfo)
		{
			try
			{
				// A count of zero gives an empty Data list, and the record is still marked valid.
				byte svCount = frame.GetValue();

				_svEntries = new List<SVEntry>();

				SVEntry entry = null;

				// Nine reads per satellite, in this exact order: a short or misaligned frame
				// throws part-way and no later field is read.
				for (int i = 0; i < svCount; i++)
				{				
					entry = new SVEntry(frame.GetValue(),
						                frame.GetValue(),
						                frame.GetValue(),
						                frame.GetValue(),
						                frame.GetSByteValue(),
						                frame.GetUInt16Value(),
						                frame.GetValue(),
						                frame.GetValue(),
                                        frame.GetValue());

					_svEntries.Add(entry);
				}

				// Data and the valid mark are set only after every entry is read, so a failed read
				// leaves Data null and the record not valid.
				Data = new ReadOnlyCollection<SVEntry>(_svEntries);
				
				base.MarkValid(frame.Timestamp);
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so callers must check validity rather
				// than expect a throw.
				Log.Instance<GSOFAllSVDetailedInfo>(this).Error(ex.Message, ex);
			}
		}

		//-----------------------------------------------------------------------------------------
		// Creates a deep copy of this object.
		//-----------------------------------------------------------------------------------------
		public override object Clone()
		{
			return new GSOFAllSVDetailedInfo(this);
		}

		//-----------------------------------------------------------------------------------------
		// Creates a deep copy of the given object.
		//-----------------------------------------------------------------------------------------
		private GSOFAllSVDetailedInfo(GSOFAllSVDetailedInfo other)
			:base(other)
		{
			// This check runs after the base constructor has already been given other, so a null
			// may fail in the base first.
			if (other == null)
			{
				throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
			}

            // A new list is made, but the SVEntry objects are shared; this is safe to share only
            // because SVEntry is immutable.
            _svEntries = other._svEntries == null ? null : new List<SVEntry>(other._svEntries);
            Data = other.Data == null ? null : new ReadOnlyCollection<SVEntry>(_svEntries);
		}
	}
}
