/*
 * Works on one FLD net in two directions for a language conversion. RemoveXRef takes a snapshot of
 * the net's parts, wires, references and labels and sends each one to Delete. Delete removes the
 * element's comment, records the cross-reference locations to delete in the container, and then
 * takes the element out of the net. CreateXRefFromReferenceLocations walks the parts, references
 * and labels and builds a location for each through FLDXRefLocationCreator. It records each
 * location to add, with template values for instruction parts and a replacement callback for
 * idents whose RefId is not positive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TranslatorFLD;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Model;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefHandlingFLD
{
    /// <summary>
    /// Holds no state besides the net, so one instance can serve both the removal pass and the
    /// creation pass on the same net.
    /// </summary>
    internal class XRefFLD
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every collection accessed below
        /// comes from it.
        /// </summary>
        private IFLDNet m_Net;

        public XRefFLD(IFLDNet net)
        {
            if (net == null)
                throw new System.ArgumentNullException("net");
            m_Net = net;
        }        

        /// <summary>
        /// These return the net's live value collections, which Delete shrinks, so callers that
        /// delete while looping must copy them first.
        /// </summary>
        private IEnumerable<IFLDPart> Parts { get { return m_Net.Parts.Values; } }
        private IEnumerable<IFLDWire> Wires { get { return m_Net.Wires.Values; } }
        private IEnumerable<IFLDReference> References { get { return m_Net.References.Values; } }
        private IEnumerable<IFLDLabel> Labels { get { return m_Net.Labels.Values; } }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void RemoveXRef(IXRefContainerForLanguageConvert xRefContainer)
        {
            if (xRefContainer == null)
                throw new System.ArgumentNullException("xRefContainer");

            // ToArray takes a snapshot because Delete removes each part from m_Net.Parts during
            // the loop; the same applies to the three loops below.
            foreach (IFLDPart part in Parts.ToArray())
            {

                Delete(part, xRefContainer);
            }

            foreach (IFLDWire wire in Wires.ToArray())
            {
                Delete(wire, xRefContainer);
            }

            foreach (IFLDReference reference in References.ToArray())
            {
                Delete(reference, xRefContainer);
            }

            foreach (IFLDLabel label in Labels.ToArray())
            {
                Delete(label, xRefContainer);
            }

        }




        /// <summary>
        /// Net locations to write to CRossRef
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void CreateXRefFromReferenceLocations(IXRefContainerForLanguageConvert xRefContainer)
        {
            if (xRefContainer == null)
                throw new System.ArgumentNullException("xRefContainer");

            IFLDNet net = m_Net;
            // The creator needs the compile unit's RefID, and this method dereferences
            // net.Dependency.CompileUnit without the null check that Delete performs.
            FLDXRefLocationCreator locationCreator = new FLDXRefLocationCreator(net.Dependency.CompileUnit.RefID, net, net.Dependency.CompileUnit);            
            foreach (IFLDPart part in this.Parts)
            {
                // A part that is both a call part and an instruction part is skipped here and
                // handled only by the instruction branch below, so it is recorded once.
                if (part.AsCallPart != null && part.AsInstructionPart == null)
                {
                    IBlockInterfaceInfo block = part.AsCallPart.BlockIF;

                    // A location is only sought when the block interface is known; a null result
                    // from TryGetNewLocation means nothing is recorded for this part.
                    CrossRefLocation? newLocation = block != null ? locationCreator.TryGetNewLocation(part.AsCallPart) : (CrossRefLocation?)null;
                    if (block != null && newLocation.HasValue)
                    {
                        xRefContainer.RememberLocationToAdd(block, newLocation.Value, null, null);
                    }
                }

                if (part.AsInstructionPart != null)
                {
                    IFLDInstructionPart fldInstructionPart = part.AsInstructionPart;
                    CrossRefLocation? newLocation = locationCreator.TryGetNewLocation(fldInstructionPart);
                    if (newLocation.HasValue)
                    {
                        // The template values come from the part attributes' generic interface,
                        // while the location itself is recorded against the instruction part's
                        // generic interface.
                        var templateValues = GetTemplateValuesFromPartAttribute(part.PartAttributes, part.PartAttributes.GenericInterface);
                        xRefContainer.RememberLocationToAdd(fldInstructionPart.GenericInterface, newLocation.Value, null, templateValues);
                    }
                }
            }


            // Two cases: Local operand or symbolic ident
            foreach (IFLDReference reference in References)
            {
                IIdent ident = reference.Ident;
                CrossRefLocation? newLocation = (ident != null) ? locationCreator.TryGetNewLocation(reference) : (CrossRefLocation?)null;
                if (ident != null && newLocation.HasValue)
                {
                    // Idents with a positive RefId get no callback. For others, the callback is
                    // bound to this reference, so if the container replaces that ident with a new
                    // object, the reference's Operand is switched to it; the cast requires the
                    // reference to implement IReference.
                    xRefContainer.RememberLocationToAdd(ident, newLocation.Value, ident.RefId > 0 ? null : new CallbackForReplacedTempIdents(new CallbackHandlerForReplacedIdentsDuringLanguageConvert((IReference)reference).CallbackForReplacedTempIdents), null);
                }
            }
            foreach (IFLDLabel label in Labels)
            {
                IIdent ident = label.Ident;
                CrossRefLocation? newLocation = (ident != null) ? locationCreator.TryGetNewLocation(label) : (CrossRefLocation?)null;
                if (ident != null && newLocation.HasValue)
                {
                    // Labels follow the same rule as references, including the cast to IReference
                    // for the callback target.
                    xRefContainer.RememberLocationToAdd(ident, newLocation.Value, ident.RefId > 0 ? null : new CallbackForReplacedTempIdents(new CallbackHandlerForReplacedIdentsDuringLanguageConvert((IReference)label).CallbackForReplacedTempIdents), null);
                }
            }
        }



        /// <summary>
        /// Returns a list that is never null and is empty when the attributes, the instruction or
        /// its parameter info is null. Each template parameter is added only when the dictionary
        /// for its type holds its name; other types are skipped. For example, parameters
        /// Cardinality "N" and DataType "T" with only "T" in TypeTemplateDict give one value, for
        /// "T".
        /// </summary>
        private static IList<TemplateValue> GetTemplateValuesFromPartAttribute(IFLDPartAttributes partAttributes, IInstruction instruction)
        {
            IList<TemplateValue> templateValues = new List<TemplateValue>();
            if (null != partAttributes && instruction != null && instruction.TemplateParameterInfo != null)
            {
                foreach (TemplateParameter item in instruction.TemplateParameterInfo)
                {
                    switch (item.Type)
                    {
                        case TemplateType.Cardinality:
                            if (partAttributes.HasCardinalities && partAttributes.CardinalityTemplateDict.ContainsKey(item.Name))
                            {
                                templateValues.Add(new TemplateValue(item.Type, item.Name, partAttributes.CardinalityTemplateDict[item.Name]));
                            }
                            break;
                        case TemplateType.DataType:
                            if (partAttributes.HasTypes && partAttributes.TypeTemplateDict.ContainsKey(item.Name))
                            {
                                templateValues.Add(new TemplateValue(item.Type, item.Name, partAttributes.TypeTemplateDict[item.Name]));
                            }
                            break;
                        case TemplateType.Operation:
                            if (partAttributes.HasOperations && partAttributes.OperationTemplateValues.ContainsKey(item.Name))
                            {
                                templateValues.Add(new TemplateValue(item.Type, item.Name, partAttributes.OperationTemplateValues[item.Name]));
                            }
                            break;
                    }
                }
            }
            return templateValues;
        }




        /// <summary>
        /// Dispatches on the runtime type: part, wire, or reference (labels reach the reference
        /// branch). A null object is ignored, and any other type throws NetException.
        /// </summary>
        void Delete(object o, IXRefContainerForLanguageConvert xRefContainer)
        {
            if (xRefContainer == null)
                throw new System.ArgumentNullException("xRefContainer");

            if (o != null)
            {
                IFLDPart part = o as IFLDPart;
                if (part != null)
                {
                    // The comment is removed from the compile unit and CommentId is reset to 0, so
                    // the part no longer points at a deleted comment; nothing happens without a
                    // compile unit or when the id is not positive.
                    if (m_Net.Dependency.CompileUnit != null && part.CommentId > 0)
                    {
                        ((IElementCommentDictionary)m_Net.Dependency.CompileUnit).DeleteElementComment(part.CommentId);
                        part.CommentId = 0;
                    }
                    if (part.AsCallPart != null && part.AsCallPart.BlockIF != null)
                    {
                        // Block calls whose interface is a temporary ident record no deletion; the
                        // inner null test repeats the outer one.
                        if (part.AsCallPart.BlockIF != null && !m_Net.Dependency.IdentInfo.IsTemporaryIdent(part.AsCallPart.BlockIF))
                        {
                            xRefContainer.RememberLocationToDelete(part.AsCallPart.BlockIF, part.UId);
                        }
                    }
                    // Only instruction parts whose gate is an LREF gate record a deletion for the
                    // instruction interface, keyed by the part's UId.
                    if (part.Gate is IFLDLREFGate && part.AsInstructionPart != null)
                    {
                        xRefContainer.RememberLocationToDelete(part.AsInstructionPart.GenericInterface, part.UId);
                    }
                    // The part is removed only after its deletions are recorded, and the return
                    // keeps it out of the other type checks.
                    m_Net.Parts.Delete(part);
                    return;
                }
                IFLDWire wire = o as IFLDWire;
                if (wire != null)
                {
                    if (m_Net.Dependency.CompileUnit != null && wire.CommentId > 0)
                    {
                        ((IElementCommentDictionary)m_Net.Dependency.CompileUnit).DeleteElementComment(wire.CommentId);
                        wire.CommentId = 0;
                    }
                    m_Net.Wires.Delete(wire);
                    return;
                }
                IFLDReference reference = o as IFLDReference;
                if (reference != null)
                {
                    // Operand takes precedence over Ident, so at most one deletion is recorded per
                    // reference.
                    if (reference.Operand != null)
                    {
                        xRefContainer.RememberLocationToDelete(reference.Operand, reference.UId);
                    }
                    else if (reference.Ident != null)
                    {
                        xRefContainer.RememberLocationToDelete(reference.Ident, reference.UId);
                    }

                    // The object is removed from References if it is there, otherwise from Labels
                    // if it is a label there; if it is in neither, no exception is raised,
                    // although the deletion was already recorded.
                    if (m_Net.References.Contains(reference))
                    {
                        m_Net.References.Delete(reference);
                        return;
                    }
                    else if (reference is IFLDLabel && m_Net.Labels.Contains((IFLDLabel)reference))
                    {
                        m_Net.Labels.Delete((IFLDLabel)reference);
                        return;
                    }

                }
                else
                {
                    // Reached only for a non-null object that is neither part, wire nor reference.
                    throw new NetException("Unknown object type ");
                }

            }
        }



    }
}
