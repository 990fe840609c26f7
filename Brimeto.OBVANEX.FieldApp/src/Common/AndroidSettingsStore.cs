using System.IO;
using Android.Content;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Keeps the settings in an XML file in the application's data folder.
    /// </summary>
    public class AndroidSettingsStore : XmlSettingsStore
    {
        public const string FileName = "Settings.xml";

        public AndroidSettingsStore(Context context)
            : base(Path.Combine(context.FilesDir.AbsolutePath, FileName))
        {
        }
    }
}
