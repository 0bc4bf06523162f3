/*
 * Wraps a platform ILoadData after rejecting a null load data or a null block dictionary with
 * ArgumentNullException, and exposes the wrapped object together with its list of objects to load.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FLoadData : IFLoadData
    {
        internal FLoadData(ILoadData loadData,
            IDictionary<uint, ICoreObject> blocksIecplTreatedAsEqual,
            IDictionary<uint, ICoreObject> blocksFTreatedAsEqual)
        {
            if (loadData == null)
            {
                throw new ArgumentNullException(nameof(loadData));
            }
            if (blocksIecplTreatedAsEqual == null)
            {
                throw new ArgumentNullException(nameof(blocksIecplTreatedAsEqual));
            }
            if (blocksFTreatedAsEqual == null)
            {
                throw new ArgumentNullException(nameof(blocksFTreatedAsEqual));
            }
            LoadData = loadData;
        }

        /// <summary>
        /// Forwards to the wrapped load data on every access rather than keeping its own copy of
        /// the list.
        /// </summary>
        public IList<ICoreObject> ObjectsToLoad => LoadData.ObjectsToLoad;
        public ILoadData LoadData { get; }
    }
}
