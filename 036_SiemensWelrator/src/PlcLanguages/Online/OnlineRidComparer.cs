/*
 * Orders OnlineIDs, or download items by their Id, for sorting. When both IDs are OnlineRid
 * values, the rid service supplies each block class, and an OutOfKb block is placed before any DB
 * or SystemDB block. Every other pair falls back to the IDs' own CompareTo.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;

namespace Siemens.Welrator.PlcLanguages.Online
{
    public class OnlineRidComparer : IComparer<OnlineID>, IComparer<IPlusDownloadItem>
    {
        private readonly IRidService m_RidService;

        /// <summary>
        /// Because this constructor is private, outside code can't call it, so instances can only
        /// be built with a rid service.
        /// </summary>
        private OnlineRidComparer()
        {
        }

        public OnlineRidComparer(IRidService ridService)
        {
            m_RidService = ridService;
        }

        int IComparer<OnlineID>.Compare(OnlineID x, OnlineID y)
        {
            return CompareOnlineID(x, y);
        }

        int IComparer<IPlusDownloadItem>.Compare(IPlusDownloadItem x, IPlusDownloadItem y)
        {
            return CompareOnlineID(x.Id, y.Id);
        }

        private int CompareOnlineID(OnlineID x, OnlineID y)
        {
            // Check whether OnlineIDs are valid OnlineRids.
            if (!(x is OnlineRid rid1) || !(y is OnlineRid rid2))
            {
                return x.CompareTo(y);
            }

            BlockClass xType = m_RidService.GetBlockTypeFromRid(rid1);
            BlockClass yType = m_RidService.GetBlockTypeFromRid(rid2);

            // Example: x as OutOfKb and y as DB returns -1, the swapped pair returns 1, and
            // OutOfKb against OutOfKb falls through to CompareTo.
            if (SpecialHandleWithCB(xType, yType))
            {
                return -1;
            }

            if (SpecialHandleWithCB(yType, xType))
            {
                return 1;
            }

            return x.CompareTo(y);
        }

        private bool SpecialHandleWithCB(BlockClass x, BlockClass y)
        {
            if (x == BlockClass.OutOfKb && (y == BlockClass.DB || y == BlockClass.SystemDB))
            {
                return true;
            }

            return false;
        }
    }
}
