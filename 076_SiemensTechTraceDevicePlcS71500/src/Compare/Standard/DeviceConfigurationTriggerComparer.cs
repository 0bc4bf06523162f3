/*
 * Compares trigger settings, checking only the fields that the trigger mode makes relevant. The
 * mode and the trigger tag are compared in every mode. A tag trigger adds the tag address,
 * pre-trigger, its unit, type length and event type, then the match values that the event type's
 * parameter kind calls for. The no-trigger mode adds only the pre-trigger and its unit, and
 * GetHashCode picks fields by mode the same way.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard
{
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Editor.Common;
    using System.Collections.Generic;

    /// <summary>
    /// Comparer for <see cref="DeviceConfigurationTrigger" />.
    /// </summary>
    internal sealed class DeviceConfigurationTriggerComparer : IEqualityComparer<DeviceConfigurationTrigger>
    {
        public bool Equals(DeviceConfigurationTrigger? trigger1, DeviceConfigurationTrigger? trigger2)
        {
            if (ReferenceEquals(trigger1, trigger2))
            {
                return true;
            }

            if (trigger1 is null || trigger2 is null)
            {
                return false;
            }

            // The modes must match first, because the later branches read only trigger1's mode to
            // choose which fields to check for both triggers.
            if (trigger1.TriggerMode != trigger2.TriggerMode)
            {
                return false;
            }

            // The tag is compared in every mode, including modes that use no further fields.
            if (!Equals(trigger1.TriggerTag, trigger2.TriggerTag))
            {
                return false;
            }

            if (trigger1.TriggerMode == TriggerMode.OnTag)
            {
                if (!Equals(trigger1.TriggerTagAddress, trigger2.TriggerTagAddress) || trigger1.PreTrigger != trigger2.PreTrigger || trigger1.PreTriggerUnit != trigger2.PreTriggerUnit || trigger1.TriggerTagTypeLength != trigger2.TriggerTagTypeLength || trigger1.EventType != trigger2.EventType)
                {
                    return false;
                }

                // The event types are known to be equal at this point, so trigger1's parameter
                // kind decides for both. Example: a range parameter compares both bounds and
                // ignores the single match value and the pattern.
                switch (trigger1.EventType.GetEventTypeParameter())
                {
                    // No match value is compared for these kinds.
                    case EventTypeParameter.None:
                    case EventTypeParameter.ValueReadOnly:
                        break;
                    case EventTypeParameter.Value:
                        if (!Equals(trigger1.EventMatchValue, trigger2.EventMatchValue))
                        {
                            return false;
                        }

                        break;
                    case EventTypeParameter.Range:
                        if (!Equals(trigger1.EventMatchValue1, trigger2.EventMatchValue1) || !Equals(trigger1.EventMatchValue2, trigger2.EventMatchValue2))
                        {
                            return false;
                        }

                        break;
                    case EventTypeParameter.Pattern:
                        if (!Equals(trigger1.EventMatchPattern, trigger2.EventMatchPattern))
                        {
                            return false;
                        }

                        break;
                }
            }
            else if (trigger1.TriggerMode == TriggerMode.NoTrigger)
            {
                // Without a trigger only the pre-trigger amount and unit are compared; the tag
                // address, event type and match values are ignored.
                if (trigger1.PreTrigger != trigger2.PreTrigger || trigger1.PreTriggerUnit != trigger2.PreTriggerUnit)
                {
                    return false;
                }
            }

            // Any other mode passes once the mode and the tag agree.
            return true;
        }

        public int GetHashCode(DeviceConfigurationTrigger trigger)
        {
            ExceptionHelper.ThrowIfNull(trigger, nameof(trigger));

            // A null tag hashes as zero, which matches Equals, where two null tags are equal.
            int hashCode = trigger.TriggerMode.GetHashCode() ^ (trigger.TriggerTag?.GetHashCode() ?? 0);
            // The remaining tag fields are hashed only in the tag-triggered mode, where Equals
            // compares them. The pre-trigger unit is compared in Equals but not hashed here.
            if (trigger.TriggerMode == TriggerMode.OnTag)
            {
                hashCode ^= trigger.TriggerTagAddress.GetHashCode() ^ trigger.PreTrigger.GetHashCode() ^ trigger.TriggerTagTypeLength.GetHashCode() ^ trigger.EventType.GetHashCode();
                // Hashes the same match values that Equals selects for each parameter kind, so
                // values that Equals ignores cannot split equal triggers.
                switch (trigger.EventType.GetEventTypeParameter())
                {
                    case EventTypeParameter.None:
                    case EventTypeParameter.ValueReadOnly:
                        break;
                    case EventTypeParameter.Value:
                        hashCode ^= trigger.EventMatchValue.GetHashCode();
                        break;
                    case EventTypeParameter.Range:
                        hashCode ^= trigger.EventMatchValue1.GetHashCode() ^ trigger.EventMatchValue2.GetHashCode();
                        break;
                    case EventTypeParameter.Pattern:
                        hashCode ^= trigger.EventMatchPattern.GetHashCode();
                        break;
                }
            }

            return hashCode;
        }
    }
}
