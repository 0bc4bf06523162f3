/*
 * Declares callbacks for created, deleted and modified tags. Created and deleted receive core
 * objects, while modified is keyed by IImTag with each tag's change types as the value, so the
 * three callbacks do not share one object type. Unlike the tag constant handler, none of them
 * takes an event dispatcher.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Tag.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tag;
using Siemens.Welrator.Lang.Notification.NewConstant;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.ProgUnit.Enums;
using Siemens.Welrator.Lang.ProgUnit.Services;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface ITagChangeHandler
    {
        void OnTagCreated(IList<ICoreObject> objects);

        void OnTagDeleted(IList<ICoreObject> objects);

        /// <summary>
        /// Each IImTag appears at most once as a key, so several changes to one tag arrive together
        /// in its list.
        /// </summary>
        void OnTagModified(IDictionary<IImTag, IList<NotificationChangeTypes>> objects);
    }
}
