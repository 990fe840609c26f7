// Stand-in for the receiver driver SDK's driver management (Brimeto.Ssi.DriverManagement): the vendor SDK can't be
// had. It keeps what the app hands it; registering a driver assembly is a licensed step and this stand-in always
// refuses it, so the app records its licence error as it does when the SDK rejects its ISV details.
using System;
using System.Reflection;

namespace Brimeto.Ssi.DriverManagement
{
    /// <summary>
    /// The identity an application gives the driver SDK.
    /// </summary>
    public class IsvDetails
    {
        public IsvDetails(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public interface IDriverManager
    {
        void RegisterDriverAssembly(Assembly assembly);
    }

    /// <summary>
    /// Where the drivers' native libraries are loaded from.
    /// </summary>
    public class NativeDependencyLoader
    {
        private static readonly NativeDependencyLoader _instance = new NativeDependencyLoader();

        public static NativeDependencyLoader Instance
        {
            get { return _instance; }
        }

        public string LibDir { get; set; }
    }
}

namespace Brimeto.Ssi.DriverManagement.Android
{
    public class DriverManager : IDriverManager
    {
        private readonly IsvDetails _isvDetails;
        private readonly global::Android.Content.Context _context;

        public DriverManager(IsvDetails isvDetails, global::Android.Content.Context context)
        {
            _isvDetails = isvDetails;
            _context = context;
        }

        /// <summary>
        /// No licence for the ISV can be checked here, so every driver assembly is refused.
        /// </summary>
        public void RegisterDriverAssembly(Assembly assembly)
        {
            throw new UnauthorizedAccessException(string.Format("No driver licence for '{0}': {1} not registered",
                _isvDetails == null ? "(none)" : _isvDetails.Name, assembly.GetName().Name));
        }
    }
}

// Namespaces the app imports without using a type from them.
namespace Brimeto.Ssi.Core.Portable
{
    /// <summary>Placeholder: the app imports this namespace but uses none of its types.</summary>
    public static class CorePortable { }
}

namespace Brimeto.SsiEngine
{
    /// <summary>Placeholder: the app imports this namespace but uses none of its types.</summary>
    public static class SsiEngine { }
}
