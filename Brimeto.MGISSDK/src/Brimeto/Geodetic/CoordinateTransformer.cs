/*
 * Wraps a native library that converts geographic coordinates between WGS84 and a local system
 * described by a CSIB byte block. LoadCSIB hands the bytes to native code, which writes back a
 * handle. Both transform methods pass that handle along, so LoadCSIB must run first, and Dispose
 * releases it. Each native call returns a short error code where 0 means success and any other
 * value becomes an exception carrying that code.
 */
using System;
using System.Runtime.InteropServices;

namespace Brimeto.Geodetic
{
	/// <summary>
	/// Transforms coordinates between WGS84 and a local system defined by a CSIB.
	/// </summary>
	public class CoordinateTransformer : IDisposable
	{
		/// <summary>
		/// Native handle owned by this instance; IntPtr.Zero means no CSIB is loaded.
		/// </summary>
		private IntPtr _csibData = IntPtr.Zero;

		public CoordinateTransformer()
		{
		}

		/// <summary>
		/// Load CSIB
		/// </summary>
		public void LoadCSIB(byte[] csib)
		{
			short iErr = CSIBLIB.LoadCSIB(ref _csibData, csib);
			if (iErr != 0)
			{
				throw new Exception("LoadCSIB failed with error: "+iErr);
			}
		}

		public void Dispose()
		{
			// Unloading is skipped when no CSIB was ever loaded.
			if (_csibData != IntPtr.Zero) {
				CSIBLIB.UnloadCSIB(ref _csibData);
			}
		}

		public void TransformFromWgs84(double fromLatitude, double fromLongitude, double fromHeight, out double toLatitude, out double toLongitude, out double toHeight)
		{
			Geog wgs84 = new Geog();
			wgs84.latitude = fromLatitude; 
			wgs84.longitude = fromLongitude; 
			wgs84.height = fromHeight; 
			wgs84.height_is_valid = true; 

			Geog local = new Geog();
			
			// Both Geog values are passed by ref, so the native side reads wgs84 and fills local
			// in place.
			short iErr = CSIBLIB.WGS84ToLocal(_csibData, ref wgs84, ref local); 
			if (iErr == 0)
			{
				toLatitude = local.latitude;
				toLongitude = local.longitude;
				toHeight = local.height;
			}	
			else
			{
				throw new Exception("WGS84ToLocal failed with error: "+iErr);
			}
		}

		public void TransformToWgs84(double fromLatitude, double fromLongitude, double fromHeight, out double toLatitude, out double toLongitude, out double toHeight)
		{
			Geog local = new Geog();
			local.latitude = fromLatitude; 
			local.longitude = fromLongitude; 
			local.height = fromHeight; 
			local.height_is_valid = true; 

			Geog wgs84 = new Geog();
			
			short iErr = CSIBLIB.LocalToWGS84(_csibData, ref local, ref wgs84); 
			if (iErr == 0)
			{
				toLatitude = wgs84.latitude;
				toLongitude = wgs84.longitude;
				toHeight = wgs84.height;
			}	
			else
			{
				throw new Exception("LocalToWGS84 failed with error: "+iErr);
			}
		}
	}

	/// <summary>
	/// P/Invoke entry points into csiblib.so; ref parameters let native code write the handle and
	/// the Geog results.
	/// </summary>
	internal class CSIBLIB
	{
		[DllImport ("csiblib.so")]
		public static extern short LoadCSIB(ref IntPtr csib_data, byte[] csib);
		[DllImport ("csiblib.so")]
		public static extern void UnloadCSIB(ref IntPtr csib_data);
		[DllImport ("csiblib.so")]
		public static extern short WGS84ToLocal(IntPtr csib_data, ref Geog wgs84, ref Geog local);
		[DllImport ("csiblib.so")]
		public static extern short LocalToWGS84(IntPtr csib_data, ref Geog local, ref Geog wgs84);
	}
}
