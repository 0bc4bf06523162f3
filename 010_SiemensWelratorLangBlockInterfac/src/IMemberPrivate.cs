/*
 * Private member contract that joins the internal member interface with the private container
 * interface. It gives access to the member's XML line part and memory layout. It lets the member
 * take a new member id from a line, check its type, evaluate its changeable properties again,
 * raise change events and invalidate its children. It also reports lock state, first-level status
 * and whether an offset can be shown.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DataExchange.Messages.BlockInterface;
using VBlock = Siemens.Welrator.Lang.BlockInterface.Common.MemberCategories.ValueBlock;
using TURT = Siemens.Welrator.Lang.BlockInterface.Common.MemberCategories.Turtle;
using SPSL = Siemens.Welrator.Lang.BlockInterface.Common.MemberCategories.Spsl;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Debug.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.MultiInstance;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Change;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Events;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface IMemberPrivate : IMemberInternal, IMemberContainerPrivate
    {
        IMemoryLayout GetMemoryLayout();
        void ChangeMemberID(IXmlPartLine line);

        bool IsLocked();

        IXmlPartLine GetLine();

        void CheckType(bool settingType);

        void EvalChangeableProperties();

        /// <summary>
        /// newValue and oldValue default to null, so a change event can be raised for a property
        /// without passing any values.
        /// </summary>
        void RaiseChangedEvent(MemberProperty property, object newValue = null, object oldValue = null);

        void InvalidateChildren();

        bool IsFirstLevelMemberFB { get; }

        bool IsFirstLevelMember { get; }

        /// <summary>
        /// The Common qualifier selects the MemberContext type of the Common namespace.
        /// </summary>
        Common.MemberContext Context { get; }

        bool CanShowOffset();
    }
}
