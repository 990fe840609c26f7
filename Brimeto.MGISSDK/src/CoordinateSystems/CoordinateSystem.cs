using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Properties;
using Brimeto.MGISSDK.Utilities;
using Brimeto.Geodetic;
namespace Brimeto.MGISSDK.CoordinateSystems
{
    /// <summary>
    /// A class used to get Coordinate Systems services 
    /// </summary>
    public class CoordinateSystem : IDisposable
    {
        /// <summary>
        /// The ID of a CoordinateSystem
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// Whether the CoordinateSystem is a system (rather than a user) one
        /// </summary>
        public bool IsSystem { get; private set; }

        /// <summary>
        /// The name of a CoordinateSystem
        /// </summary>
        public string Name { get; private set; }

        private const string _systemPrefix = "S:";
        private const string _userPrefix = "U:";

        /// <summary>
        /// A description of the CoordinateSystem
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Gets the name of the Site (can be an empty string, if the coordinate system is not a Site)
        /// </summary>
        public string SiteName { get; private set; }
        /// <summary>
        /// Gets the name of the coordinate System (can be an empty string, if the coordinate system is not a Site)
        /// e.g. "UTM", "State Plane", etc.
        /// </summary>
        public string SystemName { get; private set; }
        /// <summary>
        /// Gets the name of the coordinate zone (can be an empty string, if the coordinate system is not a Site)
        /// </summary>
        public string ZoneName { get; private set; }

        /// <summary>
        /// Gets the name of the Datum (can be an empty string, if the coordinate system is not a Site)
        /// </summary>
        public string DatumName { get; private set; }

        /// <summary>
        /// Gets the name of the Geoid Model, if one exists (an empty string otherwise)
        /// </summary>
        public string GeoidName { get; private set; }

        /// <summary>
        /// The angular units used by the Coordinate System
        /// </summary>
        public AngleUnits AngularCoordinateUnits { get; private set; }
        /// <summary>
        /// The distance units used by the Coordinate System
        /// </summary>
        public DistanceUnits CoordinateUnits { get; private set; }
        /// <summary>
        /// The distance units used for altitude (i.e. height above or below a Geoid) by the Coordinate System
        /// </summary>
        public DistanceUnits AltitudeUnits { get; private set; }

        /// <summary>
        /// Identifies whether the CoordinateSystem includes a GeoidModel
        /// </summary>
        public bool UsesGeoid { get; private set; }

        /// <summary>
        /// The list of support files required for this CoordinateSystem
        /// </summary>
        public List<string> RequiredSupportFiles { get; private set; }

        /// <summary>
        /// Gets whether this CoordinateSystem is the Lat-Long coordinate system
        /// </summary>
        public bool IsLatitudeLongitudeSystem { get; private set; }

        /// <summary>
        /// Gets whether this CoordinateSystem is a Site
        /// </summary>
        public bool IsASite { get; private set; }

        /// <summary>
        /// Gets whether this CoordinateSystem is valid (i.e. it has all its support files, etc.)
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Gets the name for the System coordinate System
        /// </summary>
        public static string LatitudeLongitudeSystemName { get { return Resources.LatitudeLongitude; } }

        /// <summary>
        /// Gets the ID for the System coordinate System
        /// </summary>
        public static Guid LatitudeLongitudeSystemID { get { return new Guid("{9A71E290-18FB-431f-956E-34F94B62D062}"); } }

        /// <summary>
        /// Gets the name of the WGS84 Earth Model
        /// </summary>
        public static string WGS1984DatumName { get { return Resources.WGS1984; } }
        /// <summary>
        /// Gets the name of the EGM96 Geoid Model
        /// </summary>
        public static string EGM96GeoidName { get { return Resources.EGM96Global; } }
        /// <summary>
        /// Constructs a CoordinateSystem object
        /// </summary>
        public CoordinateSystem()
            : this(CreateID(true, LatitudeLongitudeSystemName), new Byte[0])
        {
        }
        Brimeto.Geodetic.CoordinateTransformer _transformer = null;

        /// <summary>
        /// Builds the object from an ID (prefixed with "S:" or "U:") and the raw CSIB bytes. The
        /// name and system flag come from the ID alone. All descriptive properties are reset to
        /// empty strings or default units before SetProperties derives Description and IsValid from
        /// them.
        /// </summary>
        public CoordinateSystem(string id, byte[] csibData)
        {
            this.ID = id;
            this.IsSystem = IsSystemFromID(id);
            this.Name = NameFromID(id);
            _transformer = new CoordinateTransformer();
            try
            {
                // If loading throws, the exception is caught, the transformer is released and the
                // object is marked invalid below.
                _transformer.LoadCSIB(csibData);
            }
            catch (Exception)
            {
                _transformer.Dispose();
                _transformer = null;
            }

            if (_transformer == null)
            {
                IsValid = false;
            }
            else
            {
                this.SiteName = string.Empty;
                this.SystemName = string.Empty;
                this.ZoneName = string.Empty;
                this.DatumName = string.Empty;
                this.GeoidName = string.Empty;
                this.UsesGeoid = false;
                this.AngularCoordinateUnits = AngleUnits.Degrees;
                this.CoordinateUnits = DistanceUnits.Meters;
                this.AltitudeUnits = DistanceUnits.Meters;
                this.RequiredSupportFiles = new List<string>();
                SetProperties();
            }
        }

