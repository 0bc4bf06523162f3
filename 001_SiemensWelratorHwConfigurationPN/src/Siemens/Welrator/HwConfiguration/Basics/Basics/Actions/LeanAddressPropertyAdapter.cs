using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The addresses of one IO type of a lean object, read-only: the range of its first address of the type as
    /// "start...end" (empty without one), read once by <see cref="Init"/>.
    /// </summary>
    public abstract class LeanAddressPropertyAdapter : LeanAttributePropertyAdapter
    {
        private readonly IoType m_IoType;
        private string m_Text = string.Empty;

        protected LeanAddressPropertyAdapter(object propertyOwner, ILeanConfigObject context, string propertyName, IoType ioType)
            : base(propertyOwner, context, typeof(string), propertyName, propertyName)
        {
            m_IoType = ioType;
            ReadOnly = true;
        }

        /// <summary>Reads the address range the adapter shows.</summary>
        public void Init()
        {
            var address = Context?.CoreObject == null ? null
                : AddressUtility.GetAllAddressesChecked(Context.CoreObject).FirstOrDefault(a => a.GetIoType() == m_IoType);
            int start = address?.GetStartAddress(-1) ?? -1;
            int length = address?.GetLengthInByte(0) ?? 0;
            m_Text = start < 0 || length <= 0 ? string.Empty
                : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}...{1}", start, start + length - 1);
        }

        public override object PropertyValue
        {
            get => m_Text;
            set { }
        }
    }
}
