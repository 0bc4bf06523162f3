/*
 * Declares two callbacks for references to constant data block accesses, one for creation and
 * deletion together and one for modification. The combined callback takes a flat list, so its
 * arguments alone do not say whether an object was created or deleted.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Subsystems.UDT.Constants;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Automation.ObjectFrame.Meta.DataType;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.Lang.BlockInterface.DOL.Interface;
using Siemens.Welrator.Lang.Core;
using Siemens.Welrator.Lang.IdentManager.DAC.DatablockAccess.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Datablock;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Toolbox.DotNet.DOL.Diagnostics.Checks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IConstDatablockAccessChangeHandler
    {
        void OnConstDBAccessRefCreatedDeleted(IList<ICoreObject> objects);

        /// <summary>
        /// Unlike the other modified callbacks, this one maps each object to a single int instead
        /// of a list of change types, and no event dispatcher is passed.
        /// </summary>
        void OnConstDBAccessRefModified(IDictionary<ICoreObject, int> objects);
    }
}
