/*
 * Keeps one operand of a tree node and ties it to an FLD reference or label in the net (by UId),
 * an AWL reference and statement (by UId), an ident and a wire. The three constructors start from
 * an AWL reference, from an FLD reference, or from a bare ident. The FLD element is not stored;
 * FLDRef looks it up again in the net on each read. CreateFLDRefFromAwlRef builds the FLD element
 * in the net when it does not exist yet. CreateAwlRefFromIdent writes the ident into an AWL
 * statement and sets the statement's validity from the FLD element's ident state. The first ident
 * that is set wins, because SetFLDRef and SetAWLRef only fill it while it is still null.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Siemens.Automation.Basics.Diagnose;
using Siemens.Automation.Basics.Resources;
using Siemens.Welrator.Lang.FLDiagram.DOL.Compile;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockProperty;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockSystem;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.Helper;
using Siemens.Welrator.Lang.PLInternal.Util;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree
{
  #region TreeReference
  /// <summary>
  /// Prozess to get the textual and the symbolic symbols of a TreeReference
  /// </summary>
  internal class TreeReference : IFLDTreeReference
  {

    #region internal Members
    private bool m_bTemp = false;
    private bool m_bLabelDef = false;
    private int m_AWLRefId = 0;
    private int m_AWLStatementId;
    private IFLDWire m_Wire = null;
    private int m_WireKey = 0;
    /// <summary>
    /// Zero means no FLD element is linked: FLDRef and DisplayName then skip the lookup, and
    /// CreateFLDRefFromAwlRef allocates a new UId only while this is zero.
    /// </summary>
    private int m_FLDRefId = 0;
    /// <summary>
    /// Backs both Ident and Operand, so setting either one replaces the same value.
    /// </summary>
    private IIdent m_IIdent = null;
    private IFLDNet m_Net = null;
    #endregion

    #region Propertys

    public int FLDRefID
    {
      get { return m_FLDRefId; }
      set { m_FLDRefId = value; }
    }

    public bool LabelDef
    {
      get { return m_bLabelDef; }
      set { m_bLabelDef = value; }
    }


    /// <summary>
    /// Each read looks the element up in the net again, so it can throw NetException when the
    /// stored UId is in neither References nor Labels.
    /// </summary>
    public IFLDReference FLDRef
    {
      get
      {
        if (m_Net != null
          && m_FLDRefId != 0)
        {
          return GetRef(m_FLDRefId);
        }

        return null;
      }
      // Goes through SetFLDRef, so assigning null changes nothing and an ident that is already set
      // is kept.
      set { SetFLDRef(value); }
    }

    public bool bTemp
    {
      get { return m_bTemp; }
      set { m_bTemp = value; }
    }

    public int AWLRefID
    {
      get { return m_AWLRefId; }
      set { m_AWLRefId = value; }
    }

    public int AWLStatementID
    {
      get { return m_AWLStatementId; }
      set { m_AWLStatementId = value; }
    }
    public IIdent Ident
    {
      get
      {
        return m_IIdent;
      }
      set
      {
        m_IIdent = value;
      }
    }

    public IOperand Operand
    {
      get
      {
        // Returns null when the ident is not an IOperand, for example a label.
        return this.m_IIdent as IOperand;
      }
      set
      {
        m_IIdent = value;
      }
    }

    public IFLDWire Wire
    {
      get { return m_Wire; }
      set { m_Wire = value; }
    }

    public int WireKey
    {
      get
      {
        return m_WireKey;
      }
      set
      {
        m_WireKey = value;
      }
    }

    public IFLDNet Net
    {
      get
      {
        return m_Net;
      }
      set
      {
        m_Net = value;
      }
    }

    public String DisplayName
    {
      get
      {
        // Order of preference: the FLD element's display name, then an ISimpleAccess display
        // string, then a label's name; otherwise null.
        if (m_Net != null && m_FLDRefId != 0 && FLDRef != null)
        {
          return FLDRef.DisplayName;
        }
        else if (m_IIdent != null && m_IIdent is ISimpleAccess)
        {
          return ((ISimpleAccess)m_IIdent).Display();
        }
        else if (m_IIdent != null && m_IIdent is ILabel)
        {
          return m_IIdent.Name;
        }
        return null;
      }
    }
    #endregion

    public bool IsLabel()
    {
      return m_IIdent is ILabel;
    }

    /// <summary>
    /// Constructor of a TreeRefernce with a AWLRefernce
    /// </summary>
    /// <param name="aref">AWLRefernce</param>
    public TreeReference(IReference aref, Int32 awlStatementUId, IFLDNet net)
    {
      this.m_AWLStatementId = awlStatementUId;
      m_Net = net;
      SetAWLRef(aref);
    }

    /// <summary>
    /// Constructor of a TreeReference with a FLRefernce
    /// </summary>
    /// <param name="fref">the FLDRefernce</param>
    public TreeReference(IFLDReference fref, IFLDNet net)
    {
      m_Net = net;
      SetFLDRef(fref);
      // WireKey keeps the wire's UId, so it survives if the wire reference is replaced later.
      if (fref != null && fref.Wire != null)
      {
        this.WireKey = fref.Wire.UId;
      }
    }

    /// <summary>
    /// Links neither side: both reference UIds stay 0 and FLDRef returns null.
    /// </summary>
    public TreeReference(IIdent tmpref, bool bTemp, bool bLabelDef, IFLDNet net)
    {
      m_IIdent = tmpref;
      m_bTemp = bTemp;
      m_bLabelDef = bLabelDef;
      m_Net = net;
    }

    /// <summary>
    /// Creates a new label or reference with the given UId and appends it to the net's builder. It
    /// throws ArgumentException for None. If the Label flag is set, a label is built even when
    /// other flags are set too.
    /// </summary>
    public IFLDBaseReference NewReference(int uid, IIdent ident, OperandReferenceType type)
    {
      if (type == OperandReferenceType.None)
      {
        throw new ArgumentException("Type can't be None!", "type");
      }
      IFLDBaseReference fref = null;
      if ((type & OperandReferenceType.Label) == OperandReferenceType.Label)
      {
        fref = (IFLDLabel)Net.NetBuilder.CreateLabel(uid, ElementAddMode.Append, -1);
      }
      else
      {
        fref = Net.NetBuilder.CreateReference(uid, ElementAddMode.Append, -1);
      }
      fref.Ident = ident;
      return fref;
    }

    /// <summary>
    /// the FLDRefernce to the TreeReference
    /// </summary>
    /// <returns>the FLDRefernce</returns>
    private IFLDReference GetRef(int iRef)
    {
      IFLDReference zRef;
      Net.References.TryGetValue(iRef, out zRef);
      if (zRef == null)
      {
        IFLDLabel zLabel;
        Net.Labels.TryGetValue(iRef, out zLabel);
        zRef = (IFLDReference)zLabel;
      }
      // An ID that is in neither collection leaves zRef null, which is reported as a
      // NetException as well.
      if (zRef == null || zRef.Net == null)
      {
        throw new NetException(String.Format(
          "This referenence (UId: {0}) is in the tree bug does not know it's net.", iRef));
      }

      return zRef;
    }

    /// <summary>
    /// Set the FLDReference in the TreeRef
    /// </summary>
    /// <param name="zRef">the FLDReference1</param>
    public void SetFLDRef(IFLDReference zRef)
    {
      if (zRef != null)
      {
        this.m_FLDRefId = zRef.UId;
        if (m_IIdent == null)
        {
          m_IIdent = zRef.Ident;
        }
        m_Wire = zRef.Wire;
      }
    }

    /// <summary>
    /// Set the FLDReference in the TreeRef
    /// </summary>
    /// <param name="zRef">the FLDReference1</param>
    public void SetAWLRef(IReference zRef)
    {
      if (zRef != null)
      {
        this.m_AWLRefId = zRef.UId;
        if (m_IIdent == null)
        {
          m_IIdent = zRef.Operand;
        }
      }
    }

    /// <summary>
    /// A debugging text such as "Ident: M1, FLDRefId: 5, AWLRefId: 0, {type}". When the name,
    /// AbsDispString and Display() are all empty, nothing is written between "Ident: " and ", ".
    /// </summary>
    public override String ToString()
    {
      String toReturn = "";
      toReturn += "Ident: ";
      if (Ident != null)
      {
        // prefer to print textual data over relational 
        if (!String.IsNullOrEmpty(Ident.Name))
        {
          toReturn += Ident.Name;
        }
        else if ((Ident is IStorage)
          && !String.IsNullOrEmpty(((IStorage)Ident).AbsDispString))
        {
          toReturn += ((IStorage)Ident).AbsDispString;
        }
        // fallback: simply print string from IIdent.Display()
        else if (!String.IsNullOrEmpty(Ident.Display()))
        {
          toReturn += Ident.Display();
        }
        toReturn += ", ";
      }
      else
      {
        toReturn += "none, ";
      }

      toReturn += "FLDRefId: " + m_FLDRefId.ToString() + ", ";
      toReturn += "AWLRefId: " + m_AWLRefId.ToString() + ", ";
      toReturn += "{" + this.GetType().ToString() + "}";
      return toReturn;
    }

    /// <summary>
    /// Create new reference in the net only if the AWLRefId is different from 0 and the FLD reference have not been created before the order of the node
    /// </summary>
    /// <returns></returns>
    public Int32 CreateFLDRefFromAwlRef(IFLDNet net, OperandReferenceType refType)
    {
      m_Net = net;
      if (m_IIdent != null)
      {
        if (m_FLDRefId == 0)
        {
          // The UId is reserved before creation so that the new element is built under it.
          m_FLDRefId = m_Net.NextUID();
          IFLDReference fldRef = (IFLDReference)NewReference(m_FLDRefId, m_IIdent, refType);
          SetFLDRef(fldRef);
        }
      }
      else
      {
        if (m_FLDRefId == 0)
        {
          m_FLDRefId = m_Net.NextUID();

          // Without an ident the element is created with a null ident and is then completed
          // through the FLDRef lookup below.
          IFLDReference res = (IFLDReference)NewReference(m_FLDRefId, null, refType);
        }

        // This also runs when the UId already existed, so an ident-less element is always moved to
        // the code layer with Normal state.
        FLDRef.Layer = new Layer(ElementLayer.Code);
        FLDRef.State = OperandState.Normal;
        SetFLDRef(FLDRef);
      }
      return m_FLDRefId;
    }


    /// <summary>
    /// Create new reference in the awlStatement only if the AWLRefId is different from 0
    /// </summary>
    /// <returns></returns>
    public Int32 CreateAwlRefFromIdent(IAwlStatementCompiler compiler, IAwlStatement awlSt, int operandIndex)
    {
      if (compiler != null && m_IIdent != null && m_Net != null && awlSt != null)
      {
        m_AWLRefId = compiler.GetNextStatementUID();

        //the operand index value is not stable on different boxtypes !
        awlSt.SetOperand(operandIndex, m_AWLRefId, m_IIdent);

        // Validity is only written for FLD elements outside the code layer.
        if (FLDRef != null && FLDRef.Layer.IsLayerCode == false)
        {
          if (FLDRef.Ident != null && FLDRef.Ident.IsValid())
          {
            awlSt.Valid = TokenProperty.Valid;
          }
          else if (FLDRef.Ident != null)
          {
            // Example: a state with both the IdentErrorFlag bit and the UnknownNameError bit set
            // gives Undefined. IdentErrorFlag alone, or an invalid ident without the flag, gives
            // StorageInvalid.
            if (((long)FLDRef.Ident.IdentState & (long)OperandState.IdentErrorFlag) == (long)OperandState.IdentErrorFlag)
            {
              if (((long)FLDRef.Ident.IdentState & (long)OperandState.UnknownNameError) == (long)OperandState.UnknownNameError)
              {
                awlSt.Valid = TokenProperty.Undefined;
              }
              else
              {
                awlSt.Valid = TokenProperty.StorageInvalid;
              }
            }
            else
            {
              awlSt.Valid = TokenProperty.StorageInvalid;
            }
          }
          else
          {
            awlSt.Valid = TokenProperty.StorageInvalid;
          }
        }
      }
      return m_AWLRefId;
    }

    /// <summary>
    /// True for a bool bit access, or for a bool InOut interface access without access objects. The
    /// interface check comes second, so it decides when the operand matches both types, and it
    /// needs Net to be set.
    /// </summary>
    public bool IsLBit()
    {
      // checks if reference is accessing or containing a LBit value

      bool isLBit = false;

      if (this.Operand is ISimpleAccess)
      {
        ISimpleAccess access = this.Operand as ISimpleAccess;
        isLBit = access.Range == OperandRange.IsBit && access.Type.TypeClass == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool;
      }

      if (this.Operand is IInterfaceAccess)
      {
        IInterfaceAccess access = this.Operand as IInterfaceAccess;
        isLBit = access.AccessObjects == null
          && this.Net.Dependency.IdentInfo.TopSection(access) == Welrator.Lang.BlockInterface.DOLExternal.Section.InOut
          && access.Type.TypeClass == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool;
      }

      return isLBit;
    }
  }
  #endregion
}
