/*
 * Fixes the base adapter's IO type to output, so Init reads the first output address; start 0 and
 * length 2 read as "0...1", and no address reads as empty.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The output addresses of a lean object (see <see cref="LeanAddressPropertyAdapter"/>).</summary>
    public class LeanOutputAddressPropertyAdapter : LeanAddressPropertyAdapter
    {
        public LeanOutputAddressPropertyAdapter(object propertyOwner, ILeanConfigObject context, string propertyName)
            : base(propertyOwner, context, propertyName, IoType.Output)
        {
        }
    }
}
