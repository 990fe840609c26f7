/*
 * Looks up Android resources by name at run time. Each getter first resolves the name to an id of
 * one resource type (layout, id, drawable or color) in the context's own package, then loads the
 * resource from that id. The layout inflater is created once from the same context.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class ResourceHelper
    {
        private Context _context;
        private LayoutInflater _inflater;

        public ResourceHelper(Context context)
        {
            _context = context;
            _inflater = LayoutInflater.FromContext(_context);
        }

        public View LoadLayout(string resourceName)
        {
            // Inflating with a null root attaches the view to no parent, so it gets no parent
            // layout parameters.
            return _inflater.Inflate(GetLayoutId(resourceName), null);
        }

        public int GetLayoutId(string resourceName)
        {
            return GetIdentifier(resourceName, "layout");
        }

        public int GetViewId(string resourceName)
        {
            return GetIdentifier(resourceName, "id");
        }

        public int GetDrawableId(string resourceName)
        {
            return GetIdentifier(resourceName, "drawable");
        }

        public Drawable GetDrawable(string resourceName)
        {
            return _context.Resources.GetDrawable(GetDrawableId(resourceName));
        }

        public int GetColorId(string resourceName)
        {
            return GetIdentifier(resourceName, "color");
        }

        public Color GetColor(string resourceName)
        {
            return _context.Resources.GetColor(GetColorId(resourceName));
        }

        private int GetIdentifier(string resourceName, string resourceType)
        {
            // Resources.GetIdentifier returns 0 when no resource of that type and name exists, and
            // loading id 0 then throws Resources.NotFoundException.
            return _context.Resources.GetIdentifier(resourceName, resourceType, _context.PackageName);
        }
    }
}
