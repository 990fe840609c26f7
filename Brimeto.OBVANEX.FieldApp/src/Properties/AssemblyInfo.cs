using System.Reflection;

// The app's version, as the manifest's versionName.
[assembly: AssemblyTitle("Brimeto.OBVANEX.FieldApp")]
[assembly: AssemblyVersion("1.0.0.0")]
