using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper
{
    /// <summary>
    /// NetBuilder
    /// </summary>
    internal class NetBuilderHelper : IFLDLanguageConvertNetBuilderHelper, IFLDNetBuilderHelper
    {
        #region Attributes

        private IFLDNet m_Net;

        #endregion

        internal NetBuilderHelper(Net net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            m_Net = net;
        }

        #region Properties

        /// <summary>
        /// Net
        /// </summary>
        private IFLDNet Net
        {
            get { return m_Net; }
        }

        /// <summary>
        /// Parts
        /// </summary>
        private IFLDDictionary<int, IFLDPart> Parts
        {
            get { return Net.Parts; }
        }

        /// <summary>
        /// Label
        /// </summary>
        private IFLDDictionary<int, IFLDLabel> Labels
        {
            get { return Net.Labels; }
        }

        /// <summary>
        /// Wires, Uid of the wire is the key
        /// </summary>
        private IFLDDictionary<int, IFLDWire> Wires
        {
            get { return Net.Wires; }
        }

        /// <summary>
        /// References
        /// </summary>
        private IFLDDictionary<int, IFLDReference> References
        {
            get { return Net.References; }
        }

        /// <summary>
        /// Compile unit ref id
        /// </summary>
        private int CompileUnitRefId
        {
            get { return Net.Dependency.CompileUnit.RefID; }
        }

        /// <summary>
        /// Compile unit
        /// </summary>
        private ICompileUnit CompileUnit
        {
            get { return Net.Dependency.CompileUnit; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// retrieves a new uid for a new element
        /// </summary>
        /// <returns>the new uid</returns>
        private int GetNewUID()
        {
            return Net.NextUID();
        }

        /// <summary>
        /// All elements will be created with this layer object
        /// </summary>
        /// <returns>default layer object</returns>
        private static IFLDLayer GetDefaultLayerObject()
        {
            return new Layer(Layer.Default);
        }

        #endregion

        #region IFLDNetBuilderHelper Members

        #region Create

        #region Gate Creation Methods

        /// <summary>
        /// creates a part for a boolean logic gate (GateTypeInternal.A, O or X) and sets the number of inputs
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">one of GateTypeInternal.A, O, X</param>
        /// <param name="numberOfInputs">the number of inputs</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDPart CreatePartForBooleanLogic(int? uId, GateTypeInternal gateType, int numberOfInputs, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (gateType < GateTypeInternal.A || gateType > GateTypeInternal.X)
            {
                throw new ArgumentException("Only the following gate types are valid: A, O, X. But the gate type was: " + gateType.ToString(), "gateType");
            }

            // An A gate accepts a single input, but O and X need at least two. So A with 1 input
            // is accepted, while O with 1 input or A with 0 inputs throws.
            if (((gateType == GateTypeInternal.A) && (numberOfInputs <= 0)) || (((gateType == GateTypeInternal.O) || (gateType == GateTypeInternal.X)) && (numberOfInputs <= 1)))
            {
                throw new ArgumentException("The number of inputs has to be >= 2 for O and X and >= 1 for A. But the number of inputs is: " + numberOfInputs.ToString(), "numberOfInputs");
            }

            // Validation passes only for gate types that fall in the ordinal range A..X of
            // GateTypeInternal, so this check and the input rule below depend on the enum order.
            Part part = (Part)this.CreatePart(uId, gateType, addMode, addIndex);

            // The input count is written into the part template that is tied to the In meta pin.
            // Expand then creates one pin per input, so a value of 3 gives pins for three inputs.
            string templateName = part.AccessHelper.GetTemplateAssociatedWithMetaPin(TemplateType.PartTemplate, PinNames.In);
            part.PartBuilder.SetTemplateValue(TemplateType.PartTemplate, templateName, numberOfInputs.ToString());

            // Pins only exist once Expand has run. If Expand fails, the part has already been
            // created by CreatePart, and it is not removed here before the exception is thrown.
            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a part for a move and sets the number of outputs
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">GateTypeInternal.Move</param>
        /// <param name="numberOfOutputs">the number of outputs</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDPart CreatePartForMove(int? uId, GateTypeInternal gateType, int numberOfOutputs, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (gateType != GateTypeInternal.Move)
            {
                throw new ArgumentException("Only the following gate types are valid: Move. But the gate type was: " + gateType.ToString(), "gateType");
            }

            // Zero or negative outputs throw. Even though the message text talks about inputs, the
            // value checked here is numberOfOutputs.
            if (numberOfOutputs < 1)
            {
                throw new ArgumentException("The number of inputs has to be >= 1 for move. But the number of inputs is: " + numberOfOutputs.ToString(), "numberOfOutputs");
            }

            Part part = (Part)this.CreatePart(uId, gateType, addMode, addIndex);

            // A move is sized through the template tied to the Out meta pin, not the In pin. With
            // numberOfOutputs = 2, Expand creates two output pins.
            string templateName = part.AccessHelper.GetTemplateAssociatedWithMetaPin(TemplateType.PartTemplate, PinNames.Out);
            part.PartBuilder.SetTemplateValue(TemplateType.PartTemplate, templateName, numberOfOutputs.ToString());

            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a part for a return gate
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">one of GateTypeInternal.Return, ReturnFalse, ReturnTrue, ReturnValue </param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDPart CreatePartForReturn(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (gateType != GateTypeInternal.Return && gateType != GateTypeInternal.ReturnFalse && gateType != GateTypeInternal.ReturnTrue && gateType != GateTypeInternal.ReturnValue)
            {
                throw new ArgumentException("Only the following gate types are valid: Return, ReturnFalse, ReturnTrue, ReturnValue. But the gate type was: " + gateType.ToString(), "gateType");
            }

            // No template value is set here, so Expand builds the default pin set that the gate
            // defines for each return variant.
            Part part = (Part)this.CreatePart(uId, gateType, addMode, addIndex);

            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a part for a not gate
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">GateTypeInternal.Not</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDPart CreatePartForNot(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (gateType != GateTypeInternal.Not)
            {
                throw new ArgumentException("Only the following gate types are valid: Not. But the gate type was: " + gateType.ToString(), "gateType");
            }

            Part part = (Part)this.CreatePart(uId, gateType, addMode, addIndex);

            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a part for compare contact
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">one of GateTypeInternal.eq, ne, le, lt, ge, gt</param>
        /// <param name="compareOperandType">the compare type</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDPart CreatePartForCompareContact(int? uId, GateTypeInternal gateType, ISplSwType compareOperandType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // The valid range is the ordinal span eq..gt of GateTypeInternal, so comparison types
            // have to stay contiguous in the enum.
            if (gateType < GateTypeInternal.eq || gateType > GateTypeInternal.gt)
            {
                throw new ArgumentException("Only the following gate types are valid: eq, ne, le, lt, ge, gt. But the gate type was: " + gateType.ToString(), "gateType");
            }

            Part part = (Part)this.CreatePart(uId, gateType, addMode, addIndex);

            // Only the value type template of the first In pin is set, using the type name. Expand
            // then gives the compare pins that type. A null compareOperandType throws here, at a
            // point where the part already exists.
            string templateName = part.AccessHelper.GetTemplateAssociatedWithMetaPin(TemplateType.ValueTypeTemplate, PinNames.In, 1);
            part.PartBuilder.SetTemplateValue(TemplateType.ValueTypeTemplate, templateName, compareOperandType.Name);

            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a call part
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">GateTypeInternal.CallBox</param>
        /// <param name="blockInterface">block interface</param>
        /// <param name="instance">FunctionBlock instance</param>
        /// <param name="callee">callee</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        /// <exception cref="ArgumentException">if the gate type rule is violated</exception>
        public IFLDCallPart CreatePartForCallPart(int? uId, GateTypeInternal gateType, IBlockInterfaceInfo blockInterface, IFLDReference instance, IFLDReference callee, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (gateType != GateTypeInternal.CallBox)
            {
                throw new ArgumentException("Only the following gate types are valid: CallBox. But the gate type was: " + gateType.ToString(), "gateType");
            }
            // instance is not checked, so a call can be created with a null DataBlock. callee and
            // its Ident, however, are required.
            if (blockInterface == null)
            {
                throw new ArgumentNullException("blockInterface");
            }
            if (callee == null)
            {
                throw new ArgumentNullException("callee");
            }
            if (callee.Ident == null)
            {
                throw new ArgumentException("callee.Ident must not be null", "callee");
            }

            // The block references and the interface are assigned before Expand, because Expand
            // builds the call pins from BlockIF.
            IFLDCallPart part = (IFLDCallPart)this.CreatePart(uId, gateType, addMode, addIndex);
            part.CodeBlock = callee;
            part.DataBlock = instance;
            part.BlockIF = blockInterface;

            if (!part.Expand())
            {
                throw new PartException("the expand did not work");
            }

            return part;
        }

        /// <summary>
        /// creates a part and a default PartAttributes object which can be changed and overrides
        /// the existing PartAttributes
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gateType">type of the part</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        public IFLDPart CreatePart(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // An explicit uid is used as given. Without one, the net hands out the next uid. In
            // both cases a clash with an existing part throws before anything else is created.
            int uidToUse = (uId.HasValue) ? uId.GetValueOrDefault() : GetNewUID();
            if (Parts.ContainsKey(uidToUse))
            {
                throw new ArgumentException("UID is already used by a already existing part.", "uId");
            }

            // get gate for this gate type
            var gate = Net.Dependency.GateLib.Get(gateType);

            // create the part
            Part part = (Part)gate.CreatePart(Net, uidToUse);

            // A gate may already supply attributes. Defaults from the gate are created only when
            // it does not.
            if (part.PartAttributes == null)
            {
                part.PartAttributes = gate.NewPartAttributes(Net, uidToUse);
            }

            part.Net = Net;

            // Append needs no work, since the part is already in place. Prepend and Insert move it
            // only when it is not already at the target index.
            switch (addMode)
            {
                case ElementAddMode.Prepend:
                {
                    if (part.PartIndexInNetPartsList != 0)
                    {
                        Parts.MoveElementToIndex(0, part);
                    }
                    break;
                }

                // addIndex is used as it is. The default of -1 is only meaningful for Append, so
                // callers that choose Insert must pass a real index.
                case ElementAddMode.Insert:
                {
                    if (part.PartIndexInNetPartsList != addIndex)
                    {
                        Parts.MoveElementToIndex(addIndex, part);
                    }
                    break;
                }

                case ElementAddMode.Append:
                default:
                    break;
            }

            // Every new element gets a fresh default layer object rather than a shared instance.
            part.Layer = GetDefaultLayerObject();

            return part;
        }

        /// <summary>
        /// creates a label for the net with the given uid
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>new reference object with the given uid</returns>
        /// <exception cref="System.ArgumentException">if there were already a reference object with the given uid</exception>
        public IFLDReference CreateLabel(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // Labels get their own uid check against Labels only. A uid used by a part or a wire
            // is not rejected here.
            int uidToUse = (uId.HasValue) ? uId.GetValueOrDefault() : GetNewUID();
            if (Net.Labels.ContainsKey(uidToUse))
            {
                throw new ArgumentException("UID is already used by a already existing label.", "uId");
            }

            // A label is a Reference object stored in the Labels collection. This is why
            // TryDelete(IFLDReference) also looks in Labels.
            Reference reference = new Reference(uidToUse);
            reference.Net = Net;

            // An addMode outside Append, Prepend and Insert falls through with no case, so the
            // label is never added, yet it is still returned.
            switch (addMode)
            {
                case ElementAddMode.Append:
                {
                    Labels.Add(reference);
                    break;
                }
                case ElementAddMode.Prepend:
                {
                    Labels.Insert(reference, 0);
                    break;
                }
                case ElementAddMode.Insert:
                {
                    Labels.Insert(reference, addIndex);
                    break;
                }
            }

            reference.Layer = GetDefaultLayerObject();

            return reference;
        }

        /// <summary>
        /// creates a wire for the net with the given uid
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>new wire object with the given uid</returns>
        /// <exception cref="System.ArgumentException">if there were already a wire object with the given uid</exception>
        public IFLDWire CreateWire(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // The uid check only looks at Wires. The duplicate message mentions a part, but the
            // clash is with a wire.
            int uidToUse = (uId.HasValue) ? uId.GetValueOrDefault() : GetNewUID();
            if (Wires.ContainsKey(uidToUse))
            {
                throw new ArgumentException("UID is already used by a already existing part.", "uId");
            }

            Wire wire = new Wire(uidToUse);
            wire.Net = Net;

            // An unknown addMode leaves the wire out of Wires while it is still returned, just as
            // with labels and references.
            switch (addMode)
            {
                case ElementAddMode.Append:
                {
                    Wires.Add(wire);
                    break;
                }
                case ElementAddMode.Prepend:
                {
                    Wires.Insert(wire, 0);
                    break;
                }
                case ElementAddMode.Insert:
                {
                    Wires.Insert(wire, addIndex);
                    break;
                }
            }

            wire.Layer = GetDefaultLayerObject();

            return wire;
        }

        /// <summary>
        /// creates a reference for the net with the given uid
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>new reference object with the given uid</returns>
        /// <exception cref="System.ArgumentException">if there were already a reference object with the given uid</exception>
        public IFLDReference CreateReference(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // The uid is checked only against References. Labels are not searched, even though
            // labels are also Reference objects.
            int uidToUse = (uId.HasValue) ? uId.GetValueOrDefault() : GetNewUID();
            if (References.ContainsKey(uidToUse))
            {
                throw new ArgumentException("UID is already used by a already existing part.", "uId");
            }

            Reference reference = new Reference(uidToUse);
            reference.Net = Net;

            switch (addMode)
            {
                case ElementAddMode.Append:
                {
                    References.Add(reference);
                    break;
                }
                case ElementAddMode.Prepend:
                {
                    References.Insert(reference, 0);
                    break;
                }
                case ElementAddMode.Insert:
                {
                    References.Insert(reference, addIndex);
                    break;
                }
            }

            reference.Layer = GetDefaultLayerObject();

            return reference;
        }

        #endregion

        #region Delete

        /// <summary>
        /// deletes the reference object from the net with the given uid
        /// </summary>
        /// <param name="reference">reference object to delete</param>
        /// <param name="deleteIdentXRef">deletes the location of ident or operand with compileUnitRefId and uid for the IDENT and OPERAND XREF (deprecated, do not use)</param>
        /// <param name="unconnect">if true all connection will be removed, so the part will standalone</param>
        /// <exception cref="NetException">if the deletion of the reference was not successful</exception>
        public void Delete(IFLDReference reference, bool deleteIdentXRef = true, bool unconnect = true)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            // This is the throwing form of TryDelete. A reference that is in neither References
            // nor Labels causes a NetException.
            if (!TryDelete(reference, deleteIdentXRef, unconnect))
            {
                throw new NetException("deleting the reference was not sucessfull");
            }
        }

        /// <summary>
        /// deletes the reference object from the net with the given uid
        /// </summary>
        /// <param name="reference">reference object to delete</param>
        /// <param name="deleteIdentXRef">deletes the location of ident or operand with compileUnitRefId and uid for the IDENT and OPERAND XREF (deprecated, do not use)</param>
        /// <param name="unconnect">if true all connection will be removed, so the part will standalone</param>
        /// <returns>true if the reference was deleted, otherwise false</returns>
        public bool TryDelete(IFLDReference reference, bool deleteIdentXRef = true, bool unconnect = true)
        {
            bool success = false;

            if (reference != null)
            {
                // The element is processed only if this net owns it, as a reference or as a label.
                // A foreign or already deleted element leaves everything unchanged and returns
                // false.
                if (References.Contains(reference) || ((reference is IFLDLabel) && Labels.Contains((IFLDLabel)reference)))
                {
                    // Cross-reference entries are keyed by compile unit RefID plus the element
                    // uid. An operand takes precedence, so the ident location is removed only when
                    // there is no operand.
                    if (deleteIdentXRef)
                    {
                        if (reference.Operand != null)
                        {
                            reference.Operand.DeleteLocation(CompileUnitRefId, reference.UId);
                        }
                        else if (reference.Ident != null)
                        {
                            reference.Ident.DeleteLocation(CompileUnitRefId, reference.UId);
                        }
                    }

                    // The reference is detached from its wire before removal, so the wire does not
                    // keep pointing at an element that is gone. If unconnect is false, that link
                    // is left to the caller.
                    if (unconnect)
                    {
                        if (reference.Wire != null)
                        {
                            reference.Wire.WireBuilder.Remove(reference);
                        }
                    }

                    // Membership is checked again because a label sits in Labels and not in
                    // References. The first matching collection decides which one the element is
                    // removed from.
                    if (References.Contains(reference))
                    {
                        References.Delete(reference);
                        success = true;
                    }
                    else if ((reference is IFLDLabel) && Labels.Contains((IFLDLabel)reference))
                    {
                        Labels.Delete((IFLDLabel)reference);
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// deletes a wire from the net
        /// </summary>
        /// <param name="wire">wire objecty to delete</param>
        /// <param name="deleteLinkedCommentId">if the wire is connected to a comment, the comment will be deleted if this is true</param>
        /// <param name="unconnect">if true all connection will be removed, so the connected elements will standalone</param>
        /// <exception cref="NetException">if the deletion of the wire was not successful</exception>
        public void Delete(IFLDWire wire, bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }

            // This is the throwing form. A null wire gives ArgumentNullException, and a wire this
            // net does not own gives NetException.
            if (!TryDelete(wire, deleteLinkedCommentId, unconnect))
            {
                throw new NetException("deleting the wire was not sucessfull");
            }
        }

        /// <summary>
        /// deletes a wire from the net
        /// </summary>
        /// <param name="wire">wire objecty to delete</param>
        /// <param name="deleteLinkedCommentId">if the wire is connected to a comment, the comment will be deleted if this is true</param>
        /// <param name="unconnect">if true all connection will be removed, so the connected elements will standalone</param>
        /// <returns>true if the wire was deleted, otherwise false</returns>
        public bool TryDelete(IFLDWire wire, bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            bool success = false;

            if (wire != null && Wires.Contains(wire))
            {
                // A CommentId of 0 or less means no element comment. The id is reset to 0
                // afterwards, so a later delete or reuse of this wire object does not delete the
                // comment twice.
                if (deleteLinkedCommentId && CompileUnit != null && wire.CommentId > 0)
                {
                    CompileUnit.DeleteElementComment(wire.CommentId);

                    wire.CommentId = 0;
                }

                if (unconnect && wire.AccessHelper.ConnectionCount > 0)
                {
                    // The connections are copied with ToList first, because Remove changes the
                    // wire's connection collection while the loop runs over it.
                    foreach (var partConnection in wire.AccessHelper.GetConnections().ToList())
                    {
                        wire.WireBuilder.Remove(partConnection);
                    }
                }

                Wires.Delete(wire);
                // This only clears the local parameter. The caller's reference to the wire is not
                // affected.
                wire = null;

                success = true;
            }

            return success;
        }

        /// <summary>
        /// deletes a part from the net
        /// </summary>
        /// <param name="part">the part that should be removed</param>
        /// <param name="deleteIdentXRef">deletes the location of ident with compileUnitRefId and uid for the IDENT XREF for a call part or pou</param>
        /// <param name="deleteLinkedCommentId">if the part is connected to a comment, the comment will be deleted if this is true</param>
        /// <param name="unconnect">if true all connection will be removed, so the connected elements will standalone</param>
        /// <exception cref="NetException">if the deletion of the part was not successful</exception>
        public void Delete(IFLDPart part, bool deleteIdentXRef = true, bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            // This is the throwing form. A null part gives ArgumentNullException, and a part that
            // is not in Parts gives NetException.
            if (!TryDelete(part, deleteIdentXRef, deleteLinkedCommentId, unconnect))
            {
                throw new NetException("deleting the part was not sucessfull");
            }
        }

        /// <summary>
        /// deletes a part from the net
        /// </summary>
        /// <param name="part">the part that should be removed</param>
        /// <param name="deleteIdentXRef">deletes the location of ident with compileUnitRefId and uid for the IDENT XREF for a call part or pou</param>
        /// <param name="deleteLinkedCommentId">if the part is connected to a comment, the comment will be deleted if this is true</param>
        /// <param name="unconnect">if true all connection will be removed, so the connected elements will standalone</param>
        /// <returns>true if the part was deleted, otherwise false</returns>
        public bool TryDelete(IFLDPart part, bool deleteIdentXRef = true, bool deleteLinkedCommentId = true, bool unconnect = true)
        {
            bool success = false;

            if (part != null && Parts.Contains(part))
            {
                // As with wires, the element comment is deleted only for a positive id, and the
                // part's id is cleared to 0 afterwards.
                if (deleteLinkedCommentId && CompileUnit != null && part.CommentId > 0)
                {
                    CompileUnit.DeleteElementComment(part.CommentId);

                    part.CommentId = 0;
                }

                if (deleteIdentXRef)
                {
                    // Only call parts with a block interface have an ident entry in the cross
                    // reference. Temporary idents never had one, so their location is not deleted.
                    if ((part.AsCallPart != null) && (part.AsCallPart.BlockIF != null))
                    {
                        // temporary idents are not entered into the cross reference
                        if ((part.AsCallPart.BlockIF == null) || !Net.Dependency.IdentInfo.IsTemporaryIdent(part.AsCallPart.BlockIF))
                        {
                            part.AsCallPart.BlockIF.DeleteLocation(CompileUnitRefId, part.UId);
                        }
                    }
                    // Instruction parts record their location on the generic interface, but only
                    // when the gate is an LREF gate.
                    if (part.Gate is IFLDLREFGate && part.AsInstructionPart != null && part.AsInstructionPart.GenericInterface != null)
                    {
                        part.AsInstructionPart.GenericInterface.DeleteLocation(CompileUnitRefId, part.UId);
                    }
                }

                if (unconnect)
                {
                    // Each connection is detached from its wire before the part leaves Parts.
                    // Connections without a wire are skipped. Unlike the wire case, the loop runs
                    // over GetConnections directly, without a copy.
                    foreach (var partConnection in part.AccessHelper.GetConnections())
                    {
                        if (partConnection.Wire != null)
                        {
                            partConnection.Wire.WireBuilder.Remove(partConnection);
                        }
                    }
                }

                Parts.Delete(part);
                part = null;

                success = true;
            }

            return success;
        }

        #region Expand stuff

        /// <summary>
        /// creates a part and a default PartAttributes object which can be changed and overrides
        /// the existing PartAttributes
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="instruction">the assigned ident info must be a CompilerDomainElement</param>
        /// <param name="addMode">determines where the element should be placed in the collection</param>
        /// <param name="addIndex">the position in the collection if addMode == Insert</param>
        /// <returns>the new created part</returns>
        public IFLDInstructionPart CreatePartForInstructionPart(int? uId, IInstruction instruction, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }

            // Instruction parts bypass the gate library. The uid rule is the same as in
            // CreatePart: an explicit uid must not already be in Parts.
            int uidToUse = (uId.HasValue) ? uId.GetValueOrDefault() : GetNewUID();
            if (Parts.ContainsKey(uidToUse))
            {
                throw new ArgumentException("UID is already used by a already existing part.", "uId");
            }

            // create the part
            PolymorphicPart part = new PolymorphicPart(uidToUse);

            // set the default part attributes
            part.PartAttributes = new PolymorphicPartAttributes(m_Net, null, uidToUse);

            part.Net = m_Net;

            // The instruction supplies both the generic interface and the RefId, so the part is
            // tied to that instruction.
            part.GenericInterface = instruction;
            part.RefId = instruction.RefId;
    
            // Unlike CreatePart, the part is added to the collection here. An unknown addMode
            // leaves it out of Parts while it is still returned.
            switch (addMode)
            {
                case ElementAddMode.Append:
                {
                    Parts.Add(part);
                    break;
                }
                case ElementAddMode.Prepend:
                {
                    Parts.Insert(part, 0);
                    break;
                }
                case ElementAddMode.Insert:
                {
                    Parts.Insert(part, addIndex);
                    break;
                }
            }

            part.Layer = GetDefaultLayerObject();

            return (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDInstructionPart)part;
        }
        #endregion
        #endregion

        #endregion

        #region IFLDLanguageConvertNetBuilderHelper Members

        /// <summary>
        /// same as CreatePart, but on failure it throws an ArgumentException
        /// </summary>
        /// <param name="uId">UID</param>
        /// <param name="gate">opertype</param>
        /// <param name="partAttributes">part attributes</param>
        /// <returns>the new created part</returns>
        IFLDPart IFLDLanguageConvertNetBuilderHelper.CreatePart(int uId, IFLDGate gate, IFLDPartAttributes partAttributes)
        {
            // Zero and negative uids throw, so valid uids start at 1, even though the message says
            // ">= 0".
            if (uId <= 0)
            {
                throw new ArgumentException("uId has to be >= 0, but it was " + uId.ToString(), "uId");
            }
            if (Parts.ContainsKey(uId))
            {
                throw new ArgumentException("UId (" + uId.ToString() + ") already exists as part.", "uId");
            }
            if (gate == null)
            {
                throw new ArgumentNullException("gate");
            }
            if (partAttributes == null)
            {
                throw new ArgumentNullException("partAttributes");
            }

            // The gate receives Parts through a ref parameter. A local copy of the property value
            // is needed because a property cannot be passed by ref.
            var dummyExistingParts = Parts;
            return gate.CreatePart(uId, Net, ref dummyExistingParts, partAttributes);
        }

        #endregion
    }
    #endregion
}
