/*
 * Assigns a layer to each label, part, wire and attached reference of a net, and moves elements
 * that lack a real operand to the repair layer. Repair first puts every label and every part,
 * together with the part's callee and instance references, on the default layer. It then sets each
 * wire's layer from the reference that wire connects to, looked up by uid in uidToElement. Finally
 * it moves call and instruction references that have no operand to the repair layer. The default
 * pass must run first; otherwise it would overwrite the repair-layer assignments made by the later
 * passes.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Impl
{
    internal class NetRepairLayerAlgo
    {
        #region Constructors

        public NetRepairLayerAlgo()
        { }
        #endregion

        #region public Mehtodes

        /// <summary>
        /// Returns true whenever it completes. Null lists are skipped, but uidToElement must not be
        /// null if any wire has exactly one reference connection.
        /// </summary>
        public bool Repair(IList<IUpdateLayerForReferenceAlgo> labels,
                           IList<IUpdateLayerAlgo> parts,
                           IList<IUpdateLayerForWireAlgo> wires,
                           IDictionary<int, IUpdateLayerAlgo> uidToElement)
        {
            bool success = true;

            SetDefaultLayerForLabels(labels);
            SetDefaultLayerForParts(parts);

            SetLayerForWires(uidToElement, wires);
            SetLayerForInstanceAndCalleeReferenceOfParts(parts);

            return success;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Layer for elements that are kept; elements without an operand get e_RepairLayer instead.
        /// </summary>
        private const ElementLayer m_DefaultLayer = ElementLayer.e_InstructionsAndReferences;

        /// <summary>
        /// Example: a wire with one connection to a reference whose RefId is 5 puts both the wire
        /// and the reference on the default layer. A wire with zero, or two or more, reference
        /// connections goes to the default layer on its own. If the single connection's uid is
        /// missing from the map, or maps to an element that is not a reference, the wire is left
        /// unchanged.
        /// </summary>
        private static void SetLayerForWires(IDictionary<int, IUpdateLayerAlgo> uidToElement, IList<IUpdateLayerForWireAlgo> wires)
        {
            if (wires != null)
            {
                foreach (var wire in wires)
                {
                    // GetOCONs must not return null, because ToList would throw on it.
                    var connectionRefs = wire.GetOCONs().ToList();

                    if (connectionRefs != null)
                    {
                        if (connectionRefs.Count == 1)
                        {
                            var connectionRef = connectionRefs[0];
                            IUpdateLayerAlgo algoElem;
                            if (uidToElement.TryGetValue(connectionRef.ReferenceUId, out algoElem)
                                && algoElem is IUpdateLayerForReferenceAlgo)
                            {
                                var reference = (IUpdateLayerForReferenceAlgo)algoElem;
                                if (ReferenceHasActualOperand(reference))
                                {
                                    // value connection: has a value e.g. test operand, instance data, label
                                    SetLayer(m_DefaultLayer, reference);
                                    SetLayer(m_DefaultLayer, wire);
                                }
                                else
                                {
                                    // Wire isn't attached to something with meats. e.g. an operand with no symbol,
                                    // instance data with no symbol or a label with no name
                                    SetLayer(ElementLayer.e_RepairLayer, reference);
                                    SetLayer(ElementLayer.e_RepairLayer, wire);
                                }
                            }
                        }
                        else
                        { SetLayer(m_DefaultLayer, wire); }
                    }
                }
            }
        }

        /// <summary>
        /// A reference counts as having an operand when its RefId is set and nonzero, or when its
        /// display name is non-empty. Example: a null RefId with an empty DisplayName gives false,
        /// while RefId 0 with DisplayName "A" gives true.
        /// </summary>
        private static bool ReferenceHasActualOperand(IUpdateLayerForReferenceAlgo reference)
        {
            if (reference.IdentRefId.HasValue)
            {
                if (reference.IdentRefId.Value != 0)
                { return true; }
            }

            if (!string.IsNullOrEmpty(reference.DisplayName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets every part and its callee and instance references to the default layer, so the
        /// later passes start from a known state. A part that implements both the call and the
        /// instruction interface is handled by both checks.
        /// </summary>
        private void SetDefaultLayerForParts(IList<IUpdateLayerAlgo> parts)
        {
            if (parts != null)
            {
                foreach (var part in parts)
                {
                    SetLayer(m_DefaultLayer, part);

                    if (part is IUpdateLayerForCallPartAlgo)
                    {
                        var callPart = (IUpdateLayerForCallPartAlgo)part;
                        if (callPart.CalleeReference != null)
                        { SetLayer(m_DefaultLayer, callPart.CalleeReference); }
                        if (callPart.InstanceReference != null)
                        { SetLayer(m_DefaultLayer, callPart.InstanceReference); }
                    }

                    if (part is IUpdateLayerForInstructionPartAlgo)
                    {
                        if (((IUpdateLayerForInstructionPartAlgo)part).InstanceReference != null)
                        { SetLayer(m_DefaultLayer, ((IUpdateLayerForInstructionPartAlgo)part).InstanceReference); }
                    }
                }
            }
        }

        private static void SetDefaultLayerForLabels(IList<IUpdateLayerForReferenceAlgo> labels)
        {
            if (labels != null)
            {
                foreach (var label in labels)
                {
                    SetLayer(m_DefaultLayer, label);
                }
            }
        }

        /// <summary>
        /// Writes only when the layer is missing or differs, so the setter is not called for
        /// elements that already carry the right layer. A null layer counts as different and is
        /// always overwritten.
        /// </summary>
        private static void SetLayer(ElementLayer layer, IUpdateLayerAlgo element)
        {
            if (!element.Layer.HasValue
                 || element.Layer.Value != layer)
            {
                element.Layer = layer;
            }
        }

        /// <summary>
        /// Runs after the default pass and overrides it for callee and instance references that
        /// have no operand. References that do have one keep the default layer set earlier.
        /// </summary>
        private void SetLayerForInstanceAndCalleeReferenceOfParts(IList<IUpdateLayerAlgo> parts)
        {
            if (parts != null)
            {
                foreach (var part in parts)
                {
                    if (part is IUpdateLayerForCallPartAlgo)
                    {
                        var callPart = (IUpdateLayerForCallPartAlgo)part;
                        if (callPart.CalleeReference != null && !ReferenceHasActualOperand(callPart.CalleeReference))
                        {
                            SetLayer(ElementLayer.e_RepairLayer, callPart.CalleeReference);
                        }
                        if (callPart.InstanceReference != null && !ReferenceHasActualOperand(callPart.InstanceReference))
                        {
                            SetLayer(ElementLayer.e_RepairLayer, callPart.InstanceReference);
                        }
                    }
                    if (part is IUpdateLayerForInstructionPartAlgo)
                    {
                        var instPart = (IUpdateLayerForInstructionPartAlgo)part;
                        if (instPart.InstanceReference != null && !ReferenceHasActualOperand(instPart.InstanceReference))
                        {
                            SetLayer(ElementLayer.e_RepairLayer, instPart.InstanceReference);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
