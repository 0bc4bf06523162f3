/*
 * Exposes a UDA's type as a read-only bound property, which the UI context looks up from the UDA's
 * name.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding.PropertyAdapters
{
    internal class UdaTypePropertyAdapter : PropertyAdapterBase
    {
        internal UdaTypePropertyAdapter(IUdaUiContext uiContext, UDA uda) : base(uiContext, uda)
        {
        }

        public override object PropertyValue
        {
            // Looked up again on every read, never cached.
            get => UiContext.GetUdaType(UdaName);
            set { }
        }

        public override bool ReadOnly => true;
    }
}
