/*
 * Exposes a boolean flag on a UI object member that is stored as a user attribute. The getter
 * reads the flag as the text "true", and the setter writes the lowercase text of the value. Both
 * go through the member's IUserAttributeService. Without that service the getter reports false,
 * the setter does nothing and ReadOnly reports true. The flag can only change while the
 * hidden-assignment attribute is "Hide" and a predefined assignment exists, and the setter and
 * ReadOnly test that same condition. A real change is written inside a declaration transaction
 * that also updates UI timestamps and raises a changed event.
 */
using System;
using System.Globalization;

using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    /// <summary>
    /// Property to Set and Get the ShowAssignmentIfParamsNotIdentical Property of a <see cref="UiObjectMember"/>.
    /// </summary>
    internal class ShowAssignmentIfParamsNotIdentical : MemberPropertyAdapter<bool>
    {
        /// <summary>
        /// Kept alongside the base Member because the getter and setter take the attribute service,
        /// the declaration and the owner from this UI object member.
        /// </summary>
        private readonly UiObjectMember m_UiObjectMember;

        public ShowAssignmentIfParamsNotIdentical(UiObjectMember member)
            : base(member, MemberProperty.S7_ShowAssignmentIfParamsNotIdentical)
        {
            m_UiObjectMember = member;
        }

        public override object PropertyValue
        {
            get
            {
                // With no attribute service there is nothing stored, so the flag reads as false.
                IUserAttributeService userAttributes = m_UiObjectMember.GetService<IUserAttributeService>();
                if (null == userAttributes)
                {
                    return false;
                }

                string attributeValue = userAttributes.GetAttributeValue(UserAttributeDefines.ShowAssignmentIfParamsNotIdentical);
                // Only the exact text "true" counts as set, so a missing attribute, "True" or any
                // other text reads as false.
                return "true" == attributeValue;
            }
            set
            {
                // The value is turned into text with ToString below, so null is rejected before
                // any attribute is read.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                IUserAttributeService userAttributes = m_UiObjectMember.GetService<IUserAttributeService>();
                if (null == userAttributes)
                {
                    return;
                }

                string hideAssignmentBox = userAttributes.GetAttributeValue(UserAttributeDefines.HiddenAssignment);
                string predefinedAssignment = userAttributes.GetAttributeValue(UserAttributeDefines.PredefinedAssignment);
                //Only if the hide Attribute is specified and an actual value is provided, this property may be changed
                bool hasActualValue = hideAssignmentBox == "Hide"
                    && !predefinedAssignment.IsEmpty();

                string oldAttributeValue = userAttributes.GetAttributeValue(UserAttributeDefines.ShowAssignmentIfParamsNotIdentical);
                // The write goes ahead only when hasActualValue holds and the stored text differs
                // from the new one. For example, with "Hide", a predefined assignment, stored
                // "false" and value true, the text "true" differs, so valueChanged is true.
                // Without "Hide" the right side is true and the write is skipped.
                bool valueChanged = !(oldAttributeValue == value.ToString().ToLower(CultureInfo.InvariantCulture)
                    | !hasActualValue);
                if (!valueChanged)
                {
                    return;
                }

                // The attribute write, the timestamp update and the event are grouped in one
                // declaration transaction.
                using (m_UiObjectMember.Declaration.Transaction())
                {
                    userAttributes.SetAttributeValue(UserAttributeDefines.ShowAssignmentIfParamsNotIdentical,
                        value.ToString().ToLower(CultureInfo.InvariantCulture));
                    m_UiObjectMember.Declaration.UpdateTimeStamps(Timestamps.UI);
                    // The as-cast gives null when the owner is not a Member, and the event
                    // arguments then carry null.
                    Member member = m_UiObjectMember.Owner as Member;

                    // The old value is passed as the stored attribute text and the new value as
                    // the original boolean object.
                    ChangedEventArgsEx args = new ChangedEventArgsEx(member, MemberProperty.S7_ShowAssignmentIfParamsNotIdentical, EventCause.Load, oldAttributeValue, value);
                    m_UiObjectMember.Declaration.EventBroker.RaiseChangedEvent(args);
                }
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // Without an attribute service there is nowhere to store the flag, so it is
                // locked.
                IUserAttributeService userAttributes = Member.GetService<IUserAttributeService>();
                if (null == userAttributes)
                {
                    return true;
                }

                IDeclaration declaration = Member.Declaration;
                // An online scope, a read-only declaration, know-how protection or a member that
                // refuses this property each lock the flag before the attribute check.
                if (declaration.IsScopeOffline == false
                    || declaration.IsReadOnly == true
                    || declaration.IsKnowHowProtected == true
                    || Member.IsChangeable(MemberProperty.S7_ShowAssignmentIfParamsNotIdentical) == false)
                {
                    return true;
                }

                // This is the setter's hasActualValue condition, negated, so the flag is disabled
                // in exactly the cases where the setter would ignore a write.
                string hideAssignmentBox = userAttributes.GetAttributeValue(UserAttributeDefines.HiddenAssignment);
                string predefinedAssignment = userAttributes.GetAttributeValue(UserAttributeDefines.PredefinedAssignment);
                //If the hide Attribute is not specified or no actual value is provided, then disable this property
                return hideAssignmentBox != "Hide"
                    || predefinedAssignment.IsEmpty();
            }
        }
    }
}
