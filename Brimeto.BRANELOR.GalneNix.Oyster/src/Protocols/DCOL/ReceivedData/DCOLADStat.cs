	using System;
	using Brimeto.BRANELOR.GalneNix.CoralReef;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
	{
		/// <summary>
		/// [DCOL] Replies to DCOLGenericRequest requestId = Device.
		/// </summary>
		public sealed class DCOLADStat : DCOLReceivedDataBase
		{
			/// <summary>
			/// [DCOL] Fraction of remaining battery charge considered low.
			/// </summary>
			public const double BatteryLowPercent = 0.15;

			#region Class Properties
			/// <summary>
			/// [DCOL] Gets or sets <see cref="BatteryData"/> with device battery information.
			/// Setter is for internal use only.
			/// </summary>
			public BatteryData Data { get; private set; }
			#endregion

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="frame"></param>
			public DCOLADStat(IDCOLReceivedFrame frame) 
				: base(frame, DCOLReceivedDataID.ADStat)
			{
				// Indentify the port that is being used :
				byte powerPort = 0;
				// Remaining battery charge, Percentage  NOBACKUP
				short powerRemainingPercent = 0;
				// Port 1 Voltage (char)(volts * 10)  
				short firstPortVoltage = 0;
				// Port 2 Voltage (char)(volts * 10)  
				short secondPortVoltage = 0;
				// Port 3 Voltage (char)(volts * 10) 
				short thirdPortVoltage = 0;
				// Temperature (char)(degrees Celsius +50)  
				short temperature = 0;
				// Port 4 Voltage (char)(volts * 10)
				short fourthPortVoltage = 0;


				// Smart battery Temperature (char)(degrees Celsius +50)
				bool hasSmartBattery = false;
				short smartBatteryTemperature = 0;
				//Battery dead percent
				byte batteryDeadPercent = 0;
				byte smartBatteryAvgCurrentChargeIndicator = 0;
				short smartBatterAvgCurrent = 0;
				short smartBatteryCapacity = 0;
				// The Regular battery Capacity in mAh
				bool hasRegularBattery = false;
				short regularBatteryCapacity = 0;

				try
				{
					FrameAccessor.GetValue(frame, out powerPort);
					FrameAccessor.GetValue(frame, out powerRemainingPercent);
					FrameAccessor.GetValue(frame, out firstPortVoltage);
					FrameAccessor.GetValue(frame, out secondPortVoltage);
					FrameAccessor.GetValue(frame, out thirdPortVoltage);

					// Check how much is left
					int remain = frame.Index - 4;
					if (frame.PayloadLength > remain)
					{
						FrameAccessor.GetValue(frame, out temperature);
					}

					// Check how much is left
					remain = frame.Index - 4;
					if (frame.PayloadLength > remain)
					{
						FrameAccessor.GetValue(frame, out fourthPortVoltage);
					}

					// Check how much is left
					remain = frame.Index - 4;
					if (frame.PayloadLength > remain)
					{
						FrameAccessor.GetValue(frame, out smartBatteryTemperature);
					}

                    // Check how much is left
                    remain = frame.Index - 4;
                    if (frame.PayloadLength > remain)
                    {
                        // The four smart battery fields are read as one group. A payload that ends
                        // partway through this group throws, and Data is not built.
                        FrameAccessor.GetValue(frame, out batteryDeadPercent);
                        FrameAccessor.GetValue(frame, out smartBatteryAvgCurrentChargeIndicator);
                        FrameAccessor.GetValue(frame, out smartBatterAvgCurrent);
                        FrameAccessor.GetValue(frame, out smartBatteryCapacity);
                        hasSmartBattery = true;
                    }

					// Check how much is left
					remain = frame.Index - 4;
					if (frame.PayloadLength > remain)
					{
						FrameAccessor.GetValue(frame, out regularBatteryCapacity);
                        // When the regular battery capacity is present, the smart battery flag is
                        // cleared even though the smart fields were read. The two flags are
                        // therefore never both true.
                        hasSmartBattery = false;
						hasRegularBattery = true;
					}

					// Data is assigned only after every read succeeds. On any exception Data stays
					// null and the instance is not marked valid.
					Data = new BatteryData();
					Data.PowerPort = powerPort;
					Data.PowerRemainingPercent = powerRemainingPercent;
					Data.FirstPortVoltage = firstPortVoltage;
					Data.SecondPortVoltage = secondPortVoltage;
					Data.ThirdPortVoltage = thirdPortVoltage;
					Data.Temperature = temperature;
					Data.FourthPortVoltage = fourthPortVoltage;
					Data.HasSmartBattery = hasSmartBattery;
					Data.SmartBatteryTemperature = smartBatteryTemperature;
					Data.BatteryDeadPercent = batteryDeadPercent;
					Data.SmartBatteryAvgCurrentChargeIndicator = smartBatteryAvgCurrentChargeIndicator;
					Data.SmartBatterAvgCurrent = smartBatterAvgCurrent;
					Data.SmartBatteryCapacity = smartBatteryCapacity;
					Data.HasRegularBattery = hasRegularBattery;
					Data.RegularBatteryCapacity = regularBatteryCapacity;

					MarkValid(frame.Timestamp);
				}
				catch (Exception exception)
				{
					Log.Instance(this).Error(exception.Message, exception);
				}
			}

			/// <summary>
			/// internal copy constructor
			/// </summary>
			/// <param name="other">a channel to copy</param>
			private DCOLADStat(DCOLADStat other)
				: base(other)
			{
				// Data is copied, so a clone keeps the battery information.
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				Data = CopyData(other.Data);
			}

			private static BatteryData CopyData(BatteryData source)
			{
				if (source == null)
				{
					return null;
				}
				return new BatteryData
				{
					PowerPort = source.PowerPort,
					PowerRemainingPercent = source.PowerRemainingPercent,
					FirstPortVoltage = source.FirstPortVoltage,
					SecondPortVoltage = source.SecondPortVoltage,
					ThirdPortVoltage = source.ThirdPortVoltage,
					Temperature = source.Temperature,
					FourthPortVoltage = source.FourthPortVoltage,
					HasSmartBattery = source.HasSmartBattery,
					SmartBatteryTemperature = source.SmartBatteryTemperature,
					BatteryDeadPercent = source.BatteryDeadPercent,
					SmartBatteryAvgCurrentChargeIndicator = source.SmartBatteryAvgCurrentChargeIndicator,
					SmartBatterAvgCurrent = source.SmartBatterAvgCurrent,
					SmartBatteryCapacity = source.SmartBatteryCapacity,
					HasRegularBattery = source.HasRegularBattery,
					RegularBatteryCapacity = source.RegularBatteryCapacity
				};
			}

			/// <summary>
			/// Creates a copy of this object.
			/// </summary>
			/// <returns>a copy of this object</returns>
			public override object Clone()
			{
				return new DCOLADStat(this);
			}

			/// <summary>
			/// Holds the raw wire values. Voltages are volts × 10 and temperatures are °C + 50, so
			/// 125 means 12.5 V and 75 means 25 °C.
			/// </summary>
			public class BatteryData 
			{
				public byte PowerPort
				{
					get;
					set;
				}

				public short PowerRemainingPercent
				{
					get;
					set;
				}

				public short FirstPortVoltage
				{
					get;
					set;
				}

				public short SecondPortVoltage
				{
					get;
					set;
				}

				public short ThirdPortVoltage
				{
					get;
					set;
				}

				/// <summary>
				/// DCOl temperature
				/// </summary>
				public short Temperature
				{
					get;
					set;
				}

				public short FourthPortVoltage
				{
					get;
					set;
				}

				public bool HasSmartBattery
				{
					get;
					set;
				}

				public short SmartBatteryTemperature
				{
					get;
					set;
				}

				public byte BatteryDeadPercent
				{
					get;
					set;
				}

				public byte SmartBatteryAvgCurrentChargeIndicator
				{
					get;
					set;
				}

				public short SmartBatterAvgCurrent
				{
					get;
					set;
				}

				public short SmartBatteryCapacity
				{
					get;
					set;
				}

				public bool HasRegularBattery
				{
					get;
					set;
				}

				public short RegularBatteryCapacity
				{
					get;
					set;
				}
			}

			/// <summary>
			/// Possible values of BatteryData.PowerPort. Other byte values can still appear, since
			/// the decoder stores the raw byte.
			/// </summary>
			public enum PowerPortType : byte
			{
				Battery = 0x01,
				USB = 0x02,
			}
		}
	}
