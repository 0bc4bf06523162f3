using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding.PropertyAdapters
{
    /// <summary>
    /// The base of the property adapters of one user-defined attribute (UDA) in the UDA editor: the
    /// attribute, and the UI context its values are read and written through.
    /// </summary>
    internal abstract class PropertyAdapterBase
    {
        protected PropertyAdapterBase(IUdaUiContext uiContext, UDA uda)
        {
            UiContext = uiContext;
            Uda = uda;
        }

        protected IUdaUiContext UiContext { get; }

        protected UDA Uda { get; }

        /// <summary>The attribute's name, its id in the UI context.</summary>
        protected string UdaName => Uda.Name;

        /// <summary>The attribute's name as shown to the user.</summary>
        protected string UdaDisplayName => Uda.DisplayName?.ToString() ?? Uda.Name;

        public abstract object PropertyValue { get; set; }

        public virtual bool ReadOnly => UiContext.IsReadOnly;
    }
}
