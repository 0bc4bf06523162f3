/*
 * Finds the subnetwork wired to a named pin of a given block call by searching an FLD node tree
 * depth-first. A node is the requested call when its parent is a call box and the object it
 * references has the given UId. The pin name is then turned into a wire UId through the supplied
 * provider, and the call box's son with that wire key is returned. The out feedback tells the
 * caller whether the call and its pin were found, the call was found without the pin, or no call
 * matched, and it also controls when the recursion stops.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
    using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "I am sure this implementation has to be refactored or split in different classes, but it is final and we do not want to risk anything at this late stage")]
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "I am sure this implementation has to be refactored or split in different classes, but it is final and we do not want to risk anything at this late stage")]
    internal class BlockCallSubNetworkIdentifier : IBlockCallSubNetworkIdentifier
    {
        public IFLDNode GetBlockCallSubNetworkAtPin(
            IFLDNode current,
            int blockCallUId,
            string pinName,
            IWireUIdToPinNameProvider wireUIdToPinNameProvider,
            out InitValueAcquisitionFeedback initValueAcquisitionFeedback)
        {
            if (null == current)
            {
                throw new ArgumentNullException("current");
            }

            if (0 >= blockCallUId)
            {
                throw new ArgumentOutOfRangeException("blockCallUId");
            }

            if (string.IsNullOrEmpty(pinName))
            {
                throw new ArgumentNullException("pinName");
            }

            if (null == wireUIdToPinNameProvider)
            {
                throw new ArgumentNullException("wireUIdToPinNameProvider");
            }

            // Stripping the quotes lets a quoted pin name like "IN1" with its quotes be matched as
            // IN1, the form used for pin names on the call box's connections.
            if (pinName.IsDoubleQuoted())
            {
                pinName = pinName.RemoveDoubleQuotes();
            }

            // This default holds if neither this node nor any node below it is the requested call,
            // and each recursive call overwrites it.
            initValueAcquisitionFeedback = InitValueAcquisitionFeedback.OperandInNotIdentified;

            if (IsRequestedBlockCall(current, blockCallUId))
            {
                // The lookup uses current.Parent, the call box, because the pins and wires belong
                // to the box, not to the matched son.
                int wireUId = wireUIdToPinNameProvider.GetWireUIdToPinName(current.Parent, pinName);
                // A negative UId, such as -1 from WireUIdToPinNameProvider, means no connection
                // carries that pin name, while zero is accepted as a valid wire.
                if (0 <= wireUId)
                {
                    IFLDNode subNetwork = GetSubNetworkAtPinWithWireUId(current.Parent, wireUId);
                    // The feedback reports found even when no son has a matching wire key and
                    // subNetwork is null.
                    initValueAcquisitionFeedback = InitValueAcquisitionFeedback.BlockCallSubNetworkFound;
                    return subNetwork;
                }

                initValueAcquisitionFeedback = InitValueAcquisitionFeedback.OperandNotFoundAtBlockCall;
                return null;
            }

            // The sons are searched in order, and a son that ends with OperandInNotIdentified lets
            // the loop go on to the next one.
            foreach (IFLDNode FLDNode in current.GetSonNodes())
            {
                IFLDNode part = GetBlockCallSubNetworkAtPin(FLDNode, blockCallUId, pinName, wireUIdToPinNameProvider, out initValueAcquisitionFeedback);

                // Both outcomes end the whole search, so the first matching call in depth-first
                // order wins even if its pin was missing, and later calls with the same UId are
                // never tried.
                if (
                    initValueAcquisitionFeedback == InitValueAcquisitionFeedback.BlockCallSubNetworkFound
                    || initValueAcquisitionFeedback == InitValueAcquisitionFeedback.OperandNotFoundAtBlockCall)
                {
                    return part;
                }
            }

            // The feedback here is always OperandInNotIdentified, because any other result from a
            // son would already have returned.
            return null;
        }

        /// <summary>
        /// The method scans only the direct sons of the box and returns the first whose WireKey
        /// equals wireUId, or null for a null box or no match.
        /// </summary>
        public IFLDNode GetSubNetworkAtPinWithWireUId(IFLDNode callBox, int wireUId)
        {
            if (null != callBox)
            {
                foreach (IFLDNode node in callBox.GetSonNodes())
                {
                    if (node.WireKey == wireUId)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        public bool IsRequestedBlockCall(IFLDNode part, int blockCallUId)
        {
            if (null == part)
            {
                throw new ArgumentNullException("part");
            }

            if (0 >= blockCallUId)
            {
                throw new ArgumentOutOfRangeException("blockCallUId");
            }

            // A null parent or a null reference makes the lifted comparison false, so such a node
            // never counts as the requested call.
            return part.Parent?.GateType == GateTypeInternal.CallBox && part.GetFLDRef()?.UId == blockCallUId;
        }
    }
}
