using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
  //---------------------------------------------------------------------
  // DebugUnitInformationCreatorFLDAndSTLClassicV12_0
  //---------------------------------------------------------------------
  /// <summary>assigns the DI objects to the net and maintains them</summary>
  internal class DebugUnitInformationCreatorFLDAndSTLClassicV12_0 : DebugUnitInformationCreatorBaseV12_0, IDebugUnitInformationCreatorClassic,
    IDebugInformationCreatorSTLClassicCompiler,
    IDebugInformationCreatorFLDClassicCompiler, IDebugInformationLangConvToSTL, IDebugInformationLangConvStlFbd, IDebugInformationLangConvInsideFBD,
    IDebugInformationLangConvToFup, IDebugInformationLangConvFromSTL
  {
    DebugInformationTreeClassicV12_0 m_DebugInformationTreeClassic;
    LanguageConvertHelperImplementationClassicV12_0 m_LanguageConvertHelper;

    //---------------------------------------------------------------------
    public DebugUnitInformationCreatorFLDAndSTLClassicV12_0(ICompileUnit compileUnit, IDebugBlockIdentCache debugBlockIdentCache, IDebugInformationFactory debugInformationFactory)
      : base(compileUnit, debugBlockIdentCache, debugInformationFactory)
    {
    }

    //---------------------------------------------------------------------
    LanguageConvertHelperImplementationClassicV12_0 LanguageConvertHelper
    {
      get
      {
        // The helper is created on first use and then reused. It is bound to this creator and its
        // compile unit.
        if (m_LanguageConvertHelper == null)
        {
          m_LanguageConvertHelper = new LanguageConvertHelperImplementationClassicV12_0(this, CompileUnit);
        }
        return m_LanguageConvertHelper;
      }
    }

    //---------------------------------------------------------------------
    public new DebugInformationNetClassicV12_0 DebugInformationNet
    {
      get
      {
        // The base property must hold a classic net DI; any other type makes this cast throw
        // InvalidCastException.
        return (DebugInformationNetClassicV12_0)base.DebugInformationNet;
      }
      set
      {
        base.DebugInformationNet = value;
      }
    }

    //---------------------------------------------------------------------
    public override IDebugInformationTree DebugInformationTree
    {
      get
      {
        return m_DebugInformationTreeClassic;
      }
      set
      {
        // Only the classic tree DI type or null is accepted; any other type throws
        // InvalidCastException here.
        m_DebugInformationTreeClassic = (DebugInformationTreeClassicV12_0)value;
      }
    }

    /// <summary>transform the FBD net to a KOP net</summary>
    /// <returns>true if transformation was successful</returns>
    /// <exception cref="FLDException">if Net could not be transformed in KOP,e.g. when Net in Fup has already KOP information</exception>
    //------------------------------------------------------------------------
    bool IDebugInformationLangConvToFup.TreeToFupBegin()
    {
      return LanguageConvertHelper.TreeToFupBegin();
    }
    //---------------------------------------------------------------------
    /// <summary>assures that all DI information for symbols between DI classic and DI
    /// unified is correct is called after TreeToFupBegin</summary>
    /// <returns>true if transformation was successful</returns>
    /// <exception cref="FLDException">if Net could not be transformed in KOP,e.g. when Net in Fup has already KOP information</exception>
    //------------------------------------------------------------------------
    bool IDebugInformationLangConvToFup.TreeToFupEnd()
    {
      return LanguageConvertHelper.TreeToFupEnd();
    }

    //---------------------------------------------------------------------
    /// <summary>collects the DI elements of the net for the language convert</summary>
    //------------------------------------------------------------------------
    protected override void CollectDIElementsFromElementsForLanguageConvert()
    {
      // This needs the net DI to be set; when it is null, reading Net throws before collection
      // begins.
      CollectDIElementsFromElements(DebugInformationNet.Net);
    }

    //---------------------------------------------------------------------
    private void AddOffset(int offset)
    {
      // Only entries derived from DebugInformationBaseV12_0 carry an offset. Any other key
      // provider in the collection is left untouched.
      foreach (IDebugInformationCollectionKeyProvider iKey in DIElements)
      {
        if (iKey is DebugInformationBaseV12_0)
        {
          ((DebugInformationBaseV12_0)iKey).AddOffset(offset);
        }
      }
    }

    /// <summary>Delete Debug Info of the inline text awl block from DIElementsDictionary</summary>
    /// <remarks>The inline text awl does not only consists of the structure body. In the future more debug info entries can
    /// belong to the inline text awl.
    /// Attention: works only, if the network debug info is generated before the inline AWL statement debug info! 
    /// </remarks>
    /// <param name="uid"></param>
    //---------------------------------------------------------------------
    public void DeleteAwlDebugInfo(int uid)
    {
      // The key is the uid together with the STL classic type. Entries of other debug-info types
      // with the same uid stay in the dictionary.
      DIInfoPair diDIStlClassicInfoPair = new DIInfoPair(uid, typeof(DebugInformationSTLClassicV12_0));
      if (DIElementsDictionary.ContainsKey(diDIStlClassicInfoPair))
      {
        DIElementsDictionary.Remove(diDIStlClassicInfoPair);
      }
    }

    /// <summary>Creates and adds a FLDDIClassic-Item to the list</summary>
    /// <param name="net">the given net</param>
    //------------------------------------------------------------------------
    public bool CreateDIClassic(IFLDNet net)
    {
      if (net == null) throw new ArgumentNullException("net");

      // An empty net has nothing to parse and counts as success.
      if (net.AccessHelper.IsEmpty()) return true;
      // The entries are parsed into DIElementsDictionary using the current tree DI. That field is
      // null until SetTree has been given a tree.
      return ClassicGeneratorForDebugInformationV12_0.ParseTree(DIElementsDictionary, DebugBlockIdentCache, m_DebugInformationTreeClassic, net, true, true);
    }

    //---------------------------------------------------------------------
    /// <summary>collects the components from the net and puts them into the DictionaryList</summary>
    /// <param name="net"> is the net containing DI information</param>
    //------------------------------------------------------------------------
    public void CollectDIElementsFromElements(IFLDNet net)
    {
      // The net DI may not exist yet when collection starts, so it is created from the given net
      // here. With a null net it stays null and only the saved entries are re-added.
      if (DebugInformationNet == null)
      {
        SetNet(net);
      }

      // This snapshot holds every entry except the FLD classic tree entries, which are dropped for
      // good. It is re-added after the net's own classic elements.
      List<IDebugInformationCollectionKeyProvider> tmpElements = new List<IDebugInformationCollectionKeyProvider>();
      // debug info FLD Classic from tree is not stored (only used when moving elements)
      foreach (IDebugInformationCollectionKeyProvider iKey in DIElements)
      {
        if (iKey is DebugInformationFLDClassicV12_0)
        {
          continue;
        }
        tmpElements.Add(iKey);
      }
      // The dictionary is emptied only after the surviving entries were copied out, because it
      // cannot be cleared while DIElements is being enumerated. After this point it is rebuilt
      // from the net's classic elements plus that copy.
      DIElementsDictionary.Clear();

      if (DebugInformationNet != null)
      {
        foreach (DebugInformationReferenceClassicV12_0 diLabel in DebugInformationNet.DebugInformationLabels.Values)
        {
          if (diLabel.FldDIElementClassic != null)
          {
            // Any entry already held for this element is removed before the element is added, so
            // an element reached through more than one collection is registered once.
            RemoveElementDI(diLabel.FldDIElementClassic);
            AddElementDI(diLabel.FldDIElementClassic);
          }
        }

        foreach (DebugInformationWireClassicV12_0 diWire in DebugInformationNet.DebugInformationWires.Values)
        {
          if (diWire.FldDIElementClassic != null)
          {
            RemoveElementDI(diWire.FldDIElementClassic);
            AddElementDI(diWire.FldDIElementClassic);
          }
        }

        foreach (DebugInformationPartClassicV12_0 diPart in DebugInformationNet.DebugInformationParts.Values)
        {
          if (diPart.FldDIElementClassic != null)
          {
            RemoveElementDI(diPart.FldDIElementClassic);
            AddElementDI(diPart.FldDIElementClassic);
          }
        }

        foreach (DebugInformationReferenceClassicV12_0 diReference in DebugInformationNet.DebugInformationReferences.Values)
        {
          if (diReference.FldDIElementClassic != null)
          {
            RemoveElementDI(diReference.FldDIElementClassic);
            AddElementDI(diReference.FldDIElementClassic);
          }
        }
      }

      // The saved non-tree entries go in last, after the label, wire, part and reference elements
      // of the net.
      foreach (IDebugInformationCollectionKeyProvider iElement in tmpElements)
      {
        AddElementDI(iElement);
      }
    }

    //---------------------------------------------------------------------
    /// <summary>Create Debug Information FLD Classic V12_0</summary>
    /// <param name="diItems">Array of debug information items of compiled STL statements list</param>
    /// <param name="statementArray">List of statements for consistency reasons (check, if debug information's creation is correctly finished over all statements)</param>
    /// <param name="mc7Buffer">Buffer for the mc7 code, that has been generated over all STL statements</param>
    /// <param name="inventedForVersion">version of debug information FLD to be created</param>
    /// <returns>true, if no error occured.</returns>
    //------------------------------------------------------------------------
    public bool CreateDebugInformationSTLClassic(IStatementDIItem[] diItems, System.Collections.Generic.List<IBaseStatement> statementArray, byte[] mc7Buffer, DebugInformationCreatorFLDVersion inventedForVersion)
    {
      bool createDebugInformationSTLClassicSuccessful = true;

      // do nothing, if neither classic debug information nor unified debug information has been invented for possessing a debbuging. The exceptional case for
      // debug information unified is: It isn't completely invented (that means : references of debug information in that newly generated BRIVOBEX block don't point
      // to all elements of the according BRIVOBEX network again, thus they can't be completely displayed on AS. This exceptional case consists up to now (8.11.06)
      // only of STL networks inside BRIVOBEX blocks, which cannot be completely unified, but can be shown on FLD (that means it can be graphically drawn as a tree-like block).
      if (inventedForVersion != DebugInformationCreatorFLDVersion.V11)
      {
        return createDebugInformationSTLClassicSuccessful;
      }

      DebugInformationCreatorSTLClassicV12_0 debugInformationCreatorSTLClassic = new DebugInformationCreatorSTLClassicV12_0(CompileUnit);
      DebugInformationSTLClassicV12_0[] allDebugInformationSTLClassic;
      createDebugInformationSTLClassicSuccessful = debugInformationCreatorSTLClassic.CreateDebugInformationSTLClassic(diItems, statementArray, mc7Buffer, out allDebugInformationSTLClassic);

      // Whatever entries the creator produced are added even when it reported failure. A null or
      // empty result adds nothing.
      if ((allDebugInformationSTLClassic != null) && (allDebugInformationSTLClassic.Length > 0))
      {
        foreach (DebugInformationSTLClassicV12_0 iDebugInformationSTLClassic in allDebugInformationSTLClassic)
        {
          AddElementDI(iDebugInformationSTLClassic);
        }
      }

      return createDebugInformationSTLClassicSuccessful;
    }

    //---------------------------------------------------------------------
    /// <summary>Integrate Debug Information of first FLD network in BRIVOBEX block after creation of STL networks</summary>
    /// <param name="compileUnits">array of compile units, that are located in the same Block AS code block</param>
    /// <param name="mc7OffsetOfCompileUnit">MC7 offsets of the compile units</param>
    /// <param name="mc7LengthOfCompileUnit">MC7 length of the compile units</param>
    /// <returns></returns>
    //------------------------------------------------------------------------
    public bool IntegrateDebugInformation(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit)
    {
      // no networks in block processed...
      if (compileUnits == null)
      {
        // A null array means no networks were processed; this counts as success and applies no
        // offset.
        return true;
      }

      // The three arrays are matched by index, so their lengths must agree. When compileUnits is
      // given, both other arrays must be non-null as well.
      if (compileUnits.Length != mc7OffsetOfCompileUnit.Length || compileUnits.Length != mc7LengthOfCompileUnit.Length)
      {
        throw new ArgumentException("the length of the parameter arrays don't match");
      }

      // get networkOffset from the first network in block and integrate debug info of networks
      ICompileUnit first = CompileUnit;
      // The first entry whose RefID matches this unit's supplies the offset. When no entry
      // matches, nothing is shifted and false is returned.
      for (int i = 0; i < compileUnits.Length; i++)
      {
        if (compileUnits[i].RefID == first.RefID)
        {
          IntegrateDebugInformation(mc7OffsetOfCompileUnit[i]);

          return true;
        }
      }

      return false;
    }

    //------------------------------------------------------------------------
    private bool IntegrateDebugInformation(int networkOffset)
    {
      bool integrateDebugInformationSuccessful = true;

      // The offset is added to every entry's current value, so it accumulates. Each collected set
      // must be integrated exactly once; a second call would shift it by the offset again.
      AddOffset(networkOffset);

      return integrateDebugInformationSuccessful;
    }

    //---------------------------------------------------------------------
    /// <summary>saves the DIElementsDictionary</summary>
    /// <version>V12.0</version>
    //------------------------------------------------------------------------
    public virtual void SaveDI(DebugInformationCreatorFLDVersion version)
    {
      IDebugInformationManager manager = new DebugInformationManagerV12_0(this.CompileUnit);
      // The entries are saved through a new manager for this compile unit. The dictionary is not
      // cleared here; CreateAndSaveDebugInfo calls Purge afterwards.
      manager.SaveDI(this.DIElements);
    }

    //---------------------------------------------------------------------
    /// <summary>clears the collected di</summary>
    /// <version>V12.0</version>
    //------------------------------------------------------------------------
    public void Purge()
    {
      // Only the collected entries are cleared; the net DI and tree DI are kept.
      DIElementsDictionary.Clear();
    }

    //---------------------------------------------------------------------
    /// <summary>
    /// Generates debug information for the given statements by compiling them,
    /// integrates it at the offset of the network and saves it.
    /// </summary>
    /// <version>V12.0</version>
    //------------------------------------------------------------------------
    public void CreateAndSaveDebugInfo(System.Collections.Generic.List<IBaseStatement> stlStatementList)
    {
      IDebugUnitInformation unitInformation = this.CompileUnit.GetDebugUnitInformation(true);
      // With no statements nothing is compiled, and the unit's existing debug information is reset
      // instead.
      if ((stlStatementList == null) || (stlStatementList.Count == 0))
      {
        unitInformation.Reset();
        return;
      }
      // The statements are copied first because the compiler's StatementArray is cleared below. If
      // that array were the caller's list, clearing it would empty the source before AddRange.
      System.Collections.Generic.List<IBaseStatement> statementArray = new System.Collections.Generic.List<IBaseStatement>(stlStatementList);
      IAwlStatementCompilerForDebugInfo compiler = (IAwlStatementCompilerForDebugInfo)this.CompileUnit.GetAwlCompiler();
      compiler.ClearStatements();
      compiler.StatementArray.Clear();
      compiler.StatementArray.AddRange(statementArray);
      // During Compile the compiler hands its STL debug items back to this creator, where they are
      // collected. The link is dropped right after, so a later compile through the same compiler
      // does not feed this creator.
      compiler.DebugUnitInformationCreator = this;
      compiler.Compile(false);
      compiler.DebugUnitInformationCreator = null;
      // The MC7 code is only needed to build the debug information, so it is discarded once
      // Compile returns.
      compiler.ClearMC7();

      //calculate offsetNetInMC7 for given BRIVOBEX-networkCU
      DebugBlockSupplierClassicV12_0 debugBlockClassic = new DebugBlockSupplierClassicV12_0();
      // The block debug information is read through this supplier. It must be detached once the
      // offset has been read.
      debugBlockClassic.AttachCodeBlock((ICodeBlock)this.CompileUnit.Parent);

      //load debug information of complete block (therefor the block name attribute is needed)
      debugBlockClassic.ReadXml(((ICodeBlock)this.CompileUnit.Parent).DebugBlockInformation.ReadFromXmlDocument());

      // This is the start address of this network inside the whole block's MC7. It must be read
      // while the code block is still attached.
      int offsetBRIVOBEXNetInMC7 = debugBlockClassic.GetBeginNetSAC(this.CompileUnit);

      //VERY IMPORTANT: detach object to save memory
      debugBlockClassic.DetachCodeBlock();

      //integrate at used by converting
      this.IntegrateDebugInformation(offsetBRIVOBEXNetInMC7);

      //integrate and save at used by compiling
      this.SaveDI(DebugInformationCreatorFLDVersion.V11);
      // The entries are cleared after saving. Otherwise the next call would shift them again by
      // the offset and save them twice.
      this.Purge();
    }

    //---------------------------------------------------------------------
    /// <summary>updates the DI of the net on Tree change.
    /// The tree is not wrapped into TreeWrapper, so equal elements still have to index by key.</summary>
    /// <param name="tree">The tree that is set.</param>
    /// <returns>always true.</returns>
    //------------------------------------------------------------------------
    public bool SetTree(IFLDTree tree)
    {
      if (tree == null)
      {
        // A null tree drops the tree DI. The next non-null tree then builds a fresh instance.
        m_DebugInformationTreeClassic = null;
      }
      else if (m_DebugInformationTreeClassic == null)
      {
        // An existing tree DI is never replaced here; changes to an existing tree go through
        // UpdateTree.
        m_DebugInformationTreeClassic = DebugInformationTreeClassicV12_0.NewInstance(DebugInformationNet, tree);
      }
      return true;
    }

    /// <summary>updates the DI of the tree on Tree change</summary>
    /// <param name="tree">The tree that is set.</param>
    /// <returns></returns>
    //------------------------------------------------------------------------
    public bool UpdateTree(IFLDTree tree)
    {
      bool wasUpdated = false;
      if (tree != null)
      {
        if (m_DebugInformationTreeClassic == null)
        {
          // The first tree creates the tree DI, but false is still returned because no existing DI
          // was updated.
          this.SetTree(tree);
        }
        else
        {
          wasUpdated = m_DebugInformationTreeClassic.UpdateTree(tree);
        }
      }
      return wasUpdated;
    }

    //---------------------------------------------------------------------
    /// <summary>returns a new instance of CopyDIFromNetToTree</summary>
    //------------------------------------------------------------------------
    public ICopyDIFromNetToTree GetCopyDIFromNetToTreeInstance()
    {
      return LanguageConvertHelper.GetCopyDIFromNetToTreeInstance();
    }

    //---------------------------------------------------------------------
    /// <summary>returns a new instance of IDebugInformationLangConvToFup</summary>
    //------------------------------------------------------------------------
    public IDebugInformationLangConvToFup GetLanguageConvertToFupInstance()
    {
      return LanguageConvertHelper.GetLanguageConvertToFupInstance();
    }

    //---------------------------------------------------------------------
    /// <summary>creates the DI for the statement (if necessary) and adds the statement to the tag</summary>
    /// <param name="node">the node, that the awlStatement belongs to</param>
    /// <param name="tag">the tag, that the awlStatement belongs to</param>
    /// <param name="awlStatement">the awlStatement to link the di</param>
    /// <returns>True if the DI for the statement is set.</returns>
    //------------------------------------------------------------------------
    public bool AddAwlStatement(IFLDNode node, StatementsVectorType tag, IAwlStatement awlStatement)
    {
      // A tree DI must already exist; otherwise this call throws a NullReferenceException. The
      // same holds for AddAwlReference.
      return m_DebugInformationTreeClassic.AddAwlStatement(node, tag, awlStatement, false);
    }

    //---------------------------------------------------------------------
    /// <summary>creates the DI for the reference (if necessary) and adds the reference to the tag</summary>
    /// <param name="node">the node, that the awlStatement belongs to</param>
    /// <param name="tag">the tag, that the awlStatement belongs to</param>
    /// <param name="awlReference">the awlStatement to link the di</param>
    /// <returns>True if the DI for the statement is set.</returns>
    //------------------------------------------------------------------------
    public bool AddAwlReference(IFLDNode node, StatementsVectorType tag, IReference awlReference)
    {
      return m_DebugInformationTreeClassic.AddAwlReference(node, tag, awlReference, false);
    }

    //-------------------------------------public methods providing interface for output converter (e.g. Posify, etc)---------------------------------------------

    /// <summary>saves the debug information</summary>
    //---------------------------------------------------------------------
    void IDebugInformationLangConvInsideFBD.Save()
    {
      this.Save();
    }

    //-----------------------------------Interface for KOP to FUP Conversion---------------------------------

    /// <summary>Transforms an KOP net to an FBD net. This includes the complete Tree from IFLDNet</summary>
    /// <returns>true if transformation was successful</returns>
    /// <exception cref="FLDException">if Net could not be transformed in FBD,in Kop e.g. when in UILight</exception>
    //------------------------------
    public bool KopToFupDone()
    {
      return LanguageConvertHelper.KopToFupDone();
    }

    //---------------------------------------------------------------------
    /// <summary>Informs if the call to KopToFup, FupToKop or FdToLdBegin was successful depended on
    /// the argument kop.
    /// </summary>
    /// <param name="kop">true if the call was KopToFupBegin and false if the call was FupToKopBegin or FdToLdBegin</param>
    /// <returns>true if the call was successful</returns>
    //------------------------------------------------------------------------
    public bool FdToLdConvertCheckSucceeded(bool kop)
    {
      return LanguageConvertHelper.FdToLdConvertCheckSucceeded(kop);
    }

    //------------------------------------FUP/KOP------------------------------------
    //-------------------------------------------------------------------------
    /// <summary>updates the DI for build not after the instance of the NotPart</summary>
    /// <param name="connection">the partconnection of the contact part to the notpart</param>
    /// <param name="notPart">the part, that the not is build to</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool BuildNot_AfterNotPartInstanceCreation(IFLDPartConnection connection, IFLDPart notPart)
    {
      // Null arguments are passed on as null. Non-null elements get their DI looked up or created
      // on the spot, so this call can add new entries to the net DI.
      return LanguageConvertHelper.BuildNot_AfterNotPartInstanceCreation(
          (connection == null) ? null : DebugInformationNet.GetOrCreateDebugInformationConnection(connection),
          (notPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(notPart));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for build not after the notPart is wired to the net</summary>
    /// <param name="connection">the partconnection of the contact part to the notpart</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool BuildNot_AfterNotPartIsWired(IFLDPartConnection connection)
    {
      return LanguageConvertHelper.BuildNot_AfterNotPartIsWired((connection == null) ? null : DebugInformationNet.GetOrCreateDebugInformationConnection(connection));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for transform a contact to a gate after the gate and the wire has been instantiated with the net</summary>
    /// <param name="start">The wire from the gate to the contactPart.</param>
    /// <param name="contact">The new part</param>
    /// <param name="wire">The wire from the new part to the start part</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool BuildContact_AfterContactPartAndWireInstanceCreation(IFLDWire start, IFLDPart contact, IFLDWire wire)
    {
      return LanguageConvertHelper.BuildContact_AfterContactPartAndWireInstanceCreation(
          (start == null) ? null : DebugInformationNet.GetOrCreateDebugInformationWire(start),
          (contact == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(contact),
          (wire == null) ? null : DebugInformationNet.GetOrCreateDebugInformationWire(wire));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for transform a contact to a gate after the gate and the wire has been instantiate with the net</summary>
    /// <param name="contact">The new part</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool BuildContact_AfterContactPartIsWired(IFLDPart contact)
    {
      return LanguageConvertHelper.BuildContact_AfterContactPartIsWired((contact == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(contact));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for reduce a chained gate after the rewiring is done with the new part</summary>
    /// <param name="oldPart">The part, that will be deleted.</param>
    /// <param name="newPart">The part, that replaces the existing.</param>
    /// <param name="oldWire">The outWire of the oldPart.</param>
    /// <returns>true, if figuration was successful.</returns>
    //-------------------------------------------------------------------------
    public bool ReduceChainedGate_UpdateDIForNewPartDuringRewire(IFLDPart oldPart, IFLDPart newPart, IFLDWire oldWire)
    {
      return LanguageConvertHelper.ReduceChainedGate_UpdateDIForNewPartDuringRewire(
          (oldPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(oldPart),
          (newPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(newPart),
          (oldWire == null) ? null : DebugInformationNet.GetOrCreateDebugInformationWire(oldWire));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for hang out a chained gate with only one child, a not negated part or a ShortWire</summary>
    /// <param name="part">The part, is hang out.</param>
    /// <returns>true, if figuration was successful.</returns>
    //-------------------------------------------------------------------------
    public bool HangOut_DefaultFamily_ShortWireOrNotNegatedPart(IFLDPart part)
    {
      return LanguageConvertHelper.HangOut_DefaultFamily_ShortWireOrNotNegatedPart((part == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(part));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI after the sons of a additive and has been recalculated</summary>
    /// <param name="andPart">The part, is transformed with her sons.</param>
    /// <returns>true, if figuration was successful.</returns>
    //-------------------------------------------------------------------------
    public bool TransformInner_AfterTransformationOfANDConnectionSons(IFLDPart andPart)
    {
      return LanguageConvertHelper.TransformInner_AfterTransformationOfANDConnectionSons(
          andPart == null ? null : DebugInformationNet.GetOrCreateDebugInformationPart(andPart));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the DI for TransformInner</summary>
    /// <param name="and">The part, is transformed with her sons.</param>
    /// <param name="origWireOut">The origWireOut of the and part, is transformed with her sons.</param>
    /// <param name="negWireCon">The new created wireConnection between split and its output neg.</param>
    /// <param name="connections">The connections, that the sons are connect to the and.</param>
    /// <param name="last">The wire, that connect the last son with the with the origWireOut.</param>
    /// <returns>true, if figuration was successful.</returns>
    //-------------------------------------------------------------------------
    public bool TransformAnds_AfterTransformInner(IFLDPart and,
        IFLDWire origWireOut,
        IFLDPartConnection negWireCon,
        IList<IFLDWireConnection> connections,
        IFLDWire last)
    {
      // The wire connections are passed through unchanged, without a DI lookup; only the part, the
      // wires and the part connection are mapped.
      return LanguageConvertHelper.TransformAnds_AfterTransformInner(
          and == null ? null : DebugInformationNet.GetOrCreateDebugInformationPart(and),
          origWireOut == null ? null : DebugInformationNet.GetOrCreateDebugInformationWire(origWireOut),
          negWireCon == null ? null : DebugInformationNet.GetOrCreateDebugInformationConnection(negWireCon),
          connections,
          last == null ? null : DebugInformationNet.GetOrCreateDebugInformationWire(last));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the Di for beginning RebuildAnd methode</summary>
    /// <param name="start">The net that had to be checked</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool RebuildAnd_Start(IFLDPart start)
    {
      return LanguageConvertHelper.RebuildAnd_Start(
          (start == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(start));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the Di for rebuildAnd methode</summary>
    /// <param name="rightPart">the currentPart has to be checked</param>
    //-------------------------------------------------------------------------
    public bool RebuildAnd_InTheRemoveContactLoop(IFLDPart rightPart)
    {
      return LanguageConvertHelper.RebuildAnd_InTheRemoveContactLoop(
          (rightPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(rightPart));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the Di for rebuildAnd methode</summary>
    /// <param name="newAndPart">new create And part.</param>
    /// <returns>true, if the calculation was successful</returns>
    //-------------------------------------------------------------------------
    public bool RebuildAnd_AfterCreationOfNewANDObject(IFLDPart newAndPart)
    {
      return LanguageConvertHelper.RebuildAnd_AfterCreationOfNewANDObject(
          (newAndPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(newAndPart));
    }

    //-------------------------------------------------------------------------
    /// <summary>updates the Di for connect inputs of new ANDPart loop</summary>
    /// <param name="newAndPart">new and part</param>
    /// <param name="outWire">the inWire of the right part of the founded pattern</param>
    //-------------------------------------------------------------------------
    public bool RebuildAnd_InsideTheConnectInputsOfNewANDLoop(IFLDPart newAndPart, IFLDWire outWire)
    {
      return LanguageConvertHelper.RebuildAnd_InsideTheConnectInputsOfNewANDLoop(
          (newAndPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(newAndPart),
          (outWire == null) ? null : DebugInformationNet.GetOrCreateDebugInformationWire(outWire));
    }

    //-------------------------------------------------------------------------
    /// <summary>Update the Di after PinOne input has been created. The input is in newAndPart.Inputs[0]</summary>
    /// <param name="newAndPart">new and part</param>
    //-------------------------------------------------------------------------
    public bool RebuildAnd_UpdatePinOne(IFLDPart newAndPart)
    {
      return LanguageConvertHelper.RebuildAnd_UpdatePinOne((newAndPart == null) ? null : DebugInformationNet.GetOrCreateDebugInformationPart(newAndPart));
    }

    //-------------------------------------------------------------------------
    /// <summary>Must be called after FDtoLDBegin</summary>
    //-------------------------------------------------------------------------
    public bool FdToLdDone()
    {
      return LanguageConvertHelper.FdToLdDone();
    }

    /// <summary>updates the DI of the net on Net change.
    /// The net is not wrapped into NetWrapper, so equal elements still have to index by key.</summary>
    /// <param name="net">The net that is set.</param>
    /// <returns>always true.</returns>
    //------------------------------------------------------------------------
    public bool SetNet(IFLDNet net)
    {
      if (net == null)
      {
        // A null net drops the net DI. The next non-null net then builds a fresh instance.
        DebugInformationNet = null;
      }
      else if (DebugInformationNet == null)
      {
        // The net DI shares this creator's DIElementsDictionary and ident cache, so entries it
        // creates land in the same collection.
        DebugInformationNet = DebugInformationNetClassicV12_0.NewInstance(net, DIElementsDictionary, DebugBlockIdentCache, DebugInformationFactory);
      }
      return true;
    }

    /// <summary>updates the DI of the net on Net change</summary>
    /// <param name="net">The net that is set.</param>
    /// <returns></returns>
    //------------------------------------------------------------------------
    public bool UpdateNet(IFLDNet net)
    {
      bool wasUpdated = false;
      if (net != null)
      {
        if (DebugInformationNet == null)
        {
          // The first net creates the net DI, but false is still returned because no existing DI
          // was updated.
          this.SetNet(net);
        }
        else
        {
          wasUpdated = DebugInformationNet.UpdateNet(net);
        }
      }
      return wasUpdated;
    }
  }
}
//end of Siemens.Welrator.Lang.FLDiagram.DebugInfo.UnitInformationCreator
