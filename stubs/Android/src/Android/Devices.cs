// Stand-in for the Android/Java binding API (Android.Bluetooth, Android.Hardware, Android.Locations,
// Android.Media, Android.Net(.Wifi), Android.Telephony, Android.Accounts, Android.Database): the phone's
// devices. Bluetooth: the bonded devices come from the setting ANDROID_BLUETOOTH_DEVICES
// ("name,address,host:port;..."), and an RFCOMM socket connects to that TCP port (the GNSS receiver
// stand-in on 127.0.0.1). Location (but for ANDROID_LOCATION) and sensors give no fix or reading unless fed (Feed...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Bluetooth
{
	public enum Bond { None = 10, Bonding = 11, Bonded = 12 }

	public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }

	public class BluetoothManager : Java.Lang.Object
	{
		public BluetoothAdapter Adapter { get { return BluetoothAdapter.DefaultAdapter; } }
	}

	/// <summary>
	/// The phone's Bluetooth adapter. Its devices are read from ANDROID_BLUETOOTH_DEVICES, each
	/// "name,address,host:port" (devices separated by ';'); all of them are bonded. Discovery reports
	/// each of them (ActionFound) and then finishes, as broadcasts on the UI loop. The adapter is on
	/// unless ANDROID_BLUETOOTH_ENABLED is "false".
	/// </summary>
	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
		public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";

		private static BluetoothAdapter _default;
		private readonly List<BluetoothDevice> _devices = new List<BluetoothDevice>();
		private volatile bool _discovering;
		private int _discoveryRun;

		private BluetoothAdapter(string setting, bool enabled)
		{
			IsEnabled = enabled;
			foreach (var entry in (setting ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = entry.Split(',').Select(p => p.Trim()).ToArray();
				if (parts.Length < 3) continue;
				_devices.Add(new BluetoothDevice(parts[0], parts[1].ToUpperInvariant(), parts[2], Bond.Bonded));
			}
		}

		/// <summary>The adapter as the settings describe it (read once; Configure replaces it).</summary>
		public static BluetoothAdapter DefaultAdapter
		{
			get
			{
				return _default ?? (_default = new BluetoothAdapter(
					System.Environment.GetEnvironmentVariable("ANDROID_BLUETOOTH_DEVICES"),
					System.Environment.GetEnvironmentVariable("ANDROID_BLUETOOTH_ENABLED") != "false"));
			}
		}

		/// <summary>Sets the devices ("name,address,host:port;...") and whether the adapter is on, as the settings would.</summary>
		public static void Configure(string devices, bool enabled)
		{
			_default = new BluetoothAdapter(devices, enabled);
		}

		public bool IsEnabled { get; private set; }

		public bool IsDiscovering { get { return _discovering; } }

		public string Name { get { return "Android stand-in"; } }

		public string Address { get { return "00:00:00:00:00:00"; } }

		public State State { get { return IsEnabled ? State.On : State.Off; } }

		/// <summary>
		/// The adapter is on at once and no state change is broadcast. Android's Enable is
		/// asynchronous: it passes through TurningOn and broadcasts each state change.
		/// </summary>
		public bool Enable() { IsEnabled = true; return true; }

		public bool Disable() { IsEnabled = false; return true; }

		public ICollection<BluetoothDevice> BondedDevices
		{
			get
			{
				lock (_devices) return IsEnabled ? _devices.Where(d => d.BondState == Bond.Bonded).ToList() : new List<BluetoothDevice>();
			}
		}

		public static bool CheckBluetoothAddress(string address)
		{
			return address != null && System.Text.RegularExpressions.Regex.IsMatch(address, "^([0-9A-F]{2}:){5}[0-9A-F]{2}$");
		}

		public BluetoothDevice GetRemoteDevice(string address)
		{
			if (!CheckBluetoothAddress(address)) throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
			lock (_devices)
			{
				var device = _devices.FirstOrDefault(d => d.Address == address);
				if (device == null)
				{
					device = new BluetoothDevice(null, address, null, Bond.None);
					_devices.Add(device);
				}
				return device;
			}
		}

		/// <summary>Starts a scan: DiscoveryStarted, ActionFound for each configured device, then DiscoveryFinished.</summary>
		public bool StartDiscovery()
		{
			if (!IsEnabled) return false;
			_discovering = true;
			int run = ++_discoveryRun;
			var context = Android.App.Application.Context;
			Broadcasts.Send(context, new Intent(ActionDiscoveryStarted));
			List<BluetoothDevice> found;
			lock (_devices) found = _devices.Where(d => d.Endpoint != null).ToList();
			foreach (var device in found)
			{
				// ActionFound carries only ExtraDevice here. Android always adds the device class
				// extra too. Android also sends these later, as devices answer, whereas this stub
				// sends each one before StartDiscovery returns.
				var intent = new Intent(BluetoothDevice.ActionFound);
				intent.PutExtra(BluetoothDevice.ExtraDevice, device);
				Broadcasts.Send(context, intent);
			}
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (run != _discoveryRun || !_discovering) return;
				_discovering = false;
				Broadcasts.Send(context, new Intent(ActionDiscoveryFinished));
			});
			return true;
		}

		public bool CancelDiscovery()
		{
			if (!_discovering) return true;
			_discovering = false;
			_discoveryRun++;
			Broadcasts.Send(Android.App.Application.Context, new Intent(ActionDiscoveryFinished));
			return true;
		}
	}

	public class BluetoothClass : Java.Lang.Object
	{
	}

	/// <summary>A remote device; its RFCOMM sockets connect to its TCP endpoint.</summary>
	public sealed class BluetoothDevice : Java.Lang.Object, IParcelable
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
		public const string ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE";

		internal BluetoothDevice(string name, string address, string endpoint, Bond bond)
		{
			Name = name;
			Address = address;
			Endpoint = endpoint;
			BondState = bond;
		}

		public string Name { get; }

		public string Address { get; }

		/// <summary>host:port its sockets connect to (null for a device not in the settings).</summary>
		internal string Endpoint { get; }

		public Bond BondState { get; private set; }

		public BluetoothClass BluetoothClass { get { return Endpoint == null ? null : new BluetoothClass(); } }

		/// <summary>Starts bonding with a device of the settings (broadcasting the changes); false when already bonded or unknown to them.</summary>
		public bool CreateBond()
		{
			if (Endpoint == null || BondState != Bond.None) return false;
			SetBond(Bond.Bonding);
			new Handler(Looper.MainLooper).Post(() => SetBond(Bond.Bonded));
			return true;
		}

		public bool RemoveBond()
		{
			SetBond(Bond.None);
			return true;
		}

		private void SetBond(Bond state)
		{
			var previous = BondState;
			if (previous == state) return;
			BondState = state;
			var intent = new Intent(ActionBondStateChanged);
			intent.PutExtra(ExtraDevice, this);
			intent.PutExtra(ExtraBondState, (int)state);
			intent.PutExtra(ExtraPreviousBondState, (int)previous);
			Broadcasts.Send(Android.App.Application.Context, intent);
		}

		public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) { return new BluetoothSocket(this, uuid); }

		public override string ToString() { return Address; }

		public override bool Equals(object obj) { return obj is BluetoothDevice d && d.Address == Address; }

		public override int GetHashCode() { return Address.GetHashCode(); }
	}

	/// <summary>An RFCOMM connection, carried over TCP to the device's configured endpoint.</summary>
	public sealed class BluetoothSocket : Java.Lang.Object
	{
		private System.Net.Sockets.TcpClient _client;
		private Stream _stream;

		internal BluetoothSocket(BluetoothDevice device, Java.Util.UUID uuid) { RemoteDevice = device; Uuid = uuid; }

		public BluetoothDevice RemoteDevice { get; }

		public Java.Util.UUID Uuid { get; }

		public bool IsConnected { get { return _client != null && _client.Connected; } }

		/// <summary>Connects to the device's host:port; Java.IO.IOException when that fails or the device has none.</summary>
		public void Connect()
		{
			var endpoint = RemoteDevice.Endpoint;
			if (endpoint == null)
			{
				throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
			}
			var colon = endpoint.LastIndexOf(':');
			try
			{
				var host = endpoint.Substring(0, colon);
				var port = int.Parse(endpoint.Substring(colon + 1), CultureInfo.InvariantCulture);
				_client = new System.Net.Sockets.TcpClient();
				_client.Connect(host, port);
				_stream = _client.GetStream();
			}
			catch (System.Exception e) when (e is System.Net.Sockets.SocketException || e is FormatException || e is ArgumentException)
			{
				_client?.Dispose();
				_client = null;
				throw new Java.IO.IOException("Connection to " + RemoteDevice.Address + " failed: " + e.Message, e);
			}
		}

		public Stream InputStream { get { return _stream ?? throw new Java.IO.IOException("socket not connected"); } }

		public Stream OutputStream { get { return _stream ?? throw new Java.IO.IOException("socket not connected"); } }

		public void Close()
		{
			_stream?.Dispose();
			_client?.Dispose();
			_stream = null;
			_client = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
			base.Dispose(disposing);
		}
	}
}

