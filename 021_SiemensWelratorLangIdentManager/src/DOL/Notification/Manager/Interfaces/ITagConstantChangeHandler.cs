/*
 * Declares callbacks for created, deleted and modified tag constants, each also given the event
 * dispatcher to use.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Constant.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Constant;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Constant;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Source = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
#pragma warning disable 760
#pragma warning restore 760

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    /// <summary>
    /// Internal, so implementers and callers live in the same assembly or one granted internal
    /// access.
    /// </summary>
    internal interface ITagConstantChangeHandler
    {
        /// <summary>
        /// Creation and deletion get core objects, not IIMConstant instances, so the implementation
        /// receives raw objects in these two cases.
        /// </summary>
        void OnTagConstantCreated(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher);

        void OnTagConstantDeleted(IList<ICoreObject> objects, IIdentEventDispatcher eventDispatcher);

        /// <summary>
        /// Modification is keyed by IIMConstant, the same key type as the global constant map of
        /// the unit notification args helper, and each key carries its list of change types.
        /// </summary>
        void OnTagConstantModified(IDictionary<IIMConstant, IList<NotificationChangeTypes>> objects,
                                   IIdentEventDispatcher eventDispatcher);
    }
}
