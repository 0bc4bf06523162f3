/*
 * Fixes the base adapter's IO type to input, so Init shows the object's first input address range;
 * for example, start 10 and length 4 read as "10...13".
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The input addresses of a lean object (see <see cref="LeanAddressPropertyAdapter"/>).</summary>
    public class LeanInputAddressPropertyAdapter : LeanAddressPropertyAdapter
    {
        public LeanInputAddressPropertyAdapter(object propertyOwner, ILeanConfigObject context, string propertyName)
            : base(propertyOwner, context, propertyName, IoType.Input)
        {
        }
    }
}
