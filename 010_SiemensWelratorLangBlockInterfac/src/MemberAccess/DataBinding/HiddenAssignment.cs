/*
 * Exposes the "S7_HiddenAssignment" user attribute of a member as a string property with a fixed
 * dropdown of values. Reads and writes go through the member's IUserAttributeService; without that
 * service a read yields null and a write does nothing. A write that changes the value runs in one
 * declaration transaction. Inside it the write may reset "S7_ShowAssignmentIfParamsNotIdentical"
 * to "false", stores the new value, updates the block timestamps and raises a changed event.
 * ReadOnly limits editing to top-level, non-array Input, Output and InOut members of declarations
 * that allow the change.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using System;
    using System.ComponentModel;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Properties;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Source;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Representation of a HiddenAssignment property.
    /// </summary>
    internal class HiddenAssignment : MemberPropertyAdapter<string>
    {
        #region Private fields

        /// <summary>
        /// Kept apart from the base adapter to reach the attribute service, the declaration and the
        /// owning member.
        /// </summary>
        private readonly UiObjectMember m_UiObjectMember;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HiddenAssignment"/> class.
        /// </summary>
        /// <param name="member">The data access object.</param>
        public HiddenAssignment(UiObjectMember member)
            : base(member, MemberProperty.S7_HiddenAssignment, null, null)
        {
            m_UiObjectMember = member;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the actual property value.
        /// </summary>
        /// <value>The actual property value.</value>
        public override object PropertyValue
        {
            get
            {
                var userAttributeService = m_UiObjectMember.GetService<IUserAttributeService>();
                return userAttributeService != null ?
                       userAttributeService.GetAttributeValue("S7_HiddenAssignment") : null;
            }
            
            set
            {
                // A null value throws before the service is looked up, so it throws even when no
                // service exists.
                if (value == null)
                    throw new ArgumentNullException("value");

                var userAttributeService = m_UiObjectMember.GetService<IUserAttributeService>();
                if (userAttributeService == null)
                    return;

                var newValue = value.ToString();
                var currentValue = userAttributeService
                    .GetAttributeValue("S7_HiddenAssignment");
                // Equal strings skip the transaction entirely, so no timestamp update and no
                // changed event happen.
                if (currentValue == newValue)
                    return;

                // The transaction groups both attribute writes, the timestamp update and the event
                // into one unit.
                using (m_UiObjectMember.Declaration.Transaction())
                {
                    string overwriteText = userAttributeService.GetAttributeValue("S7_ShowAssignmentIfParamsNotIdentical");
                    bool overwrite;
                    // TryParse leaves overwrite false for anything except "true" or "false" in any
                    // casing, so "1" is tested separately. For example, with "1" stored, writing
                    // "Show" resets the flag to "false", while writing "Hide" leaves it untouched.
                    bool.TryParse(overwriteText, out overwrite);

                    if ((overwrite || overwriteText == "1")
                        && newValue != "Hide")
                    {
                        userAttributeService.SetAttributeValue("S7_ShowAssignmentIfParamsNotIdentical", "false");
                    }

                    userAttributeService.SetAttributeValue("S7_HiddenAssignment", newValue);
                    m_UiObjectMember.Declaration.UpdateTimeStamps(Timestamps.Block);

                    var member = m_UiObjectMember.Owner as Member;
                    // The event carries the old attribute string and the raw value as passed in;
                    // member is null when the owner is not a Member.
                    var eventArgs = new ChangedEventArgsEx(member, PropertyName, EventCause.DataBound, currentValue, value);
                    m_UiObjectMember.Declaration.EventBroker.RaiseChangedEvent(eventArgs);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property is read-only.
        /// </summary>
        /// <value>true if the property is read-only; otherwise, false.</value>
        public override bool ReadOnly
        {
            get
            {
                // An owner that isn't a Member can't be edited.
                var member = m_UiObjectMember.Owner as Member;

                if (member == null)
                {
                    return true;
                }

                var declaration = member.Declaration;
                // Any of these makes the property read-only: an online scope, a read-only or
                // know-how-protected declaration, an unchangeable property or a read-only open
                // mode.
                if (!declaration.IsScopeOffline
                    ||       declaration.IsReadOnly
                    ||       declaration.IsKnowHowProtected
                    || !Member.IsChangeable(MemberProperty.S7_HiddenAssignment)
                    || declaration.IsOpenModeReadOnly())
                {
                    return true;
                }

                if (member.Section == DOLExternal.Section.Input
                    | member.Section == DOLExternal.Section.Output
                    | member.Section == DOLExternal.Section.InOut)
                {
                    // Only a member at depth 1 that isn't an array element qualifies, and only if
                    // the declaration supports hidden assignment; deeper members, such as a
                    // struct's sub-element, stay read-only.
                    if (member.MemberID.Depth == 1
                        && !member.MemberID.IsArrayElement
                        && declaration.Features.SupportsHiddenAssignment)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a <see cref="TypeConverter" /> which is able to convert the value (e.g. to a string).
        /// </summary>
        /// <value>A <see cref="TypeConverter" /> object or null.</value>
        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter is built on each access from the declaration's current block
                // type.
                return new HiddenAssignmentConverter(m_UiObjectMember.Declaration.BlockType);
            }
        }
        #endregion

        #region Private classes

        private sealed class HiddenAssignmentConverter : StringConverter
        {
            private readonly BlockClass m_BlockType;

            public HiddenAssignmentConverter(BlockClass blockType)
            {
                m_BlockType = blockType;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Method blocks offer only "Show" and "Hide"; every other block type also offers
                // "HideIfNoParamAssigned".
                return new StandardValuesCollection(m_BlockType == BlockClass.Method 
                    ? new[] { "Show", "Hide" }
                    : new[] { "Show", "Hide", "HideIfNoParamAssigned" });
            }
        }

        #endregion
    }
}
