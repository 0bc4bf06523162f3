/*
 * Extends a block access record with a settable penalty byte count and, optionally, a subtype and
 * array bounds.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempAbsoluteGlobalAccessData : TempBlockAccessData
    {
        internal TempAbsoluteGlobalAccessData TmpAbsoluteGlobalAccessData => this;

        public uint PenaltyBytes { get; set; }
        public ISplSwType SubType { get; }
        public IList<IDimension> Bounds { get; }

        /// <summary>
        /// The source record is passed as the simatic storage layer, and its type operand ref id is
        /// copied. subType and bounds are null when they are omitted.
        /// </summary>
        internal TempAbsoluteGlobalAccessData(uint penaltyBytes, TempBlockAccessData tmpBlockAccessData,
            ISplSwType subType = null, IList<IDimension> bounds = null) :
            base(tmpBlockAccessData.TypeOperandRefID, tmpBlockAccessData)
        {
            PenaltyBytes = penaltyBytes;
            SubType = subType;
            Bounds = bounds;
        }
    }
}
