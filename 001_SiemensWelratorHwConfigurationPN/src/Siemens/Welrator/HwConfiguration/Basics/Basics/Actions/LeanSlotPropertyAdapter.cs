/*
 * Formats the "PositionNumber" attribute with invariant culture, reading the rack through
 * NavigationUtilities only for the "Rack.Slot" property; with no context the text is empty.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The slot of a lean object, read-only: its position number ("Slot"), or the position numbers of its rack and of
    /// itself ("Rack.Slot", e.g. "0.3").
    /// </summary>
    public class LeanSlotPropertyAdapter : LeanAttributePropertyAdapter
    {
        private const string s_RackSlot = "Rack.Slot";

        public LeanSlotPropertyAdapter(object propertyOwner, ILeanConfigObject context, string propertyName)
            : base(propertyOwner, context, typeof(string), propertyName, "PositionNumber")
        {
            ReadOnly = true;
        }

        public override object PropertyValue
        {
            get
            {
                if (Context == null)
                {
                    return string.Empty;
                }
                // The default of -1 makes a missing number read as "-1", or as "0.-1" in the rack
                // form.
                int slot = Context.GetAttributeLean(AttributeName, new AttributeAccessCode(), -1);
                if (PropertyName != s_RackSlot)
                {
                    return slot.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                IConfigObject rack = NavigationUtilities.GetRack(Context);
                // Without a rack the rack part is 0, so slot 3 gives "0.3".
                int rackNumber = rack == null ? 0 : AttributeUtilities.GetPositionNumber(rack);
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", rackNumber, slot);
            }
            // Values set are ignored, so the slot never changes through this adapter.
            set { }
        }
    }
}