namespace Android.Hardware
{
	public enum SensorType { Accelerometer = 1, MagneticField = 2, Orientation = 3, Gyroscope = 4, Light = 5, Gravity = 9, LinearAcceleration = 10, RotationVector = 11 }

	public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }

	public enum SensorStatus { NoContact = -1, Unreliable = 0, AccuracyLow = 1, AccuracyMedium = 2, AccuracyHigh = 3 }

	public class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type) { Type = type; }
		public SensorType Type { get; }
		public string Name { get { return Type + " stand-in"; } }
	}

	public class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(Sensor sensor, IList<float> values) { Sensor = sensor; Values = values; Timestamp = SystemClock.UptimeMillis() * 1000000; }
		public Sensor Sensor { get; }
		public IList<float> Values { get; }
		/// <summary>
		/// This is a fixed value. Android reports the accuracy of each reading.
		/// </summary>
		public SensorStatus Accuracy { get { return SensorStatus.AccuracyHigh; } }
		public long Timestamp { get; }
	}

	public interface ISensorEventListener
	{
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
		void OnSensorChanged(SensorEvent e);
	}

	/// <summary>The phone's sensors; listeners get readings only when the host feeds them (Feed).</summary>
	public class SensorManager : Java.Lang.Object
	{
		private readonly List<(ISensorEventListener Listener, Sensor Sensor)> _listeners = new List<(ISensorEventListener, Sensor)>();
		private readonly Dictionary<SensorType, Sensor> _sensors = new Dictionary<SensorType, Sensor>();

		public Sensor GetDefaultSensor(SensorType type)
		{
			// Android gives null for a sensor type the phone lacks. This stub makes a sensor of
			// any type asked for.
			lock (_sensors) return _sensors.TryGetValue(type, out var s) ? s : (_sensors[type] = new Sensor(type));
		}

		/// <summary>
		/// The rate is ignored, unlike Android, which delivers readings at about the requested
		/// delay. Here readings arrive only through Feed.
		/// </summary>
		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
		{
			if (sensor == null) return false;
			lock (_listeners) _listeners.Add((listener, sensor));
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (_listeners) _listeners.RemoveAll(l => l.Listener == listener);
		}

		public void UnregisterListener(ISensorEventListener listener, Sensor sensor)
		{
			lock (_listeners) _listeners.RemoveAll(l => l.Listener == listener && l.Sensor == sensor);
		}

		/// <summary>Delivers a reading of the sensor to its listeners on the UI loop.</summary>
		public void Feed(SensorType type, params float[] values)
		{
			var sensor = GetDefaultSensor(type);
			List<ISensorEventListener> targets;
			lock (_listeners) targets = _listeners.Where(l => l.Sensor == sensor).Select(l => l.Listener).ToList();
			foreach (var l in targets)
			{
				new Handler(Looper.MainLooper).Post(() => l.OnSensorChanged(new SensorEvent(sensor, values.ToList())));
			}
		}

		/// <summary>The 3x3 (or 4x4) rotation matrix of a rotation vector (x, y, z[, w]) sensor reading.</summary>
		public static void GetRotationMatrixFromVector(float[] r, float[] rotationVector)
		{
			double q1 = rotationVector[0], q2 = rotationVector[1], q3 = rotationVector[2];
			double q0 = rotationVector.Length >= 4 ? rotationVector[3] : 1 - q1 * q1 - q2 * q2 - q3 * q3;
			q0 = rotationVector.Length >= 4 ? q0 : (q0 > 0 ? System.Math.Sqrt(q0) : 0);
			double sq1 = 2 * q1 * q1, sq2 = 2 * q2 * q2, sq3 = 2 * q3 * q3;
			double q1q2 = 2 * q1 * q2, q3q0 = 2 * q3 * q0, q1q3 = 2 * q1 * q3, q2q0 = 2 * q2 * q0, q2q3 = 2 * q2 * q3, q1q0 = 2 * q1 * q0;
			var m = new[] { 1 - sq2 - sq3, q1q2 - q3q0, q1q3 + q2q0, q1q2 + q3q0, 1 - sq1 - sq3, q2q3 - q1q0, q1q3 - q2q0, q2q3 + q1q0, 1 - sq1 - sq2 };
			if (r.Length == 9)
			{
				for (int i = 0; i < 9; i++) r[i] = (float)m[i];
			}
			else if (r.Length == 16)
			{
				for (int row = 0; row < 3; row++)
					for (int col = 0; col < 3; col++) r[row * 4 + col] = (float)m[row * 3 + col];
				r[3] = r[7] = r[11] = r[12] = r[13] = r[14] = 0; r[15] = 1;
			}
		}

		/// <summary>Azimuth, pitch and roll (radians) of a rotation matrix.</summary>
		public static float[] GetOrientation(float[] r, float[] values)
		{
			if (r.Length == 9)
			{
				values[0] = (float)System.Math.Atan2(r[1], r[4]);
				values[1] = (float)System.Math.Asin(-r[7]);
				values[2] = (float)System.Math.Atan2(-r[6], r[8]);
			}
			else
			{
				values[0] = (float)System.Math.Atan2(r[1], r[5]);
				values[1] = (float)System.Math.Asin(-r[9]);
				values[2] = (float)System.Math.Atan2(-r[8], r[10]);
			}
			return values;
		}
	}

	/// <summary>
	/// The Earth's magnetic field as a tilted dipole (geomagnetic north pole at 80.65N 72.68W): the
	/// declination is the bearing from the place to that pole.
	/// </summary>
	public class GeomagneticField : Java.Lang.Object
	{
		private const double PoleLatitude = 80.65, PoleLongitude = -72.68;

		/// <summary>
		/// Altitude and time are ignored, unlike Android, which evaluates the World Magnetic Model
		/// at that height and date.
		/// </summary>
		public GeomagneticField(float gdLatitudeDeg, float gdLongitudeDeg, float altitudeMeters, long timeMillis)
		{
			double lat = Rad(gdLatitudeDeg), lon = Rad(gdLongitudeDeg), plat = Rad(PoleLatitude), plon = Rad(PoleLongitude);
			double dlon = plon - lon;
			double y = System.Math.Sin(dlon) * System.Math.Cos(plat);
			double x = System.Math.Cos(lat) * System.Math.Sin(plat) - System.Math.Sin(lat) * System.Math.Cos(plat) * System.Math.Cos(dlon);
			Declination = (float)(System.Math.Atan2(y, x) * 180 / System.Math.PI);
			double cosTheta = System.Math.Sin(lat) * System.Math.Sin(plat) + System.Math.Cos(lat) * System.Math.Cos(plat) * System.Math.Cos(dlon);
			Inclination = (float)(System.Math.Atan(2 * cosTheta / System.Math.Sqrt(System.Math.Max(1e-12, 1 - cosTheta * cosTheta))) * 180 / System.Math.PI);
			FieldStrength = (float)(30000 * System.Math.Sqrt(1 + 3 * cosTheta * cosTheta));
		}

		private static double Rad(double d) { return d * System.Math.PI / 180; }

		public float Declination { get; }

		public float Inclination { get; }

		public float FieldStrength { get; }
	}
}

