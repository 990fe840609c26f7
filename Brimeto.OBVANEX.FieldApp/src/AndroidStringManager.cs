/*
 * Resolves Android string resources by name within the application's own package.
 */
#region Using Directives

using Android.Content.Res;
using Brimeto.OBVANEX.FieldApp.Common;

#endregion

namespace Brimeto.OBVANEX.FieldApp
{
    class AndroidStringManager : IStringManager
    {
        private Android.Content.Context _context;

        public AndroidStringManager(Android.Content.Context context)
        {
            _context = context;
        }

        public string GetString(string name)
        {
            int resourceId = _context.Resources.GetIdentifier(name, "string", _context.PackageName);
            // GetIdentifier returns 0 for an unknown name. The name itself is then returned, so
            // missing resources still show up as text.
            if (resourceId == 0)
            {
                return name;
            }
            else
            {
                string ret = _context.Resources.GetString(resourceId);
                return ret;
            }
        }

        public string GetString(string name, params object[] list)
        {
            string str = GetString(name);
            // When the resource is missing, the name itself becomes the format string, so any
            // placeholders in it are still filled.
            return string.Format(str, list);
        }
    }
}
