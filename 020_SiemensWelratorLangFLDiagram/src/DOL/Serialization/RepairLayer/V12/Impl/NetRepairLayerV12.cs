using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the UpdateData() algo, to be able to update Layers of all Branch elements.
    /// Remark: with this decoration the version of V12.I132
    /// </summary>
    internal class NetRepairLayerV12 : NetBaseV12
    {
        /// <summary>
        /// Create from a IExchangeNetV12 object
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD"></param>
        /// <param name="factory"></param>
        /// <param name="errorFeedback"></param>
        public NetRepairLayerV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        { }

        /// <summary>
        /// Repairing logic:
        /// Because a copy&amp;paste of a network will fail, if there are inconsistent Layer informations
        /// we decide to fix faults, which the user create in DOM.
        /// </summary>
        /// <returns></returns>
        protected override bool UpdateData()
        {
            bool success = true;
            IDictionary<int, IUpdateLayerAlgo> uidToElement;
            // Duplicate identifiers make this false; in that case no layer repair runs and the
            // base update is skipped too.
            if (!TryGetElementUIdDictionary(out uidToElement))
            {
                success = false;
            }
            else if (uidToElement != null)
            {
                // Runs only when the map was built. The result is combined with AND so that a
                // failed repair also blocks the base update.
                success &= new NetRepairLayerAlgo().Repair(GetLabels(), GetParts(), GetWires(), uidToElement);
            }

            // Short-circuit: the base update runs only if collecting identifiers and the repair
            // both succeeded. Layers are fixed first so the update writes the corrected values.
            success = success && base.UpdateData();
            return success;
        }

        /// <summary>
        /// Get the list of the Part elements in decorated form
        /// </summary>
        /// <returns></returns>
        private IList<IUpdateLayerAlgo> GetParts()

        {
            IList<IUpdateLayerAlgo> parts = new List<IUpdateLayerAlgo>();
            foreach (PartBaseV12 part in Parts)
            {
                // A direct cast that throws if a part does not implement the repair interface,
                // which is why the factory must create every part.
                parts.Add((IUpdateLayerAlgo)part);
            }

            return parts;
        }

        /// <summary>
        /// Get the list of the Labels elements in decorated form
        /// </summary>
        /// <returns></returns>
        private IList<IUpdateLayerForReferenceAlgo> GetLabels()
        {
            IList<IUpdateLayerForReferenceAlgo> references = new List<IUpdateLayerForReferenceAlgo>();
            // The foreach casts each label implicitly and throws for any label that is not a
            // repair-layer reference.
            foreach (ReferenceRepairLayerV12 reference in Labels)
            {
                references.Add(reference);
            }

            return references;
        }

        /// <summary>
        /// Get the list of the Wire elements in decorated form
        /// </summary>
        /// <returns></returns>
        private IList<IUpdateLayerForWireAlgo> GetWires()
        {
            IList<IUpdateLayerForWireAlgo> wires = new List<IUpdateLayerForWireAlgo>();
            // The implicit cast throws for any wire that is not a repair-layer wire.
            foreach (WireRepairLayerV12 wire in Wires)
            {
                wires.Add(wire);
            }

            return wires;
        }

        /// <summary>
        /// Repairing logic:
        /// Because a copy&amp;paste of a network will fail, if there are inconsistent UId informations
        /// we decide to fix faults, which the user create in DOM.
        /// Find all elements with an integer UId, which can update their layer
        /// </summary>
        /// <param name="uidToElement"></param>
        /// <returns></returns>
        private bool TryGetElementUIdDictionary(out IDictionary<int, IUpdateLayerAlgo> uidToElement)
        {
            uidToElement = null;
            // Materialized once so that the count used for capacity and the loop see the same
            // elements.
            IList<IIntegerUIdElementV12> uidElements = GetIntegerUIdElements().ToList();
            IList<IIntegerUIdElementV12> elementsWithoutUId;
            IDictionary<int, IIntegerUIdElementV12> repairedUidToElement;

            bool success = TryGetElementUIdDictionary(uidElements, out repairedUidToElement, out elementsWithoutUId, ErrorFeedback);
            // The out map stays null on failure, so the caller skips the repair.
            if (success && uidElements != null)
            {
                uidToElement = new Dictionary<int, IUpdateLayerAlgo>(uidElements.Count);
                foreach (var keyValue in repairedUidToElement)
                {
                    // Elements that have an identifier but cannot update their layer are left out
                    // of the map; they still take part in the duplicate check.
                    IUpdateLayerAlgo uidBase = keyValue.Value as IUpdateLayerAlgo;
                    if (uidBase != null)
                    {
                        // Keys come from a map that already holds no duplicates, so Add cannot
                        // throw here.
                        uidToElement.Add(keyValue.Key, uidBase);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Detect duplicated UId's
        /// </summary>
        /// <param name="uidElements"></param>
        /// <param name="uidToElement"></param>
        /// <param name="elementsWithoutUId"></param>
        /// <param name="errorFeedback"></param>
        /// <returns></returns>
        private bool TryGetElementUIdDictionary(IList<IIntegerUIdElementV12> uidElements, out IDictionary<int, IIntegerUIdElementV12> uidToElement, out IList<IIntegerUIdElementV12> elementsWithoutUId, IErrorFeedback errorFeedback)
        {
            if (uidElements == null)
            {
                throw new ArgumentNullException("uidElements");
            }

            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            bool success = true;
            uidToElement = new Dictionary<int, IIntegerUIdElementV12>(uidElements.Count);
            elementsWithoutUId = new List<IIntegerUIdElementV12>(0);
            foreach (IIntegerUIdElementV12 uidElement in uidElements)
            {
                // Elements without an identifier are never checked for duplicates and are kept in
                // a separate list.
                if (uidElement.UId != null)
                {
                    // First occurrence wins; each later element with the same identifier is logged
                    // and not added. For identifiers 3, 5, 3 the map holds two entries and one
                    // error is logged.
                    if (uidToElement.ContainsKey(uidElement.UId.Value))
                    {
                        success = false;
                        // The identifier goes into the wire, part or reference slot of the error
                        // info according to the element's type, and is null in the slots that do
                        // not match.
                        errorFeedback.LogNetError(Feedback.Interface.ErrorKind.DiagramLayoutRepairMultipleUIdInfo,
                            ErrorFeedbackExtension.GetNewExtendedErrorInfo(uidElement is WireBaseV12 ? uidElement.UId : null, uidElement is PartBaseV12 ? uidElement.UId : null, uidElement is ReferenceBaseV12 ? uidElement.UId : null, null, null, null, null, null, null, null, null, null, null));
                    }
                    else
                    {
                        uidToElement.Add(uidElement.UId.Value, uidElement);
                    }
                }
                else
                {
                    elementsWithoutUId.Add(uidElement);
                }
            }

            return success;
        }
    }
}
