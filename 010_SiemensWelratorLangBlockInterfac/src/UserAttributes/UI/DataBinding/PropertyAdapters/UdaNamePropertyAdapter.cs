/*
 * Exposes a UDA's display name as a bound property that editors cannot change.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding.PropertyAdapters
{
    internal class UdaNamePropertyAdapter : PropertyAdapterBase
    {
        internal UdaNamePropertyAdapter(IUdaUiContext uiContext, UDA uda) : base(uiContext, uda)
        {
        }

        public override object PropertyValue
        {
            get => UdaDisplayName;
            // Assignments are discarded, so reads keep returning UdaDisplayName.
            set { }
        }

        public override bool ReadOnly => true;
    }
}