        /// <summary>
        /// Set the custom properties for this object, after its parameters file has been read.
        /// </summary>
        private void SetProperties()
        {
            Description = string.Empty;

            // A non-empty SiteName takes precedence over everything else. For example, site "A",
            // system "UTM", zone "10N" and datum "D" give "A, UTM, 10N, D". Datum and geoid are
            // appended only when non-empty, always datum first.
            if (!string.IsNullOrEmpty(SiteName))
            {
                IsASite = true;
                IsLatitudeLongitudeSystem = false;
                Description = string.Format("{0}, {1}, {2}", SiteName, this.SystemName, this.ZoneName);
                if (!string.IsNullOrEmpty(DatumName)) Description += string.Format(", {0}", DatumName);
                if (!string.IsNullOrEmpty(GeoidName)) Description += string.Format(", {0}", GeoidName);
            }
            else if (string.IsNullOrEmpty(SystemName))
            {
                IsASite = false;
                IsLatitudeLongitudeSystem = true;
                Description = LatitudeLongitudeSystemName;
                if (!string.IsNullOrEmpty(DatumName)) Description += string.Format(", {0}", DatumName);
                if (!string.IsNullOrEmpty(GeoidName)) Description += string.Format(", {0}", GeoidName);
            }
            else
            {
                IsASite = false;
                IsLatitudeLongitudeSystem = false;
                Description = string.Format("{0}, {1}", this.SystemName, this.ZoneName);
                if (!string.IsNullOrEmpty(DatumName)) Description += string.Format(", {0}", DatumName);
                if (!string.IsNullOrEmpty(GeoidName)) Description += string.Format(", {0}", GeoidName);
            }

            // This must run after RequiredSupportFiles is set. With an empty list, IsValid is
            // true.
            IsValid = HasRequiredSupportFiles();
        }

        /// <summary>
        /// Deconstructor for CoordinateSystem
        /// </summary>
        ~CoordinateSystem()
        {
            Dispose();
        }
        /// <summary>
        /// Clean up memory used by CoordinateSystem
        /// </summary>
        public void Dispose()
        {
            // Clearing the field makes a second call a no-op. That happens when Dispose was called
            // explicitly and the finalizer later calls it again.
            if (_transformer != null)
            {
                _transformer.Dispose();
                _transformer = null;
            }
        }

        /// <summary>
        /// Strips one leading "S:" or "U:". An ID with neither prefix is returned unchanged. A null
        /// ID throws. For example, "S:Foo" gives "Foo", and "U:S:x" gives "S:x".
        /// </summary>
        public static string NameFromID(string ID)
        {
            if (ID.StartsWith(_systemPrefix))
                return ID.Substring(_systemPrefix.Length);
            else if (ID.StartsWith(_userPrefix))
                return ID.Substring(_userPrefix.Length);
            else
                return ID;
        }

        /// <summary>
        /// Only the "S:" prefix counts. IDs starting with "U:" and unprefixed IDs are both treated
        /// as user systems.
        /// </summary>
        public static bool IsSystemFromID(string ID)
        {
            if (ID.StartsWith(_systemPrefix))
                return true;

            return false;
        }

        /// <summary>
        /// This is the inverse of NameFromID and IsSystemFromID. For example, CreateID(false,
        /// "S:x") gives "U:S:x", which round-trips to name "S:x" and not a system.
        /// </summary>
        public static string CreateID(bool isSystem, string name)
        {
            return (isSystem ? _systemPrefix : _userPrefix) + name;
        }

        /// <summary>
        /// Coordinate keeps longitude in X and latitude in Y, but the transformer takes latitude
        /// first. The values are reordered on the way in and repacked as (X, Y, Z) on the way out.
        /// The input must carry a Z value, because reading Z of a 2D coordinate throws.
        /// </summary>
        public Coordinate TransformFromWgs84(Coordinate coordToTransform)
        {
            double lat = coordToTransform.Y;
            double lon = coordToTransform.X;
            double alt = coordToTransform.Z;

            double outY;
            double outX;
            double outZ;
            _transformer.TransformFromWgs84(lat, lon, alt, out outY, out outX, out outZ);

            return new Coordinate(outX, outY, outZ);
        }

        /// <summary>
        /// The projected Y, X, Z go to the transformer in that order. The WGS84 result is returned
        /// with longitude as X and latitude as Y. A 2D input throws when its Z is read.
        /// </summary>
        public Coordinate TransformToWgs84(Coordinate coordToTransform)
        {
            double y = coordToTransform.Y;
            double x = coordToTransform.X;
            double z = coordToTransform.Z;

            double outLat;
            double outLon;
            double outAlt;
            _transformer.TransformToWgs84(y, x, z, out outLat, out outLon, out outAlt);

            return new Coordinate(outLon, outLat, outAlt);
        }

        public bool HasRequiredSupportFiles()
        {
            // Returns false at the first path that is not found on disk. An empty list returns
            // true.
            foreach (string file in RequiredSupportFiles)
            {
                if (!File.Exists(file))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a representation of this object as a string (its ID)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ID;
        }
    }
}
