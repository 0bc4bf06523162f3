using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Combo editor for display types of formatted tags. It narrows the base list to the values the
    /// edited tag's data type accepts.
    /// </summary>
    public class UIEnumComboEditorFormattedText : UIEnumComboEditor
    {
    #region IMPLEMENTATION OF UIEnumComboEditor
        protected internal override bool IsEnumValueAllowed(object val)
        {
            bool result = base.IsEnumValueAllowed(val);

            // FUUI-3947: Don't show all enum values but just the ones which are allowed for the data type
            if (result)
            {
                // Runs only for values the base class already accepts. The instance must be a
                // TagEditDataFormatted, or the cast yields null and this call throws.
                result = (typeContext.Instance as TagEditDataFormatted).IsDisplayTypeAllowed((DisplayTypes)val);
            }

            return result;
        } 
    #endregion        
    }
}