namespace Android.Locations
{
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public float Accuracy { get; set; }
		public float Bearing { get; set; }
		public float Speed { get; set; }
		public long Time { get; set; }
		/// <summary>
		/// Always true in this stub. Android's is true only once an altitude has been set.
		/// </summary>
		public bool HasAltitude { get { return true; } }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	/// <summary>
	/// Location providers ("gps", "network"): enabled, but with no fix until the host feeds one
	/// (SetTestProviderLocation), which reaches the listeners on the UI loop. The setting ANDROID_LOCATION
	/// ("LAT,LON,HEIGHT,ACCURACY", degrees and metres) is the phone's GPS fix, given every second while the GPS is listened to.
	/// </summary>
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		public const string PassiveProvider = "passive";

		private readonly List<(string Provider, ILocationListener Listener)> _listeners = new List<(string, ILocationListener)>();
		private readonly Dictionary<string, Location> _last = new Dictionary<string, Location>();
		private readonly Dictionary<string, bool> _enabled = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true }, { PassiveProvider, true } };

		public bool IsProviderEnabled(string provider) { lock (_enabled) return _enabled.TryGetValue(provider, out var e) && e; }

		/// <summary>
		/// minTime and minDistance are ignored. The ANDROID_LOCATION fix repeats every second
		/// whatever they ask for.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			if (!_enabled.ContainsKey(provider)) throw new Java.Lang.IllegalArgumentException("provider doesn't exist: " + provider);
			lock (_listeners) _listeners.Add((provider, listener));
			var fix = System.Environment.GetEnvironmentVariable("ANDROID_LOCATION");
			if (provider == GpsProvider && !string.IsNullOrEmpty(fix) && !_feeding)
			{
				_feeding = true;
				Feed(fix.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
			}
		}

		private bool _feeding;

		private void Feed(double[] fix)
		{
			new Handler(Looper.MainLooper).PostDelayed(() =>
			{
				lock (_listeners) _feeding = _listeners.Any(l => l.Provider == GpsProvider);
				if (!_feeding) return;
				SetTestProviderLocation(GpsProvider, new Location(GpsProvider) { Latitude = fix[0], Longitude = fix[1], Altitude = fix[2], Accuracy = (float)fix[3] });
				Feed(fix);
			}, 1000);
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (_listeners) _listeners.RemoveAll(l => l.Listener == listener);
		}

		/// <summary>A fix from the provider: kept as its last known location and sent to its listeners.</summary>
		public void SetTestProviderLocation(string provider, Location location)
		{
			// Any provider name is accepted here. Android throws IllegalArgumentException unless a
			// test provider of that name was added first.
			lock (_last) _last[provider] = location;
			List<ILocationListener> targets;
			lock (_listeners) targets = _listeners.Where(l => l.Provider == provider).Select(l => l.Listener).ToList();
			foreach (var l in targets)
			{
				new Handler(Looper.MainLooper).Post(() =>
				{
					bool still;
					lock (_listeners) still = _listeners.Any(x => x.Listener == l && x.Provider == provider);
					if (still) l.OnLocationChanged(location);
				});
			}
		}
	}
}

