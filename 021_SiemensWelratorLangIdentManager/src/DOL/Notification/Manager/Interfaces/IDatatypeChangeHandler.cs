/*
 * Declares data type callbacks: creation for UDTs, deletion and modification named for Mfb UDTs,
 * and a general data type modification callback.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.UDT.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.SourceLocation.FromCodeReader;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IDatatypeChangeHandler
    {
        void OnUDTCreated(IList<ICoreObject> objects);

        void OnMfbUDTDeleted(IList<ICoreObject> objects);

        /// <summary>
        /// Both modified callbacks take the same map shape, each object with its list of change
        /// types, and only their names set them apart.
        /// </summary>
        void OnMfbUDTModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects);

        void OnDataTypeModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects);
    }
}
