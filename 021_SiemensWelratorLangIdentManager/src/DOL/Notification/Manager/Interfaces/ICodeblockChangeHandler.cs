/*
 * Declares callbacks for created, deleted and modified code blocks, each given as core objects.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Codeblock.Repository;
using Siemens.Welrator.Lang.IdentManager.DAC.Codeblock.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TestInterfaces;
using Siemens.Welrator.Lang.SemanticCheck.BlockClassChecks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface ICodeblockChangeHandler
    {
        void OnBlockCreated(IList<ICoreObject> objects);

        void OnBlockDeleted(IList<ICoreObject> objects);

        /// <summary>
        /// The first map gives each modified block its list of change types; the second, keyed by
        /// the same object type and named oldNumbers, gives one int per block.
        /// </summary>
        void OnBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects,
                             IDictionary<ICoreObject, int> oldNumbers);
    }
}