namespace Android.Media
{
	public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

	/// <summary>Reads the EXIF tags of a JPEG file (orientation and the other numeric and text tags of IFD0).</summary>
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";
		public const string TagImageWidth = "ImageWidth";
		public const string TagImageLength = "ImageLength";
		public const string TagDatetime = "DateTime";
		public const string TagMake = "Make";
		public const string TagModel = "Model";

		/// <summary>
		/// Only these six IFD0 tags are read. Other tags that Android's ExifInterface reads give
		/// null here.
		/// </summary>
		private static readonly Dictionary<int, string> Names = new Dictionary<int, string>
		{
			{ 0x0100, TagImageWidth }, { 0x0101, TagImageLength }, { 0x010f, TagMake }, { 0x0110, TagModel }, { 0x0112, TagOrientation }, { 0x0132, TagDatetime },
		};

		private readonly Dictionary<string, string> _tags = new Dictionary<string, string>();

		public ExifInterface(string filename)
		{
			if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename);
			try
			{
				Read(File.ReadAllBytes(filename));
			}
			catch (IndexOutOfRangeException)
			{
				// A truncated EXIF block: the tags read so far stand.
			}
		}

		private void Read(byte[] b)
		{
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
			int pos = 2;
			while (pos + 4 <= b.Length && b[pos] == 0xFF)
			{
				int marker = b[pos + 1];
				int length = (b[pos + 2] << 8) | b[pos + 3];
				if (marker == 0xE1 && b[pos + 4] == 'E' && b[pos + 5] == 'x' && b[pos + 6] == 'i' && b[pos + 7] == 'f')
				{
					ReadTiff(b, pos + 10);
					return;
				}
				if (marker == 0xDA) return;
				pos += 2 + length;
			}
		}

		private void ReadTiff(byte[] b, int tiff)
		{
			bool little = b[tiff] == 'I';
			int U16(int p) => little ? b[p] | (b[p + 1] << 8) : (b[p] << 8) | b[p + 1];
			int U32(int p) => little ? b[p] | (b[p + 1] << 8) | (b[p + 2] << 16) | (b[p + 3] << 24) : (b[p] << 24) | (b[p + 1] << 16) | (b[p + 2] << 8) | b[p + 3];
			int ifd = tiff + U32(tiff + 4);
			int count = U16(ifd);
			for (int i = 0; i < count; i++)
			{
				int entry = ifd + 2 + i * 12;
				int tag = U16(entry), type = U16(entry + 2), n = U32(entry + 4);
				if (!Names.TryGetValue(tag, out var name)) continue;
				switch (type)
				{
					case 3: _tags[name] = U16(entry + 8).ToString(CultureInfo.InvariantCulture); break;
					case 4: _tags[name] = U32(entry + 8).ToString(CultureInfo.InvariantCulture); break;
					case 2:
						int at = n <= 4 ? entry + 8 : tiff + U32(entry + 8);
						_tags[name] = System.Text.Encoding.ASCII.GetString(b, at, System.Math.Max(0, n - 1));
						break;
				}
			}
		}

		public string GetAttribute(string tag) { return _tags.TryGetValue(tag, out var v) ? v : null; }

		public int GetAttributeInt(string tag, int defaultValue)
		{
			return int.TryParse(GetAttribute(tag), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
		}
	}
}

