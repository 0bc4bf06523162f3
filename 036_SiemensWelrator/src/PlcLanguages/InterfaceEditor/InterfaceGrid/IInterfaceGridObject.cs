/*
 * Describes one row of the interface grid and the factory that creates rows. A row holds its
 * IMember, belongs to a Parent collection and may own a Children collection. It also exposes its
 * position, a property container and events for changes and deletion. New members are added, or an
 * empty row is replaced, from CreationParameters. IInterfaceGridObjectFactory makes rows from a
 * parent collection and a member, optionally with an initial expand state.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    /// <summary>
    /// Represents an interface grid row.
    /// </summary>
    public interface IInterfaceGridObject : IServiceProvider, IDomainGridObject, IDomainGridObjectEvents, IDomainGridObjectHierarchy, IDomainGridObjectAutoFill,
                                                                                        IBrowsable, IClipboardSource, IClipboardTarget, IAccessObjectProvider
    {
        /// <summary>
        /// Gets or sets the member object fo the current row.
        /// </summary>
        IMember Member { get; set; }

        IInterfaceGridCollection Parent { get; }
        IInterfaceGridCollection Children { get; }

        Automation.Basics.DataBinding.IPropertyContainer PropertyContainer { get; }
        int Position { get; }
        // Checks if "this" is the last element.
        bool IsLastElement { get; }

        void RaiseChangedEvent(bool allProperties);
        void RaiseDeletedEvent();

        IIECPLObject GetIECPLObject();

        IInterfaceGridView GetView();

        void AddNewMember(CreationParameters creationParameter);
        void ReplaceEmptyRow(CreationParameters creationParameter);

        /// <summary>
        /// Both factories have setters, so an owner can assign them after the row exists, before
        /// the row needs to build children or property wrappers.
        /// </summary>
        IInterfaceGridCollectionFactory InterfaceGridCollectionFactory { get; set; }
        IPropertyContainerWrapperFactory PropertyContainerWrapperFactory { get; set; }

        void DisposeAndNullifyChildren();
    }

    public interface IInterfaceGridObjectFactory
    {
        IInterfaceGridObject CreateInterfaceGridObject(IInterfaceGridCollection parent, IMember member);

        /// <summary>
        /// The bool sets the row's initial expand state. The two-argument overload does not take
        /// one.
        /// </summary>
        IInterfaceGridObject CreateInterfaceGridObject(IInterfaceGridCollection parent, IMember member, bool expandState);
    }
}
