/*
 * Turns dialog layout identifiers into inflated Android views and hands back the child widgets
 * each kind of element needs. Every public loader calls LoadLayout, which treats its int as an
 * ElementLayout value, resolves the matching layout name to a resource id in the running package
 * and inflates it. Ints that are not map keys are inflated as resource ids directly. Each loader
 * then finds its children by id names such as dialog_LabelField, also resolved at runtime with
 * GetIdentifier, so the package's layouts must define those names. On failure a loader logs, sets
 * every out parameter to null and returns null, so callers have to check the returned view.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public static class DroidResources
    {
        /// <summary>
        /// Members take the values 0 to 16 in declaration order, and LoadLayout casts its int
        /// argument to this enum. An int in that range selects a layout by name, and any other int
        /// is passed on as a resource id. A new member needs a matching _resourceMap entry, or its
        /// number is handed to the inflater as if it were a resource id.
        /// </summary>
        public enum ElementLayout
        {
            dialog_groupheader,
            dialog_boolfieldright,
            dialog_yesno,
            dialog_button_left,
            dialog_button_center,
            dialog_button_right,
            dialog_labelfieldbelow,
            dialog_labelfieldright,
            dialog_choicefieldbelow,
            dialog_textfieldbelow,
            dialog_textfieldbelowellipsis,
            dialog_multiline_labelfieldbelow,
            dialog_imagefieldbelow,
            dialog_multilinetextfieldbelow,
            dialog_position,
            dialog_signaturebelow,
            dialog_pagetabitem,

            // The names the elements give the same layouts.
            imagegridviewelement = dialog_imagefieldbelow,
            multilineentryelement = dialog_multilinetextfieldbelow,
            pageelement = dialog_pagetabitem,
            positionelement = dialog_position,
            signatureelement = dialog_signaturebelow,
            MultilineString = dialog_multiline_labelfieldbelow
        }

        /// <summary>
        /// Maps each of the 17 named layouts to the resource name passed to GetIdentifier. Keys
        /// compare by numeric value, which is why the aliases resolve here too. The strings equal
        /// the member names, so renaming a member or a layout file means updating both.
        /// </summary>
        private static Dictionary<ElementLayout, string> _resourceMap =
            new Dictionary<ElementLayout, string>
            {
                {ElementLayout.dialog_groupheader, "dialog_groupheader"},
                {ElementLayout.dialog_labelfieldbelow, "dialog_labelfieldbelow"},
                {ElementLayout.dialog_labelfieldright, "dialog_labelfieldright"},
                {ElementLayout.dialog_choicefieldbelow, "dialog_choicefieldbelow"},
                {ElementLayout.dialog_boolfieldright, "dialog_boolfieldright"},
                {ElementLayout.dialog_yesno, "dialog_yesno"},
                {ElementLayout.dialog_textfieldbelow, "dialog_textfieldbelow"},
                {ElementLayout.dialog_textfieldbelowellipsis, "dialog_textfieldbelowellipsis"},
                {ElementLayout.dialog_button_center, "dialog_button_center"},
                {ElementLayout.dialog_button_left, "dialog_button_left"},
                {ElementLayout.dialog_button_right, "dialog_button_right"},
                {ElementLayout.dialog_multiline_labelfieldbelow, "dialog_multiline_labelfieldbelow"},
                {ElementLayout.dialog_imagefieldbelow, "dialog_imagefieldbelow"},
                {ElementLayout.dialog_multilinetextfieldbelow, "dialog_multilinetextfieldbelow"},
                {ElementLayout.dialog_position, "dialog_position"},
                {ElementLayout.dialog_signaturebelow, "dialog_signaturebelow"},
                {ElementLayout.dialog_pagetabitem, "dialog_pagetabitem"}
            };
        
        /// <summary>
        /// Returns the inflated root view for layoutId, or null when anything fails. For example,
        /// layoutId 10 becomes the name dialog_textfieldbelowellipsis and then whatever id the
        /// package gives that name. GetIdentifier returns 0 for an unknown name. Any exception
        /// raised while inflating is caught below instead of reaching the caller.
        /// </summary>
        private static View LoadLayout(Context context, int layoutId)
        {
            try
            {
                // Use an inflater to be a good Android citizen and resolve
                LayoutInflater inflater = LayoutInflater.FromContext(context);

                // The cast itself never fails, because any int converts to an enum type; only the
                // 17 key values pass this check.
                if (_resourceMap.ContainsKey((ElementLayout)layoutId))
                {
                    var layoutName = _resourceMap[(ElementLayout)layoutId];
                    // Native layout is located in same namespace as MonoDialog controls
                    int mappedId = context.Resources.GetIdentifier(layoutName, "layout", context.PackageName);
                    //load the forms resource per hosting activity
                    return inflater.Inflate(mappedId, null);
                }

                // Reached for ints outside 0 to 16. They are logged at info level and inflated
                // unchanged, so a caller may pass a real layout resource id instead of an
                // ElementLayout value.
                Log.Info("Android.Dialog", "LoadLayout: Failed to map resource: " + layoutId);
                return inflater.Inflate(layoutId, null);
            }
            catch (InflateException e)
            {
                // The cause of an InflateException, when set, carries the specific error, so its
                // message is preferred. Both handlers log under the tag MDD, unlike the
                // Android.Dialog tag used elsewhere.
                Log.Error("MDD", "Inflate failed: " + (e.Cause != null ? e.Cause.Message : e.Message));
            }
            catch (Exception e)
            {
                // Any other exception is logged and swallowed, and control falls through to return
                // null.
                Log.Error("MDD", "LoadLayout failed: " + e.Message);
            }
            //there does not seem to be a graceful way to fail
            return null;
        }

        /// <summary>
        /// Resolves only the caption, dialog_LabelField. FindViewById returns null when the
        /// inflated tree has no view with that id, so label can be null even when the returned view
        /// is not.
        /// </summary>
        public static View LoadGroupLayout(Context context, int layoutId, out TextView label)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
            }
            else
            {
                // Out parameters must be assigned on every path, so the failure branch nulls them
                // explicitly. Every loader below repeats this pattern.
                Log.Error("Android.Dialog", "LoadGroupLayout: Failed to load resource: " + layoutId);
                label = null;
            }
            return view;
        }

        /// <summary>
        /// Returns the caption, the value text and a choice indicator image. The indicator lookup
        /// yields null for a layout without dialog_ChoiceIndicator, so such layouts can still be
        /// loaded with this method.
        /// </summary>
        public static View LoadStringElementLayout(Context context, int layoutId, out TextView label, out TextView value,
            out ImageView choiceIndicator)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                value = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_ValueField", "id", context.PackageName));
                choiceIndicator = view.FindViewById<ImageView>(context.Resources.GetIdentifier("dialog_ChoiceIndicator", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadStringElementLayout: Failed to load resource: " + layoutId);
                label = null;
                value = null;
                choiceIndicator = null;
            }
            return view;
        }

        /// <summary>
        /// Exposes a single dialog_Button. Whether the left, center or right layout is loaded
        /// depends only on layoutId.
        /// </summary>
        public static View LoadButtonLayout(Context context, int layoutId, out Button button)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                button = view.FindViewById<Button>(context.Resources.GetIdentifier("dialog_Button", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadButtonLayout: Failed to load resource: " + layoutId);
                button = null;
            }
            return view;
        }

        /// <summary>
        /// The value is typed as EditText here, while LoadMultilineStringElementLayout looks up the
        /// same dialog_ValueField as a TextView. FindViewById&lt;T&gt; casts the found view, so
        /// here that view must be an EditText or a subclass such as EntryEditText.
        /// </summary>
        public static View LoadMultilineEntryElementLayout(Context context, int layoutId, out TextView label, out EditText value)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                value = view.FindViewById<EditText>(context.Resources.GetIdentifier("dialog_ValueField", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "MultilineEntryLayout: Failed to load resource: " + layoutId);
                label = null;
                value = null;
            }
            return view;
        }

        /// <summary>
        /// Same two lookups as LoadMultilineEntryElementLayout, but both widgets come back as
        /// TextView, which an EditText also is.
        /// </summary>
        public static View LoadMultilineStringElementLayout(Context context, int layoutId, out TextView label,
            out TextView value)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                value = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_ValueField", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "MultilineEntryLayout: Failed to load resource: " + layoutId);
                label = null;
                value = null;
            }
            return view;
        }

        /// <summary>
        /// Returns only the CheckedTextView named dialog_CheckedTextView; no label is looked up for
        /// this layout.
        /// </summary>
        public static View LoadBooleanElementLayout(Context context, int layoutId, out CheckedTextView checkedTextView)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                checkedTextView = view.FindViewById<CheckedTextView>(context.Resources.GetIdentifier("dialog_CheckedTextView", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadBooleanElementLayout: Failed to load resource: " + layoutId);
                checkedTextView = null;
            }
            return view;
        }

        /// <summary>
        /// Resolves the caption, the RadioGroup and the two RadioButton views dialog_RadioButtonYes
        /// and dialog_RadioButtonNo.
        /// </summary>
        public static View LoadYesNoElementLayout(Context context, int layoutId, out TextView label, out RadioGroup radioGroup,
            out RadioButton yesButton, out RadioButton noButton)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                radioGroup = view.FindViewById<RadioGroup>(context.Resources.GetIdentifier("dialog_RadioGroup", "id", context.PackageName));
                yesButton = view.FindViewById<RadioButton>(context.Resources.GetIdentifier("dialog_RadioButtonYes", "id", context.PackageName));
                noButton = view.FindViewById<RadioButton>(context.Resources.GetIdentifier("dialog_RadioButtonNo", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadBooleanElementLayout: Failed to load resource: " + layoutId);
                label = null;
                radioGroup = null;
                yesButton = null;
                noButton = null;
            }
            return view;
        }

        /// <summary>
        /// EntryElement.CreateView calls this with its LayoutId, dialog_textfieldbelowellipsis or
        /// dialog_textfieldbelow by default. The returned EditText is the one that element
        /// configures and listens to.
        /// </summary>
        public static View LoadStringEntryLayout(Context context, int layoutId, out TextView label, out EditText value)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                value = view.FindViewById<EditText>(context.Resources.GetIdentifier("dialog_ValueField", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadStringEntryLayout: Failed to load resource: " + layoutId);
                label = null;
                value = null;
            }
            return view;
        }

        /// <summary>
        /// Pairs the caption with the ImageView named dialog_ImageField.
        /// </summary>
        public static View LoadImageLayout(Context context, int layoutId, out TextView label, out ImageView value)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                value = view.FindViewById<ImageView>(context.Resources.GetIdentifier("dialog_ImageField", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadStringEntryLayout: Failed to load resource: " + layoutId);
                label = null;
                value = null;
            }
            return view;
        }

        /// <summary>
        /// dialog_Underline and dialog_BottomSpacing are the same id names the signature loader
        /// uses, so both layouts must define them. The grid is the GridView
        /// dialog_ImageGridViewField.
        /// </summary>
        public static View LoadImageGridViewLayout(Context context, int layoutId, out TextView label, out View underlineView, out GridView value, out View spacingView)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                underlineView = view.FindViewById<View>(context.Resources.GetIdentifier("dialog_Underline", "id", context.PackageName));
                value = view.FindViewById<GridView>(context.Resources.GetIdentifier("dialog_ImageGridViewField", "id", context.PackageName));
                spacingView = view.FindViewById<View>(context.Resources.GetIdentifier("dialog_BottomSpacing", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadImageGridViewLayout: Failed to load resource: " + layoutId);
                label = null;
                underlineView = null;
                value = null;
                spacingView = null;
            }
            return view;
        }

        /// <summary>
        /// Resolves eight children of the position layout. Several ids lack the dialog_ prefix used
        /// elsewhere, and collectedAccuracyTextView is bound to the id accuracyTextView. The
        /// strings here, not the parameter names, must match the layout file.
        /// </summary>
        public static View LoadPositionElementLayout(Context context, int layoutId, out TextView geometryType, out TextView statusTextView,
            out ImageView imageView, out ImageButton gnssStateButton, out TextView gnssAccuracyLabel,
            out TextView collectedAccuracyTextView, out LinearLayout gnssItem, out LinearLayout statusLayout)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                geometryType = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_GeometryType", "id", context.PackageName));
                statusTextView = view.FindViewById<TextView>(context.Resources.GetIdentifier("statusTextView", "id", context.PackageName));
                imageView = view.FindViewById<ImageView>(context.Resources.GetIdentifier("dialog_ImageDisclosure", "id", context.PackageName));
                gnssStateButton = view.FindViewById<ImageButton>(context.Resources.GetIdentifier("gnssStateButton", "id", context.PackageName));
                gnssAccuracyLabel = view.FindViewById<TextView>(context.Resources.GetIdentifier("gnssAccuracyLabel", "id", context.PackageName));
                collectedAccuracyTextView = view.FindViewById<TextView>(context.Resources.GetIdentifier("accuracyTextView", "id", context.PackageName));
                gnssItem = view.FindViewById<LinearLayout>(context.Resources.GetIdentifier("gnss_item", "id", context.PackageName));
                statusLayout = view.FindViewById<LinearLayout>(context.Resources.GetIdentifier("status_layout", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadPositionElementLayout: Failed to load resource: " + layoutId);
                // The nulls are assigned in a different order from the parameter list, which is
                // fine because only assignment before return matters. A new out parameter must be
                // nulled here too, or the method won't compile.
                geometryType = null;
                imageView = null;
                gnssStateButton = null;
                gnssAccuracyLabel = null;
                gnssItem = null;
                statusLayout = null;
                collectedAccuracyTextView = null;
                statusTextView = null;
            }
            return view;
        }

        /// <summary>
        /// The signature image uses the id dialog_ImageView, not the dialog_ImageField used by
        /// LoadImageLayout.
        /// </summary>
        public static View LoadSignatureElementLayout(Context context, int layoutId, out TextView label, out View underlineView, out ImageView imageView, out View spacingView)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                underlineView = view.FindViewById<View>(context.Resources.GetIdentifier("dialog_Underline", "id", context.PackageName));
                imageView = view.FindViewById<ImageView>(context.Resources.GetIdentifier("dialog_ImageView", "id", context.PackageName));
                spacingView = view.FindViewById<View>(context.Resources.GetIdentifier("dialog_BottomSpacing", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadSignatureElementLayout: Failed to load resource: " + layoutId);
                label = null;
                underlineView = null;
                imageView = null;
                spacingView = null;
            }
            return view;
        }

        /// <summary>
        /// Returns the tab caption and the divider view dialog_Divider. As with every loader, the
        /// view is inflated without a parent, so the caller attaches it.
        /// </summary>
        public static View LoadPageTabItem(Context context, int layoutId, out TextView label, out View divider)
        {
            var view = LoadLayout(context, layoutId);
            if (view != null)
            {
                label = view.FindViewById<TextView>(context.Resources.GetIdentifier("dialog_LabelField", "id", context.PackageName));
                divider = view.FindViewById<View>(context.Resources.GetIdentifier("dialog_Divider", "id", context.PackageName));
            }
            else
            {
                Log.Error("Android.Dialog", "LoadPageElementLayout: Failed to load resource: " + layoutId);
                label = null;
                divider = null;
            }
            return view;
        }
    }
}