namespace Android.Net
{
	/// <summary>A URI (file://, content://, http...).</summary>
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		private readonly System.Uri _uri;
		private readonly string _text;

		private Uri(string text)
		{
			_text = text;
			System.Uri.TryCreate(text, UriKind.Absolute, out _uri);
		}

		public static Uri Parse(string uriString) { return new Uri(uriString); }

		public static Uri FromFile(Java.IO.File file) { return new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri); }

		public string Scheme { get { return _uri?.Scheme; } }

		public string Authority { get { return _uri?.Authority; } }

		public string Host { get { return _uri?.Host; } }

		public string Path { get { return _uri == null ? _text : System.Uri.UnescapeDataString(_uri.AbsolutePath); } }

		/// <summary>
		/// Left percent-encoded in this stub, whereas Android's Query is decoded.
		/// </summary>
		public string Query { get { return _uri?.Query.TrimStart('?'); } }

		public override string ToString() { return _text; }

		public override bool Equals(object obj) { return obj is Uri u && u._text == _text; }

		public override int GetHashCode() { return _text.GetHashCode(); }
	}
}

namespace Android.Net.Wifi
{
	public class WifiInfo : Java.Lang.Object
	{
		/// <summary>The first network interface's hardware address, as aa:bb:cc:dd:ee:ff.</summary>
		public string MacAddress
		{
			get
			{
				// The host's network interface address is given here. Android withholds the
				// hardware address from apps and returns 02:00:00:00:00:00 instead.
				var nic = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
					.FirstOrDefault(n => n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
				var bytes = nic?.GetPhysicalAddress().GetAddressBytes() ?? new byte[] { 2, 0, 0, 0, 0, 0 };
				return string.Join(":", bytes.Select(x => x.ToString("x2")));
			}
		}

		public string SSID { get { return "<unknown ssid>"; } }
	}

