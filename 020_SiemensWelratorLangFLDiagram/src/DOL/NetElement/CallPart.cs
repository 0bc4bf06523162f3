/*
 * Models a call to another block inside a net, holding the callee's interface, a reference to the
 * called code block and, for FB/SFB callees, a reference to the instance data block.
 * GetFldReferenceFromNode fills these from a tree node. Expand then turns the interface's
 * parameter list into one CREF pin per parameter, and ToTree rebuilds tree nodes from the stored
 * references. The migration and net-update interface members expose the same two references and
 * pass update work to UpdateElementHelper and PartAttributes. Expand throws unless an interface
 * was set first, either through GetFldReferenceFromNode or through the BlockIF setter.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using STD = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
using HandleConstantUpdateToCorrectType = Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType.HandleConstantUpdateToCorrectType;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;

/// <summary>
/// This is the source reference to a (S)FB/(S)FC call.
/// The BlockInterfaceInfo is required to create the pins
/// for the parameters of the called block.
/// </summary>
class CallPart : Part, VELVOTROMigrationCallPart, ICallPartForGraph, IFLDCallPart, INetDebugInformationProvider, IFLDNetUpdateCallPart
{
    private IFLDReference m_CodeBlock = null;
    private IFLDReference m_DataBlock = null;
    private IIdent m_tempForFormalQOutput = null;

    public CallPart(int iPart) : base(iPart) { }

    /// <summary>
    /// Kept in PartAttributes rather than in a field of this class, so this property and
    /// GetFldReferenceFromNode read and write the same value.
    /// </summary>
    public IBlockInterfaceInfo BlockIF
    {
        get
        {
            return PartAttributes.BlockIF;
        }
        set
        {
            PartAttributes.BlockIF = value;
        }
    }

    public IFLDReference CodeBlock { get => m_CodeBlock; set => m_CodeBlock = value; }
    public IFLDReference DataBlock { get => m_DataBlock; set => m_DataBlock = value; }
    public override bool IsCall { get { return true; } }
    /// <summary>
    /// Marks this part as a call that is not an LREF call.
    /// </summary>
    public override bool IsLREFCall { get { return false; } }

    public IIdent TempForFormalQOutput
    {
        get
        {
            return m_tempForFormalQOutput;
        }
        set
        {
            m_tempForFormalQOutput = value;
        }
    }

    /// <summary>
    /// Requires node.First to carry an IBlockInterfaceInfo ident and node itself to carry an FLD
    /// reference; otherwise a PartException is thrown and nothing is stored.
    /// </summary>
    public override void GetFldReferenceFromNode(IFLDNode node)
    {
        if (node.First != null && node.First.TreeReference != null && node.First.TreeReference.Ident is IBlockInterfaceInfo &&
            node.TreeReference != null && node.TreeReference.FLDRef != null)
        {
            PartAttributes.BlockIF = node.First.TreeReference.Ident as IBlockInterfaceInfo;

            // The node's reference becomes CodeBlock only when its ident is a code-block operand;
            // otherwise CodeBlock keeps its earlier value.
            if (node.TreeReference.Ident is ICodeBlockOperand)
            {
                CodeBlock = node.TreeReference.FLDRef;
            }

            if ((node.First != null) && (node.First.Right != null) && (node.First.Right.TreeReference != null) && (node.First.Right.TreeReference.FLDRef != null))
            {
                IIdent ident = node.First.Right.TreeReference.FLDRef.Ident;
            }

            // For FC/SFC callees DataBlock is left unchanged. FLDRef is not checked here, so
            // DataBlock can be set to null.
            if (PartAttributes.BlockIfIsFbOrSFb() && (node.First.Right != null) && (node.First.Right.TreeReference != null))
            {
                DataBlock = node.First.Right.TreeReference.FLDRef;
            }
        }
        else
            throw new PartException("We found a call with out a block interface. That can't be!");
    }

    /// <summary>
    /// This expands the part. For a call it adds a CREF pin
    /// for every parameter of the callee.
    /// </summary>
    public override bool Expand()
    {
        // The pins are generated from the interface's parameter list, so there is nothing to
        // expand without it.
        if (BlockIF == null)
        {
            throw new PartException("This CallPart can not be expanded/we can't generate the pins because we don't have the BlockInterfaceInfo ident.");
        }

        base.Expand();

        // With a null or empty parameter list, no pins are added and the V connection stays where
        // it is.
        if (BlockIF.BlockParameterInfos != null && BlockIF.BlockParameterInfos.Count > 0)
        {
            // The V connection is taken out before the parameter pins are created and re-added
            // with Push once the loop has run.
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> conns = Connections;
            IFLDPartConnection cConn;
            conns.TryGetValue(PinID.Get(STD.V), out cConn);
            conns.Remove(PinID.Get(STD.V));

            // Pin numbers are one-based. With three parameters, BlockParameterInfos[0..2] become
            // INPUT_PARAM pins 1, 2 and 3.
            for (int i = 0; i < BlockIF.BlockParameterInfos.Count; i++)
            {
                IBlockParameterInfo param = BlockIF.BlockParameterInfos[i];

                //Create a new CREF Pin for the parameter into the hashtable
                IFLDPinInstance p = new CREFPin(new NumberedPinID(STD.INPUT_PARAM, i + 1), true, param);
                p.Family = Gate.Family;
                //Create the connection of the pin and attach it to this part
                IFLDPartConnection c = PartBuilder.GetOrCreateConnection(p.UId);
                // Binds the new pin to this part through a connection obtained from PartBuilder by
                // the pin's UId.
                c.Set(this, p);
            }

            conns.Push(cConn);
        }
        return true;
    }

    /// <summary>
    /// Sets the code block on the current node and prepends the block interface contact.
    /// For a (S)FB call it creates a contact node for the data block and appends it.
    /// </summary>
    public virtual IFLDNode ToTree(IFLDNode current, IFLDPartConnection con, ref IFLDNode node)
    {
        if (current == null) { throw new ArgumentNullException("current"); }
        if (con == null) { throw new ArgumentNullException("con"); }

        // The tree of current is expected to implement IFLDFldToTree, since its Net supplies the
        // dependencies used below.
        IFLDFldToTree fldToTreeDir = current.Tree as IFLDFldToTree;
        IFLDNet fldNet = fldToTreeDir.Net;

        // Instruction-style call parts only resolve the callee type and add no nodes, so node is
        // returned exactly as it was passed in.
        if (this is IFLDInstructionPart)
        {
            if (BlockIF != null)
            {
                IBaseIdentManager identManager = fldNet.Dependency.IdentManager;

                fldNet.Dependency.IdentInfo.GetCalleeType(identManager, BlockIF);
            }
        }
        else
        {
            //Code Block
            current.SetFLDRef(CodeBlock);
            // The code block becomes current's reference, and a contact child holding the
            // interface is placed before current's existing sons.
            current.AddFldPart(CodeBlock);
            IFLDNode child = new Node(current.Tree);
            child.SetIdent(BlockIF, false, false, fldNet);
            child.GateType = GateTypeInternal.Contact;
            current.PrependSon(child);

            // Uses current's reference, which is the CodeBlock just set.
            fldToTreeDir.CopyDIToNode(current, current.TreeReference.FLDRef);

            //Data Block
            if (PartAttributes.BlockIfIsFbOrSFb())
            {
                // For FB/SFB callees a new contact node for the instance data block is written to
                // node, takes its visibility from con, and is appended after current's other sons.
                node = fldToTreeDir.NewNode(GateTypeInternal.Contact, FamilyType.Contact);

                // Without a DataBlock the node is still appended, but it carries no reference.
                if (DataBlock != null)
                {
                    node.SetFLDRef(DataBlock);       //set DB as Fld Reference of node
                    node.AddFldPart(DataBlock);
                }

                node.Visible = con.Visible;

                current.AppendSon(node);
            }
        }
        return node;
    }


    /// <summary>
    /// Only EN, ENO and V count as part pins, so every generated parameter pin returns false.
    /// </summary>
    public bool IsPartPin(IFLDPinInstance pin)
    {
        IFLDPartConnectionInternalUId pinid = pin.UId;
        switch (pinid.Name)
        {
            case STD.EN:
            case STD.ENO:
            case STD.V:
                {
                    return true;
                }
            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Compares the lower-cased name, so "ENO" matches. Unlike the pin overload, this form accepts
    /// "gate" rather than V. A null string throws from ToLowerInvariant.
    /// </summary>
    public bool IsPartPin(string pinstr)
    {
        string lower = ToLowerInvariant(pinstr);

        switch (lower)
        {
            case "en":
                {
                    return true;
                }
            case "eno":
                {
                    return true;
                }
            case "gate":
                {
                    return true;
                }
            default:
                {
                    return false;
                }
        }
    }

    private string ToLowerInvariant(string source)
    {
        return source.ToLowerInvariant();
    }

    // VELVOTROMigrationCallPart members:

    VELVOTROMigrationReference VELVOTROMigrationCallPart.CodeBlock
    {
        // The explicit casts throw InvalidCastException when the stored reference is not a
        // VELVOTROMigrationReference; null passes through.
        get { return (VELVOTROMigrationReference)CodeBlock; }
    }

    VELVOTROMigrationReference VELVOTROMigrationCallPart.InstanceData
    {
        get { return (VELVOTROMigrationReference)DataBlock; }
    }

    CrossRefLocation VELVOTROMigrationCallPart.GetExpectedXRefLocation()
    {

        // The creator is built from the compile unit's RefID and the net.
        FLDXRefLocationCreator crefCreator = new FLDXRefLocationCreator(Net.Dependency.CompileUnit.RefID, Net, Net.Dependency.CompileUnit);

        CrossRefLocation? tmplocation = crefCreator.TryGetNewLocation((IFLDCallPart)this);

        // When no new location is found, the fallback uses this part's UId with the compile unit's
        // RefID as NetId.
        if (tmplocation == null)
        {
            return new CrossRefLocation() { UId = UId, NetId = Net.Dependency.CompileUnit.RefID };
        }
        else
        {
            return tmplocation.Value;
        }

    }

    // IFLDNetUpdateCallPart members:
    IFLDNetUpdateReference IFLDNetUpdateCallPart.CodeBlock
    {
        // Both directions use explicit casts, so the setter accepts only objects that also
        // implement IFLDReference.
        get => (IFLDNetUpdateReference)CodeBlock;
        set => CodeBlock = (IFLDReference)value;
    }

    IFLDNetUpdateReference IFLDNetUpdateCallPart.DataBlock
    {
        get => (IFLDNetUpdateReference)DataBlock;
        set => DataBlock = (IFLDReference)value;
    }

    void IFLDNetUpdateCallPart.SetUIdOfCodeBlockAndDataBlockReference(int datablockUId, int codeblockUId)
    {
        // Passes the data block UId before the code block UId, matching the parameter order of
        // this method.
        UpdateElementHelper.SetUIdOfCodeBlockAndDataBlockReference(this, datablockUId, codeblockUId);
    }

    /// <inheritdoc/>
    void IFLDNetUpdateCallPart.UpdateOperandTypeOfConstants(IFLDUpdateOperandTypeOfConstants updateOperandTypeOfConstantsHelper, out bool elementChanged)
    {
        // A null helper throws. Otherwise the helper gets only this part together with a delegate
        // that reparses constant value strings, and reports through elementChanged whether
        // anything changed.
        if (updateOperandTypeOfConstantsHelper == null)
        {
            throw new ArgumentNullException(nameof(updateOperandTypeOfConstantsHelper));
        }
        updateOperandTypeOfConstantsHelper.UpdateOperandTypeOfConstants(new IFLDPart[] { this }, new HandleConstantUpdateToCorrectType(updateOperandTypeOfConstantsHelper.CreateConstantWithCorrectTypeReparseValueString), out elementChanged);
    }

    /// <summary>
    /// These explicit members add no logic and delegate to PartAttributes or UpdateElementHelper.
    /// </summary>
    bool IFLDNetUpdateCallPart.BlockIfIsFcOrSFc()
    {
        return this.PartAttributes.BlockIfIsFcOrSFc();
    }
    bool IFLDNetUpdateCallPart.BlockIfIsFbOrSFb()
    {
        return this.PartAttributes.BlockIfIsFbOrSFb();
    }
    bool IFLDNetUpdateCallPart.UpdateBlockInterface(IBlockInterfaceInfo blockInterfaceInfoToUpdate)
    {
        return UpdateElementHelper.UpdateBlockInterface(this, blockInterfaceInfoToUpdate);
    }
    bool IFLDNetUpdateCallPart.UpdateCodeBlock(ITypeOperand typeOperandToUpdate)
    {
        return UpdateElementHelper.UpdateCodeBlock(this, typeOperandToUpdate);
    }
    bool IFLDNetUpdateCallPart.DeleteDataBlock()
    {
        return UpdateElementHelper.DeleteDataBlock(this);
    }

    public override string PartName
    {
        get
        {
            // Shows the called code block's display name when it is known, and falls back to the
            // base name otherwise.
            if (this.CodeBlock != null)
            {
                return CodeBlock.DisplayName;
            }
            return base.PartName;
        }
    }
}
