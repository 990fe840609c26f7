using Brimeto.OBVANEX.Dialog.Droid;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Makes the platform's form elements.
    /// </summary>
    public interface IElementFactory
    {
        /// <summary>
        /// The element that shows and edits a form field, holding the field's value as the form
        /// keeps it (photos and signatures as file paths).
        /// </summary>
        Element CreateElement(FieldDefinition field, string value);

        /// <summary>
        /// The value the element holds, as the form keeps it; null when empty.
        /// </summary>
        string GetValue(FieldDefinition field, Element element);
    }
}