	public class WifiManager : Java.Lang.Object
	{
		public WifiInfo ConnectionInfo { get { return new WifiInfo(); } }
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		/// <summary>The setting ANDROID_DEVICE_ID, else none (a phone without a modem).</summary>
		public string DeviceId { get { return System.Environment.GetEnvironmentVariable("ANDROID_DEVICE_ID"); } }
	}
}

namespace Android.Accounts
{
	public class Account : Java.Lang.Object
	{
		public Account(string name, string type) { Name = name; Type = type; }
		public string Name { get; }
		public string Type { get; }
	}

	/// <summary>The phone's accounts: ANDROID_ACCOUNTS ("type:name;...").</summary>
	public class AccountManager : Java.Lang.Object
	{
		internal static readonly AccountManager Instance = new AccountManager();

		public static AccountManager Get(Context context) { return Instance; }

		public Account[] GetAccounts()
		{
			return (System.Environment.GetEnvironmentVariable("ANDROID_ACCOUNTS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(a => a.Split(new[] { ':' }, 2)).Where(p => p.Length == 2).Select(p => new Account(p[1], p[0])).ToArray();
		}

		public Account[] GetAccountsByType(string type) { return GetAccounts().Where(a => a.Type == type).ToArray(); }
	}
}

namespace Android.Database
{
	public interface ICursor : IDisposable
	{
		int Count { get; }
		bool MoveToFirst();
		bool MoveToNext();
		string GetString(int columnIndex);
		int GetColumnIndex(string columnName);
		void Close();
	}
}
