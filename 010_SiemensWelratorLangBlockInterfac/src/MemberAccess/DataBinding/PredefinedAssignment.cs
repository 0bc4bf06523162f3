/*
 * Binds a member's predefined assignment, a text stored as a user attribute, for display and
 * editing with autocompletion. Reads and writes go through the IUserAttributeService taken from
 * the member. Without that service the value is null and writes are ignored. A changed value is
 * written inside a declaration transaction, which also resets the show-assignment flag when the
 * text becomes empty, updates the meta timestamp and raises a changed event. ReadOnly allows
 * editing only for top-level, non-array parameters of a writable offline declaration that supports
 * hidden assignment.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta.Operation;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.EventMgmt;
using Siemens.Welrator.Lang.BlockInterface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.Editor.OOP;
using Siemens.Welrator.Lang.BlockInterface.ValueConversions;
using Siemens.Welrator.Lang.Model.Utils.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DataVisitor;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Platform.Internal.TIA;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.BlockInterface.Immutable;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal.Model.Text;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DataBinding;
using Siemens.Welrator.PlcLanguages.Toolbox.ValueConversions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DebugService;

    using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.OOP.AssignedValue;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Visitor.MemberTreeData.ValueHolder;
    using Siemens.Welrator.Lang.Toolbox.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Menus;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Helpers;
    using Siemens.Welrator.PlcLanguages.Utilities.PLText;
    /// <summary>
    /// Provides Predefined Assignment and Show Assignment on Call.
    /// </summary>
    internal class PredefinedAssignment : MemberPropertyAdapter<string>
    {
        #region Constants
        /// <summary>
        /// Names of the user attributes that hold the assignment text and the
        /// show-assignment-on-call flag.
        /// </summary>
        private const string s_PredefinedAssignmentAttribute = "S7_PredefinedAssignment";
        private const string s_ShowAssignmentIfParamsNotIdenticalAttribute = "S7_ShowAssignmentIfParamsNotIdentical";
        #endregion

        public PredefinedAssignment(UiObjectMember member)
            : base(member, MemberProperty.S7_PredefinedAssignment)
        {
            m_UiObjectMember = member;
        }

        #region IPropertyAdapter interface

        public override object PropertyValue
        {
            get
            {
                // The service is looked up on every read, so the value is the attribute as
                // currently stored.
                IUserAttributeService userAttributeService = m_UiObjectMember.GetService<IUserAttributeService>();
                if (userAttributeService != null)
                {
                    return userAttributeService.GetAttributeValue(s_PredefinedAssignmentAttribute);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null is rejected, while an empty string is accepted and stored as an empty
                // assignment.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                IUserAttributeService userAttributeService = m_UiObjectMember.GetService<IUserAttributeService>();
                if (userAttributeService == null)
                {
                    return;
                }

                string text = value.ToString();
                string textOld = userAttributeService.GetAttributeValue(s_PredefinedAssignmentAttribute);

                // An unchanged text returns before any transaction, so it causes no timestamp
                // update and no changed event.
                if (textOld == text)
                {
                    return;
                }

                // The flag reset, attribute write, timestamp update and event all run inside this
                // one transaction.
                using (m_UiObjectMember.Declaration.Transaction())
                {
                    // Reset ShowAssignmentOnCall in case it's an empty string as set by openness or by static editor
                    bool showAssignmentOnCall;
                    string showAssignmentOnCallStr = userAttributeService.GetAttributeValue(s_ShowAssignmentIfParamsNotIdenticalAttribute);

                    // TryParse accepts "true" or "false" in any letter case and leaves the result
                    // false for any other text. The check below therefore also accepts the literal
                    // "1". Example: a stored "True" or "1" with an empty new text sets the flag to
                    // "false", while a stored "0" leaves it untouched.
                    bool.TryParse(showAssignmentOnCallStr, out showAssignmentOnCall);
                    if (showAssignmentOnCall || showAssignmentOnCallStr == "1")
                    {
                        // The flag is reset only when the new assignment is empty. A non-empty
                        // text leaves it as it is.
                        if (text.IsEmpty())
                        {
                            userAttributeService.SetAttributeValue(s_ShowAssignmentIfParamsNotIdenticalAttribute, "false");
                        }
                    }

                    //override Userattribute
                    userAttributeService.SetAttributeValue(s_PredefinedAssignmentAttribute, text);
                    m_UiObjectMember.Declaration.UpdateTimeStamps(Timestamps.Meta);

                    // If the owner is not a Member, the as-cast yields null and the event is
                    // raised with a null member.
                    Member owner = m_UiObjectMember.Owner as Member;
                    // The event carries the previous attribute text and the raw new value object,
                    // not the converted string.
                    ChangedEventArgsEx eventArgsEx = new ChangedEventArgsEx(
                        owner,
                        MemberProperty.S7_PredefinedAssignment,
                        EventCause.Property,
                        textOld,
                        value );
                    m_UiObjectMember.Declaration.EventBroker.RaiseChangedEvent(eventArgsEx);
                }
            }
        }

        /// <summary>
        /// gets a value indicating whether the PropertyAdapter is write accessible
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                // readonly if there is no owner member
                Member owner = m_UiObjectMember.Owner as Member;
                // Without an owning Member the assignment cannot be edited.
                if (owner == (Member)null)
                {
                    return true;
                }

                IDeclaration declaration = owner.Declaration;

                // readonly if declaration is not writable or scope is not offline
                if (!declaration.IsScopeOffline ||
                    declaration.IsReadOnly ||
                    declaration.IsKnowHowProtected ||
                    !Member.IsChangeable(MemberProperty.S7_PredefinedAssignment) ||
                    Siemens.Welrator.Lang.BlockInterface.Utilities.IsOpenModeReadOnly(declaration))
                {
                    // Any one of these makes the property read only: a scope that is not offline,
                    // a read-only or know-how-protected declaration, a member that does not allow
                    // this property to change, or a read-only open mode.
                    return true;
                }

                // Input and Output parameter of function blocks can always have hidden assignment
                if (((owner.Section == Section.InParameter) | (owner.Section == Section.OutParameter) | (owner.Section == Section.InOutParameter)) &&
                    (owner.MemberID.Depth == 1) && (!owner.MemberID.IsArrayElement) &&
                    (declaration.Features.SupportsHiddenAssignment))
                {
                    // Editable only for an input, output or in-out parameter at depth 1 that is
                    // not an array element, and only when the declaration supports hidden
                    // assignment. For example, an element of an array input stays read only.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the service for a select <see cref="Type"/> from the current <see cref="Member"/>.
        /// </summary>
        /// <param name="serviceType">Type of the requested service.</param>
        /// <returns>The <see cref="Object"/> of the requested service.</returns>
        public override object GetService(Type serviceType)
        {
            // Both services come from the lazily loaded intellisense support. If it cannot be
            // loaded, or for any other service type, null is returned.
            if (serviceType == typeof(IAutoCompletionSolutionProvider))
            {
                if (IntellisenseSupport != null)
                {
                    return IntellisenseSupport.SolutionProvider;
                }
            }

            if (serviceType == typeof(ISelectedSolutionListener))
            {
                if (IntellisenseSupport != null)
                {
                    // A new listener is created on each request, while the solution provider is
                    // the instance held by the support object.
                    return IntellisenseSupport.CreateSelectedSolutionListener();
                }
            }

            return null;
        }
        #endregion

        #region Members
        private readonly UiObjectMember m_UiObjectMember;
        /// <summary>
        /// Loaded on first use by IntellisenseSupport and reused after that.
        /// </summary>
        private IIntellisenseSupport m_IntellisenseSupport = null;
        #endregion

        #region Helpers

        private IIntellisenseSupport IntellisenseSupport
        {
            get
            {
                // Loading is attempted whenever the field is still null, so a failed load is
                // retried on the next access.
                if (m_IntellisenseSupport == null)
                {
                    IDlcManager dlcManager = m_UiObjectMember.Declaration.WorkingContext.DlcManager;
                    m_IntellisenseSupport = dlcManager.LoadByDlcId<IIntellisenseSupport>(DlcIds.Iecpl.Frame.IntellisenseSupport);
                }

                if (m_IntellisenseSupport != null)
                {
                    // The search settings are reapplied on every access, so they follow the
                    // owner's current section and declaration. Input parameters also search
                    // defined blocks.
                    SearchKind search = SearchKind.Symbols | SearchKind.Constants | SearchKind.NamesDB;
                    bool isInputParameter = ((Member)m_UiObjectMember.Owner).Section == Section.InParameter;
                    if (isInputParameter)
                    {
                        search |= SearchKind.DefinedBlocks;
                    }
                    m_IntellisenseSupport.KindOfSearch = search;
                    m_IntellisenseSupport.ReferenceBlock = m_UiObjectMember.Declaration.BlockLogicObject.CoreObject;
                    m_IntellisenseSupport.ControllerTarget = m_UiObjectMember.Declaration.Target;
                }
                return m_IntellisenseSupport;
            }
        }

        #endregion
    }
}
