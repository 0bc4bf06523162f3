/*
 * Declares callbacks for modified data blocks and for data blocks whose parent was exchanged.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DAC.Datablock.Repository.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Factory.Algorithms.Provider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.Xref.DataFacet.Names;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces
{
    internal interface IDatablockChangeHandler
    {
        /// <summary>
        /// Takes change types per object and, in oldNumbers, an int per object, the same pair of
        /// maps the code block modified callback takes.
        /// </summary>
        void OnDataBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects,
                                 IDictionary<ICoreObject, int> oldNumbers);

        /// <summary>
        /// Each key is an IIECPLObject and each value the ICoreObject paired with it.
        /// </summary>
        void OnDataBlockParentExchanged(IDictionary<IIECPLObject, ICoreObject> objects);
    }
}
