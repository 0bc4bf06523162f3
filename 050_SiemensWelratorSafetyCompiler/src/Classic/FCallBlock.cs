/*
 * Generates and compiles the two call blocks of a safety runtime group. Create makes or replaces
 * an FC in the safety compiler folder and keeps it in m_CallBlock. The matching WritePart method
 * then fills that block with compile units through one compile-unit factory: calls of controller,
 * driver, send, copy and diagnosis FBs, conversion networks for used tags, and copy sequences
 * queued earlier through AddRcvCopy. Each WritePart unlocks the block through know-how protection,
 * edits it inside an ident manager transaction, compiles it, sets its failsafe flag and relocks
 * it. CreatePartN must run before WritePartN; the writers do nothing while no valid block is held.
 */
using Siemens.Automation.BasicsInterfaces.Compiler;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.HwCn;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SyntaxCheck;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Compiler.Classic.ReleaseCompanion;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Classic
{

  /// <summary>
  /// Class represents the code coded function block, herewith the two used calls
  /// </summary>
  class FCallBlock : F_Block
  {

    #region members ...
    /// <summary>
    /// Name of the Int temp variable that AddParams declares in the call block's Temp section
    /// before any network is generated.
    /// </summary>
    private const string ParnameCnv = "cnv";
    /// <summary>
    /// Comment given to every compile unit that InsertConvertNet opens, so all conversion units
    /// carry this label.
    /// </summary>
    private const string CommentCnvNet = "&CNV";
    /// <summary>
    /// Selector handed through InsertCallNet or FillCallNet down to the factory's AddOperands for
    /// controller, driver, copy DB and diagnosis calls.
    /// </summary>
    private const string PrivateSelFEngine = "Siemens.Simatic.FPlus.FEngine";
    /// <summary>
    /// Selector used instead of PrivateSelFEngine, only for the calls of send instruction blocks in
    /// InsertSendNet.
    /// </summary>
    private const string PrivateSelIecPl = "Siemens.Simatic.IECPL";

    /// <summary>
    /// Set by Create and replaced on every successful Create, so WritePart1 or WritePart2 writes
    /// whichever block was created last on this instance.
    /// </summary>
    private IFCodeBlock m_CallBlock = null;

    /// <summary>
    /// Copy sequences queued by AddRcvCopy; created on the first call, stays null until then, and
    /// is replayed by InsertProvRcvNet in both WritePart1 and WritePart2 without being cleared in
    /// this class.
    /// </summary>
    private List<FCallCommunicationParam> m_CommunicationParams = null;

    #endregion

    /// <summary>
    /// Constructor for the FCallBlock
    /// </summary>
    /// <param name="compileFactory">Factory for the compiler</param>
    /// <param name="devSettingService">Service to get and hold developer settings</param>
    /// <param name="knowHowProtection">Service for KnowHowProtection</param>
    /// <param name="objectFactory">Factory for FOM objects access</param>
    internal FCallBlock(IClassicCompileFactory compileFactory,
      IFailsafeDevSetting devSettingService,
      IFailsafeKnowHowProtection knowHowProtection,
      IFailsafeObjectFactory objectFactory)
      : base(compileFactory, devSettingService, knowHowProtection, objectFactory)
    {
    }

    /// <summary>
    /// Returns the call block
    /// </summary>
    internal IFCodeBlock Block
    {
      // Returns the field itself, so it is null until Create has produced a block.
      get { return m_CallBlock; }
    }

    /// <summary>
    /// Test if call block exist
    /// </summary>
    /// <returns>True if the call block exist and is valid otherwise false</returns>
    private bool ExistsBlock()
    {
      // A block that exists but reports itself invalid counts as missing, so the WritePart methods
      // neither write nor compile it.
      return Block != null && Block.IsValid;
    }

    /// <summary>
    /// Erzeugen alles für Programmteil 1 von F_CALL
    /// </summary>
    /// <param name="parent">Zielfolder</param>
    /// <param name="alg">Laufgruppenbeschreibung</param>
    /// <param name="progressbar">interface zum Update der Progressbar</param>
    public bool WritePart1(IFolder parent, FailsafeRuntimegroup alg, IDomainServiceProcessState progressbar)
    {
      // Stays false unless the call block compiles, and also when no valid block is held.
      var builded = false;
      // Records whether this method did the unlocking, so only a block unlocked here is locked
      // again at the end.
      bool unlocked = false;

      // Makes sure the safety compiler folder exists; the returned folder is not needed here.
      alg.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

      if ((m_CallBlock != null) && ExistsBlock())
      {
        // When the service cannot be loaded the block is edited without unlocking; unlocked then
        // stays false, so the relock step is skipped too.
        IFailsafeKnowHowProtection kh = CompileFactory.LoadKnowHowProtectionService();
        if (kh != null)
        {
          unlocked = kh.UnlockBlock(m_CallBlock);
        }

        // All network edits run inside this ident manager's transaction; the transaction ends
        // before compiling, while the ident manager stays registered until the build result is
        // known.
        using (IFailsafeIdentManager identManager = m_CallBlock.RegisterIdentManager(false))
        {
          using (identManager.IdentManager.OpenTransaction())
          {
            // Runs on every write, before any network is appended, so the cnv temp variable exists
            // when the networks are generated.
            AddParams();

            //create factory for function call insertion
            IFailsafeCompileUnitFactory myFactory = CompileFactory.CreateCompileUnitfactory(identManager);

            // erzeugen des F_CTRL_1 S Aufrufs:
            IFBlockInstance ctrl1call = alg.Ctrl1Call;
            // Part 1 order is F_CTRL_1 call, copy DB call, input drivers, conversion networks for
            // read tags, then queued copy sequences; a missing controller instance only logs an
            // error, and the remaining networks are still generated and compiled.
            if (ctrl1call != null)
            {
              IFCodeBlock ctrl1Code = ctrl1call.Block;
              IFDataBlock ctrl1Idb = ctrl1call.Idb;
              if ((ctrl1Code != null) && (ctrl1Idb != null))
              {
                if (progressbar != null)
                {
                  progressbar.ActionInfo = "FCall(1) / F_CTRL_1";
                }
                // updateDB true makes FillCallNet set the instance DB parameters and recompile
                // that DB; corrTrc false yields a plain CALL statement.
                int idbNr = ctrl1Idb.BlockNumber;
                InsertCallNet(parent, alg, idbNr, ctrl1Code, false, true, null, null, 0, myFactory, PrivateSelFEngine);
              }
            }
            else
            {
              alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", "F_CTRL_1", null, null);
            }

            // Adds the copy DB call only when runtime group communication is used and AlgInfo is
            // present.
            InsertAlgCommNets1(parent, alg, myFactory);

            // outDrv false selects input drivers: only modules whose input channel counts add up
            // to more than zero get a call.
            InsertDrvNet(parent, alg, false, myFactory, progressbar);

            // vorProxy true is the only setting under which tag conversion networks are produced.
            InsertConvertNet(alg, myFactory, true);

            // Here the queued copy sequences come last; WritePart2 writes them first.
            InsertProvRcvNet(myFactory);

            if (progressbar != null)
            {
              progressbar.ActionInfo = "FCall(1)";
            }

            // The factory is disposed while the transaction is still open.
            myFactory.Dispose();

          }

          // activate FS bit 
          if (IsDeveloperSettingActive(DevelopmentSettings.DisableFailsafeSystemFunctions))
          {
            // Only when this developer setting is active does a block with no feedback context
            // receive the program's; an existing context is kept.
            if (m_CallBlock.FeedbackContext == null)
            {
              m_CallBlock.FeedbackContext = alg.Program.FeedbackContext;
            }
          }
          // On success the failsafe flag is set in the loadable binary; on failure a build error
          // naming FCall1 is logged and false is returned.
          builded = CompileBlock(m_CallBlock, alg.ProgramIntern.MakeArtifactsResetter);
          if (builded)
          {
            SetFailsafeInLoadableBinary(m_CallBlock, true);
          }
          else
          {
            alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_BUILDFAILED", "FCall1", null, null);
          }
        }
        // Runs after the ident manager is disposed, whatever the compile result.
        if (unlocked)
        {
          kh.LockBlock(m_CallBlock);
        }

      }
      return builded;
    }

    /// <summary>
    /// block call is generated always in part 'F_Block' ==> only fully interface is generated
    /// </summary>
    /// <param name="parent">Zielfolder</param>
    /// <param name="alg">Laufgruppenbeschreibung</param>
    /// <returns>true</returns>
    public bool CreatePart1(IFolder parent, FailsafeRuntimegroup alg)
    {
      int fcallnr;
      // Create either reuses the number of a same-named block it deletes or takes a free FC
      // number; fcallnr receives the number used.
      bool ok = Create(parent, alg, "1", out fcallnr);
      // Whenever a call block is held afterwards, its number is stored in AlgInfo.FCallNr and the
      // result is true.
      if (m_CallBlock != null)
      {
        alg.AlgInfo.FCallNr = fcallnr;
        ok = true;
      }
      return ok;
    }

    /// <summary>
    /// Erzeugen der benötigten Verbindungen vom F-Block zum RTG E/A-Proxy und F-Signaturcheck
    /// </summary>
    /// <param name="parent">target folder for programm</param>
    /// <param name="alg">information about modules to be protected by the same F-Block</param>
    /// <param name="progressbar">used for progress display</param>
    /// <returns>TRUE at success otherwise false</returns>
    public bool WritePart2(IFolder parent, FailsafeRuntimegroup alg, IDomainServiceProcessState progressbar)
    {
      var builded = false;
      bool unlocked = false;

      // Filled through ref by WriteCtrl2Net and later parameterized and compiled by
      // ProvideAndCompileCtrl2Idb.
      IFDataBlock ctrl2IDB = null;

      alg.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

      if ((m_CallBlock != null) && ExistsBlock())
      {
        IFailsafeKnowHowProtection kh = CompileFactory.LoadKnowHowProtectionService();
        if (kh != null)
        {
          unlocked = kh.UnlockBlock(m_CallBlock);
        }

        using (IFailsafeIdentManager identManager = m_CallBlock.RegisterIdentManager(false))
        {
          using (identManager.IdentManager.OpenTransaction())
          {
            AddParams();

            //create factory for function call insertion
            IFailsafeCompileUnitFactory myFactory = CompileFactory.CreateCompileUnitfactory(identManager);

            // Part 2 order: copy sequences, a conversion pass, coded main safety instance DB,
            // F_CTRL_2 call, output drivers, send calls, copy DB call, F_CTRL_2 instance DB, and
            // the F_DIAG_N call last.
            InsertProvRcvNet(myFactory);

            // With vorProxy false every tag is skipped, so no conversion unit is written.
            InsertConvertNet(alg, myFactory, false);

            // Fails only when parameter values for the coded FB's instance DB cannot be provided;
            // the factory is disposed and the block relocked, and the call block is not compiled.
            if (!WriteCodedFbToPart2(parent, alg, progressbar))
            {
              myFactory.Dispose();
              if (unlocked)
              {
                kh.LockBlock(m_CallBlock);
              }
              return false;
            }

            // The F_CTRL_2 call uses updateDB false, so its instance DB is only compiled if
            // needed; its parameters are set later by ProvideAndCompileCtrl2Idb.
            IFCodeBlock ctrl2blk = WriteCtrl2Net(parent, alg, progressbar, myFactory, ref ctrl2IDB);

            // outDrv true selects output drivers, counted over the output channels of each module.
            InsertDrvNet(parent, alg, true, myFactory, progressbar);

            // One call per send instruction node.
            InsertSendNet(parent, alg, myFactory);

            InsertAlgCommNets2(parent, alg, myFactory);

            // create idb for F_CTRL_2 and call block for DIAG
            if (!ProvideAndCompileCtrl2Idb(alg, progressbar, ctrl2IDB, ctrl2blk))
            {
              // Same early exit as after WriteCodedFbToPart2: dispose, relock when unlocked here,
              // return false without compiling.
              myFactory.Dispose();
              if (unlocked)
              {
                kh.LockBlock(m_CallBlock);
              }
              return false;
            }

            if (progressbar != null)
            {
              progressbar.ActionInfo = "FCall(2) / F_DIAG_N";
            }

            // generation of F_DIAG_N call
            FBlockInstance diagcall = alg.DiagCall;
            // Unlike the controller calls, a missing diagnosis instance or instance DB is skipped
            // without logging.
            if (diagcall != null)
            {
              IFDataBlock diagIdb = diagcall.Idb;
              if (diagIdb != null)
              {
                int idbNr = diagIdb.BlockNumber;
                InsertCallNet(parent, alg, idbNr, diagcall.Block, false, true, null, null, 0, myFactory, PrivateSelFEngine);
              }
            }

            myFactory.Dispose();
          }

          if (progressbar != null)
          {
            progressbar.ActionInfo = "FCall(2)";
          }
          // activate FS bit
          if (IsDeveloperSettingActive(DevelopmentSettings.DisableFailsafeSystemFunctions))
          {
            if (m_CallBlock.FeedbackContext == null)
            {
              m_CallBlock.FeedbackContext = alg.Program.FeedbackContext;
            }
          }
          // Same compile step as part 1; a failure is logged with FCall2.
          builded = CompileBlock(m_CallBlock, alg.ProgramIntern.MakeArtifactsResetter);
          if (builded)
          {
            SetFailsafeInLoadableBinary(m_CallBlock, true);
          }
          else
          {
            alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_BUILDFAILED", "FCall2", null, null);
          }
        }
        if (unlocked)
        {
          kh.LockBlock(m_CallBlock);
        }

      }
      return builded;
    }

    /// <summary>
    /// Prepare the idb for control part 2 and write call block 
    /// </summary>
    private bool ProvideAndCompileCtrl2Idb(FailsafeRuntimegroup alg, IDomainServiceProcessState progressbar, IFDataBlock ctrl2IDB, IFCodeBlock ctrl2blk)
    {
      // A null instance DB, as when no F_CTRL_2 instance exists, counts as success. A non-zero
      // result of the parameter step means failure; with a null code block that step is skipped,
      // but the DB is still compiled, flagged and registered.
      if(ctrl2IDB != null)
      {
        if (progressbar != null)
        {
          progressbar.ActionInfo = "FCall(2) / F_CTRL_2";
        }

        // erzeugen des F_CTRL_2 Aufrufe und Idb
        if ((ctrl2blk != null) &&
            CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(ctrl2blk,
                                                                  ctrl2IDB, alg.Program,
                                                                  alg, null,
                                                                  null, null,
                                                                  CompileFactory.LoadGlobalHwcnInfo(),
                                                                  CompileFactory.LoadSyntaxCheck()) != 0)
        {
          return false;
        }
        // The compile result is not checked; the failsafe flag comes from
        // GetFaisafeProtectionBit(true).
        CompileBlock(ctrl2IDB, alg.ProgramIntern.MakeArtifactsResetter);
        SetFailsafeInLoadableBinary(ctrl2IDB, GetFaisafeProtectionBit(true));
        alg.AddFBlockInfo(ctrl2IDB);
      }
      return true;
    }

    /// <summary>
    /// Appends the F_CTRL_2 call and returns its code block. The instance DB is handed out through
    /// ctrl2IDB even when the code block is null, so the caller can still compile it; with no
    /// instance at all an error is logged and both stay null.
    /// </summary>
    private IFCodeBlock WriteCtrl2Net(IFolder parent, FailsafeRuntimegroup alg, IDomainServiceProcessState progressbar, IFailsafeCompileUnitFactory myFactory, ref IFDataBlock ctrl2IDB)
    {
      IFCodeBlock ctrl2blk = null;
      IFBlockInstance ctrl2call = alg.Ctrl2Call;
      if (ctrl2call != null)
      {
        if (progressbar != null)
        {
          progressbar.ActionInfo = "FCall(2) / F_CTRL_2";
        }
        ctrl2blk = ctrl2call.Block;
        IFDataBlock idb = ctrl2call.Idb;
        ctrl2IDB = idb;
        if ((ctrl2blk != null) && (idb != null))
        {
          int idbNr = idb.BlockNumber;
          // updateDB false: FillCallNet compiles the DB only if it is not yet compiled and does
          // not set parameters.
          InsertCallNet(parent, alg, idbNr, ctrl2blk, false, false, null, null, 0, myFactory, PrivateSelFEngine);
        }
      }
      else
      {
        alg.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", "F_CTRL_2", null, null);
      }
      return ctrl2blk;
    }

    /// <summary>
    /// Looks up the FB numbered by the program proxy and sets the parameter values of the coded
    /// main safety instance DB against it, then compiles and registers that DB. No call network is
    /// added. It returns false only when parameter provision reports non-zero; a missing proxy, FB
    /// or DB returns true.
    /// </summary>
    private bool WriteCodedFbToPart2(IFolder parent, FailsafeRuntimegroup alg, IDomainServiceProcessState progressbar)
    {
      if (alg.ProgramProxy != null)
      {
        IFCodeBlock blk = null;
          // Takes the first code block found under that FB number, or null when none exists.
          blk = CompileFactory.BlockFinder.FindBlockByAdress(parent, BlockClass.BlockFB, alg.ProgramProxy.CodedFBNr).OfType<IFCodeBlock>().FirstOrDefault();

        if (blk != null)
        {
          if (progressbar != null)
          {
            progressbar.ActionInfo = "FCall(2) / MainSafety_C";
          }
          //set parameters
          IFDataBlock idb = alg.MainSafetyIdbCoded;
          if (idb != null)
          {
            // Passed to the helper together with the coded DB, which receives the values.
            IFInstanceDataBlock mainSafetyIdb = alg.GetMainSafetyIdb();
            if (CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(blk,
                                                              idb, mainSafetyIdb, alg.Program,
                                                              alg, null,
                                                              null, null,
                                                              CompileFactory.LoadGlobalHwcnInfo(),
                                                              CompileFactory.LoadSyntaxCheck()) != 0)
            {
              return false;
            }
            CompileBlock(idb, alg.ProgramIntern.MakeArtifactsResetter);
            SetFailsafeInLoadableBinary(idb, GetFaisafeProtectionBit(true));
            alg.AddFBlockInfo(idb);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Queues one copy between a node's instance DB member and a formal parameter; nothing is
    /// emitted until InsertProvRcvNet. formaPar2IdbPar is stored as the direction flag and passed
    /// on as it is.
    /// </summary>
    internal void AddRcvCopy(IFailsafeNode node, int idbNr, IMember item, IFailsafeParam parameter, bool formaPar2IdbPar, bool highComponent)
    {
      if (m_CommunicationParams == null)
      {
        m_CommunicationParams = new List<FCallCommunicationParam>();
      }
      var commParam = new FCallCommunicationParam(node, idbNr, item, parameter, formaPar2IdbPar, highComponent);
      m_CommunicationParams.Add(commParam);
    }

    /// <summary>
    /// Erzeugen aller benötigten F-Code-Blöcke sie Aufrufer
    /// </summary>
    /// <param name="parent">Wurzel Folder für Calls</param>
    /// <param name="alg">Laufgruppine</param>
    /// <returns>true wenn ein Block erzeugt wurde</returns>
    public bool CreatePart2(IFolder parent, FailsafeRuntimegroup alg)
    {
      // Unlike CreatePart1, the resulting block number is not stored in AlgInfo.
      int fcallnr;
      return Create(parent, alg, "2", out fcallnr);
    }

    /// <summary>
    /// Method to create of FCall Block for part 1 or 2 
    /// </summary>
    /// <param name="parent">program root for software applications or block root for library block</param>
    /// <param name="alg">RTG runtime group</param>
    /// <param name="namePostfix">Postfix which should be used for method building</param>
    /// <param name="fcallnr">calling</param>
    /// <returns>true if successful, otherwise false</returns>
    private bool Create(IFolder parent, FailsafeRuntimegroup alg, string namePostfix, out int fcallnr)
    {
      // Builds the name F_ plus FB or FC, the decimal proxy number, _Call and the postfix. For
      // example, an FB proxy with number 12 and postfix 1 gives F_FB12_Call1 and family header
      // FCB1000C.
      var retVal = false;
      // A new NumberFormatInfo has invariant settings, so the current culture cannot change the
      // digits of the proxy number in the name.
      NumberFormatInfo nfi = new NumberFormatInfo();
      IFolder folderCompiler = alg.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
      string name = "F_";
      var internalApi = alg.ProgramIntern.FailsafeBlockManager;

      fcallnr = 0;
      if (alg.AlgInfo != null)
      {
        fcallnr = alg.AlgInfo.FCallNr;
      }
      string blockHeaderAuthorName = "FC";
      // Only a proxy type equal to the FB block class gives the FB naming; any other type, or a
      // null AlgInfo, gives FC.
      if (alg.AlgInfo != null && alg.AlgInfo.ProxyType == ((byte)BlockClass.BlockFB))
      {
        name += "FB";
        blockHeaderAuthorName += "B";
      }
      else
      {
        name += "FC";
        blockHeaderAuthorName += "C";
      }

      blockHeaderAuthorName += namePostfix;
      name += alg.AlgInfo.ProxyNr.ToString(nfi);
      name += "_Call" + namePostfix;

      // first look for existing block with same name
      IOfflineBlockBase b = CompileFactory.BlockFinder.FindBlockByName(parent, BlockClass.BlockFC, name);
      if (b != null)
      {
        fcallnr = b.BlockNumber;
        b.Delete();
      }
      else
      {
        // falls nötig einen freien Blocknamen besorgen
        fcallnr = alg.ProgramIntern.GetFreeBlockNr(BlockClass.BlockFC);
        // -1 means no free FC number; false is returned and m_CallBlock keeps its previous value.
        if (fcallnr == -1)
        {
          return false;
        }
      }

      // X4 gives four uppercase hex digits, for example proxy number 255 becomes 00FF.
      string proxyNr = string.Format("{0:X4}", alg.AlgInfo.ProxyNr);
      blockHeaderAuthorName = blockHeaderAuthorName + proxyNr;

      // A fixed value is passed in the date header position of CreateCodeBlock.
      string dateHeader = "Safety11";
      // Author header is FRTG plus the runtime group id as four hex digits, for example id 5 gives
      // FRTG0005.
      string blkauthorheader = string.Format("{0}{1:X4}", "FRTG", alg.AlgInfo.RuntimegroupID);
      string blkFamilyheader = blockHeaderAuthorName;

      // The block goes into the safety compiler folder, not into parent, with the language from
      // GetLanguageFCall; a failed or non-code result leaves m_CallBlock null and the result
      // false.
      m_CallBlock = internalApi.CreateCodeBlock(folderCompiler,
                                                          BlockClass.BlockFC, fcallnr,
                                                          this.GetLanguageFCall(), name,
                                                          blkFamilyheader, dateHeader,
                                                          blkauthorheader, true) as IFCodeBlock;
      if (m_CallBlock != null)
      {
        retVal = true;
      }

      return retVal;
    }

    /// <summary>
    /// Declares the cnv Int temp variable in the call block's Temp section; if the block has no
    /// Temp container, nothing is added.
    /// </summary>
    private void AddParams()
    {
      IMemberView memberView = GetMemberView(m_CallBlock);
      IMemberContainer tempContainer = GetSectionContainer(memberView, Section.Temp);
      if (tempContainer != null)
      {
        F_Param.AddInterfaceItem(tempContainer, ParnameCnv, "Int", null, null, false, null);
      }

    }



    /// <summary>
    /// Method creates needed convert net for checking and convertion the safety modules E/A
    /// 
    /// </summary>
    /// <param name="alg">runtime group descrition</param>
    /// <param name="myFactory">factory for network generation</param>
    /// <param name="vorProxy">IO conversion need to be performed from proxy to fblock</param>
    private void InsertConvertNet(FailsafeRuntimegroup alg, IFailsafeCompileUnitFactory myFactory, bool vorProxy)
    {
      // Counts conversion subnets. At counts 0, 4, 8 and so on, the open unit is written (except
      // at 0) and a new unit is opened, so each unit holds at most four conversions. For example,
      // six convertible tags give one unit with subnets 0 to 3 and one with 4 and 5; the second is
      // written after the loop.
      int subnetsPerCompileUnit = 0;

      if (alg != null)
      {
        IDictionary<string, IIdent> vars = alg.UsedTags;
        if (vars != null)
        {
          foreach (IIdent var in vars.Values)
          {
            // Only read tags are converted, and only when vorProxy is true.
            if (F_Param.IsRead(var) && vorProxy)
            {
              ISimpleAccess sa = var as ISimpleAccess;
              IGlobalAccess ga = var as IGlobalAccess;

              // A simple access supplies type and range; a global access supplies only the type
              // and keeps range Global; any other ident stays Unknown and is skipped.
              TypeClass tc = TypeClass.Unknown;
              OperandRange ra = OperandRange.Global;
              if (sa != null)
              {
                tc = sa.Type.TypeClass;
                ra = sa.Range;
              }
              else if (ga != null)
              {
                tc = ga.Type.TypeClass;
              }
              List<IIdent> origIdents = new List<IIdent>();
              List<IIdent> codedIdents = new List<IIdent>();
              List<IIdent> highcomponentIdents = new List<IIdent>();
              bool coded32bit=false;

              if (tc != TypeClass.Unknown)
              {
                // move into for global variable
                // but only creation of subnet for module in operant range otherwise all declared variable are converted
                if (ga != null || ra == OperandRange.Input || ra == OperandRange.Output)
                {
                  // Types without a macro mapping get a null id; when no macro is found, the tag
                  // is skipped and not counted.
                  string convertMakroId = GetConvertMakroId(tc, out coded32bit);
                  IFailsafeCompileMakro makro = null;
                  if (alg.Program != null && alg.ProgramIntern.Makros != null)
                    makro = alg.ProgramIntern.Makros.Get(convertMakroId, alg.Program.FunctionSet);

                  if(makro!=null)
                  {
                    //break on number of requested conversion calls per convert net to avoid overfloaw
                    if (subnetsPerCompileUnit % 4 == 0)
                    {
                      if (subnetsPerCompileUnit > 0)
                      {
                        myFactory.WriteCompileUnit(false, true);
                      }
                      myFactory.AppendCompileUnit(m_CallBlock, null, FCallBlock.CommentCnvNet);
                    }

                    // Receive the location indices CreateIdent registers, so those locations can
                    // be deleted after the macro is expanded.
                    int orgIndex = 0, codedIndex = 0;

                    //prepare address for make call (always with 1st position)
                    origIdents.Add(var);
                    IIdent frac32_c;
                    IIdent frac32_h;
                    if (!coded32bit)
                    {
                      frac32_c = myFactory.CreateIdent(AwlOperator.Aob, 1, typeof(IGlobalAccess), alg.AlgInfo.AlgDbNr,
                        new[] { FInterfaceGenerator.BuildCodedParamName(var, "_C", true) },
                        null, out codedIndex);
                      frac32_h = null;
                    }
                    else
                    {
                      frac32_c = myFactory.CreateIdent(AwlOperator.Aob, 1, typeof(IGlobalAccess), alg.AlgInfo.AlgDbNr,
                        new[] { FInterfaceGenerator.BuildCodedParamName(var, "_L", true) },
                        null, out codedIndex);
                      frac32_h = myFactory.CreateIdent(AwlOperator.Aob, 1, typeof(IGlobalAccess), alg.AlgInfo.AlgDbNr,
                        new[] { FInterfaceGenerator.BuildCodedParamName(var, "_H", true) },
                        null, out orgIndex);
                    }
                    codedIdents.Add(frac32_c);
                    if (frac32_h != null)
                    {
                      highcomponentIdents.Add(frac32_h);
                    }

                    // Each macro instruction is expanded with the current subnet index and the
                    // three ident lists.
                    foreach (var statement in makro.GetInstructions())
                    {
                      IIdent addBlkIdent;
                      myFactory.AddStatement(alg, statement, subnetsPerCompileUnit, origIdents,
                        codedIdents, highcomponentIdents, null, out addBlkIdent);
                    }

                    // Removes the locations the coded idents registered in the current net, using
                    // the indices CreateIdent returned.
                    if (frac32_c != null)
                    {
                      frac32_c.DeleteLocation(myFactory.NetId, codedIndex);
                    }
                    if (frac32_h != null)
                    {
                      frac32_h.DeleteLocation(myFactory.NetId, orgIndex);
                    }

                    subnetsPerCompileUnit++;
                  }
                }
              }
            }
          }
        }
      }

      // Writes the last open unit; when no tag was converted, nothing was opened and nothing is
      // written.
      if (subnetsPerCompileUnit > 0)
      {
        myFactory.WriteCompileUnit(false, true);
      }
    }


    /// <summary>
    /// Mapping for datatype of communication variable to conversion makro name
    /// </summary>
    /// <param name="opType">Datatype of parameter to build essential conversion makros</param>
    /// <param name="coded32">Marker for code format "convert to coded value use also coded value"</param>
    /// <returns>name of needed conversion makro, otherwise null if no makro could be provided</returns>
    private static string GetConvertMakroId(TypeClass opType, out bool coded32)
    {
      // Byte and Char share one macro, and Word and Int share another. coded32 is true only for
      // DWord, DInt, Time and Real, which take a high component. Any other type returns null.
      string makroName;
      coded32 = false;

      switch (opType)
      {
        case TypeClass.Bool:
          makroName = "FC_CONV_BO_FBO_300400";
          break;
        case TypeClass.Byte:
        case TypeClass.Char:
          makroName = "F1_FF15_300400";
          break;
        case TypeClass.Word:
        case TypeClass.Int:
          makroName = "FC_CONV_I_FI_300400";
          break;
        case TypeClass.DWord:
        case TypeClass.DInt:
        case TypeClass.Time:
          coded32 = true;
          makroName = "FC_CONV_DI_FDI_300400";
          break;
        case TypeClass.Real:
          coded32 = true;
          makroName = "F1_FF14_300400";
          break;
        default:
          makroName = null;
          break;
      }

      return makroName;
    }

    /// <summary>
    /// Create the call networks for the send instructions of the runtime group
    /// </summary>
    /// <param name="parent">parent container</param>
    /// <param name="alg">algorithm descriptor</param>
    /// <param name="myFactory">network factory for function block call creation</param>
    private void InsertSendNet(IFolder parent, FailsafeRuntimegroup alg, IFailsafeCompileUnitFactory myFactory)
    {
      // Each non-null send node whose called block is a code block and which has an instance DB
      // gets one call, with updateDB false, the Ctrl2Nr of AlgInfo and the node passed along;
      // ctrl2DbNr is only used on the macro path of InsertCallInstr.
      if (alg != null)
      {
        foreach (IFailsafeNode node in alg.SendInstructions)
        {
          if (node != null)
          {
            bool calledBlockFlag;
            IFCodeBlock calledBlock = node.GetCalledBlock(out calledBlockFlag) as IFCodeBlock;
            IFDataBlock idb = node.GetIDB();
            if (calledBlock != null && idb != null)
            {
              InsertCallNet(parent, alg, idb.BlockNumber, calledBlock, false, false, null, null,
                alg.AlgInfo.Ctrl2Nr, myFactory, PrivateSelIecPl, node);
            }
          }
        }
      }
    }

    /// <summary>
    /// Find the module for a logical address, first in the dictionary, otherwise in the list
    /// </summary>
    /// <param name="adr">logical address</param>
    /// <param name="moduleDict">modules by logical address, may be null</param>
    /// <param name="allModules">all modules</param>
    /// <returns>found module or null</returns>
    private IFModule GetModuleFromListOrDict(int adr, Dictionary<int, IFModule> moduleDict, IEnumerable<IFModule> allModules)
    {
      // Tries the dictionary first; on a miss or a null dictionary it scans the list and returns
      // the first module with that logical address, or null.
      IFModule module = null;
      if (moduleDict != null && !moduleDict.TryGetValue(adr, out module))
      {
        module = null;
      }
      if (module == null && allModules != null)
      {
        foreach (IFModule item in allModules)
        {
          if (item.ModuleInformation.LogicalAdr == adr)
          {
            module = item;
            break;
          }
        }
      }
      return module;
    }

    /// <summary>
    /// Find the module data info for a logical address, first in the dictionary, otherwise in the list
    /// </summary>
    /// <param name="adr">logical address</param>
    /// <param name="bgDict">module data infos by logical address, may be null</param>
    /// <param name="allBgInfos">all module data infos</param>
    /// <returns>found module data info or null</returns>
    private IFailsafeModuledataInfo GetBgInfoFromListOrDict(int adr, Dictionary<int, IFailsafeModuledataInfo> bgDict, IEnumerable<IFailsafeModuledataInfo> allBgInfos)
    {
      // Same lookup order as GetModuleFromListOrDict, matched on LogicalAdress.
      IFailsafeModuledataInfo bgInfo = null;
      if (bgDict != null && !bgDict.TryGetValue(adr, out bgInfo))
      {
        bgInfo = null;
      }
      if (bgInfo == null && allBgInfos != null)
      {
        foreach (IFailsafeModuledataInfo item in allBgInfos)
        {
          if (item.LogicalAdress == adr)
          {
            bgInfo = item;
            break;
          }
        }
      }
      return bgInfo;
    }

    /// <summary>
    /// Create driver networks 
    /// </summary>
    /// <param name="parent">parent container</param>
    /// <param name="alg">algorithm descriptor</param>
    /// <param name="outDrv">flag if output driver</param>
    /// <param name="myFactory">network factory for function block call creation</param>
    /// <param name="progressBar">Process progress bar instance for process bar update</param>
    private void InsertDrvNet(IFolder parent, FailsafeRuntimegroup alg, bool outDrv, IFailsafeCompileUnitFactory myFactory, IDomainServiceProcessState progressBar)
    {
      int subnetsPerCompilUnit = 0;
      if (alg != null)
      {

        // Entries equal to -1 are skipped.
        List<int> lAdr = alg.GetLogAdrDrv(); // driver list

        IFailsafeData failsafedata = alg.ProgramIntern.FailsafeData;

        // Module lookup by logical address for the program's controller target; the same target
        // also supplies the list used when a lookup misses.
        Dictionary<int, IFModule> moduleDict = ((IFailsafeDataInternal)failsafedata).GetModuleInfoDictionary(alg.Program.GetControllerTarget());
        Dictionary<int, IFailsafeModuledataInfo> moduledataBgDict = new Dictionary<int, IFailsafeModuledataInfo>();

        IEnumerable<IFModule> allModules = failsafedata.GetModuleInfos(alg.Program.GetControllerTarget());
        var allBgInfos = alg.ProgramIntern.BgInfos;
        // Builds an address dictionary of module data infos. On the first duplicate address the
        // dictionary is dropped, so every lookup uses the list scan and returns the first match in
        // list order.
        if (allBgInfos != null)
        {
          foreach (var moduleDataBg in allBgInfos)
          {
            if (!moduledataBgDict.ContainsKey(moduleDataBg.LogicalAdress))
            {
              moduledataBgDict.Add(moduleDataBg.LogicalAdress, moduleDataBg);
            }
            else
            {
              // force to use list
              moduledataBgDict = null;
              break;
            }
          }
        }

        if (lAdr != null)
        {
          bool castFirst = false;
          foreach (int lA in lAdr)
          {
            if (lA != -1)
            {
              IFailsafeModuledataInfo bgInfo = GetBgInfoFromListOrDict(lA, moduledataBgDict, allBgInfos);
              IFModule module = GetModuleFromListOrDict(lA, moduleDict, allModules);
              // Only addresses with module data info are processed; the module itself may be null
              // and is passed on as it is.
              if (bgInfo != null)
              {
                // Determine block modifier
                string blockModifier = "F_IO_CGP";
                // True only when the module has channels in the requested direction.
                if (InsertDriver(outDrv, bgInfo) == true)
                {
                  IFCodeBlock driverBlock = null;
                  IOfflineBlockBase b =
                    CompileFactory.BlockFinder.FindBlockByName(parent.Cpu, BlockClass.BlockFB, blockModifier);
                  if (b == null)
                    b = CompileFactory.BlockFinder.FindBlockByName(parent.Cpu, BlockClass.BlockFB,
                      "F_IO_BOI");
                  driverBlock = b as IFCodeBlock;

                  int lidbNr = bgInfo.IDBNr;

                  if (progressBar != null)
                  {
                    progressBar.ActionInfo = "F_Call(1) / "  + blockModifier + " (" + bgInfo.IDBNr + ")";
                  }

                  if (driverBlock != null)
                  {
                    // Each found driver adds a start value signature and counts as one subnet.
                    alg.AddStartvalSignature(driverBlock, null, alg.ProgramIntern.FailsafeBlockManager);
                    subnetsPerCompilUnit++;
                    // castFirst marks that a compile unit on the call block was opened for the
                    // current batch; FillCallNet also opens and writes its own unit per call.
                    if (!castFirst)
                    {
                      myFactory.AppendCompileUnit(m_CallBlock, null, (string)null);
                      castFirst = true;
                    }
                    // Called directly with module and bgInfo and updateDB true, so the driver
                    // instance DB parameters come from that module.
                    FillCallNet(parent, alg, lidbNr, driverBlock, false, true, module,
                                bgInfo, 0, myFactory, PrivateSelFEngine, null);
                  }

                  IFDataBlock driverIdb = null;
                  // The driver instance DB is found by number in the CPU, then registered as an
                  // input or output driver and as an F-block info.
                  driverIdb = CompileFactory.BlockFinder.FindBlockByAdress(parent.Cpu, BlockClass.BlockDB, lidbNr).OfType<IFDataBlock>().FirstOrDefault();
                  if (driverBlock != null && driverIdb != null)
                  {
                    if (!outDrv)
                    {
                      alg.AddDriverIn(driverBlock, driverIdb);
                    }
                    else
                    {
                      alg.AddDriverOut(driverBlock, driverIdb);
                    }
                    alg.AddFBlockInfo(driverIdb);
                    // A failed FSignature addition ends the method at once, skipping the remaining
                    // addresses and the final write.
                    if (bgInfo.FailsafeModuleInfo != null &&
                      !bgInfo.AddFSignature("FSignature"))
                    {
                      return;
                    }
                  }
                }
              }
            }
            //break on number subnettz per file, otherwise overfloaw :(
            if (subnetsPerCompilUnit % 25 == 0)
            {
              // Runs after every address, whether or not a driver was added; at each multiple of
              // 25 the unit is written and castFirst cleared.
              myFactory.WriteCompileUnit(false, true);
              castFirst = false;
            }
          }
          //cathing last block when loop is finished
          if (castFirst)
          {
            // Writes the batch that is still open when the loop ends.
            myFactory.WriteCompileUnit(false, true);
          }
        }
      }
    }

    /// <summary>
    /// Forwards every argument unchanged to FillCallNet; node defaults to null when not given.
    /// </summary>
    private void InsertCallNet(IFolder parent, FailsafeRuntimegroup alg, int idbNr, IFCodeBlock blk,
      bool corrTrc, bool updateDB, IFModule module, IFailsafeModuledataInfo bgInfo, int ctrl2DbNr, IFailsafeCompileUnitFactory myFactory,
      string privateSel, IFailsafeNode node = null)
    {
      FillCallNet(parent, alg, idbNr, blk,
        corrTrc, updateDB, module, bgInfo, ctrl2DbNr, myFactory, privateSel, node);
    }

    /// <summary>
    /// Baut den gemeinsamen Teil des Call und IDB Aufbaus für Driver, Kontroller und Diagnose
    /// </summary>
    /// <param name="parent">Targetordner</param>
    /// <param name="alg">Runtimegroup Description</param>
    /// <param name="idbNr">Intendet number for call idb</param>
    /// <param name="blk">Called block</param>
    /// <param name="corrTrc">corrosion tracing</param>
    /// <param name="updateDB">Idb parameter should set</param>
    /// <param name="myFactory">Networkfactory</param>
    /// <param name="module">Module for wich the fblock are called</param>
    /// <param name="ctrl2DbNr">Container for control 2 db number</param>
    /// <param name="bgInfo">Datablockinfo</param>
    private void FillCallNet(IFolder parent, FailsafeRuntimegroup alg, int idbNr, IFCodeBlock blk,
                             bool corrTrc, bool updateDB, IFModule module, IFailsafeModuledataInfo bgInfo,
      int ctrl2DbNr, IFailsafeCompileUnitFactory myFactory, string privateSel, IFailsafeNode node)
    {
      // Shared by driver, controller, send, copy and diagnosis calls: each call resolves the
      // instance DB, prepares it, opens a compile unit, inserts the call and writes that unit.
      IFDataBlock idb = null;

      if (blk != null)
      {
        //dealing with generated DB's where id is enough - not in alg description, but in real project
        if (idbNr != 0)
        {
          IEnumerable<IOfflineBlockBase> block = CompileFactory.BlockFinder.FindBlockByAdress(parent.Cpu, BlockClass.BlockDB, idbNr);
          if (block != null)
          {
            if (block.Any())
            {
              idb = block.First() as IFDataBlock;
            }
          }
        }

        // A non-zero number with no DB found produces nothing.
        if ((idbNr == 0) || (idb != null))
        {
          // May replace idb with a recreated DB when the FB interface changed.
          UpdateIdbStructure((IFFunctionBlock)blk, ref idb, alg);

          // For example, Ctrl1Nr 42 gives FRTG002A.
          string name = String.Format("{0}{1:X04}", "FRTG", alg.AlgInfo.Ctrl1Nr);
          idb.HeaderAuthor = name;

          alg.AddUsedBlock(blk);
          alg.AddUsedBlock(idb);

          myFactory.AppendCompileUnit(m_CallBlock, null, (string)null);

          // With updateDB, parameters come from program, module and bgInfo; a non-zero result
          // returns before the call is inserted, the blocks are flagged, or the unit is written.
          if (updateDB)
          {
            //Set idb Parameter
            if (CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(blk,
                                                                  idb, alg.Program,
                                                                  alg, module,
                                                                  bgInfo, null,
                                                                  CompileFactory.LoadGlobalHwcnInfo(),
                                                                  CompileFactory.LoadSyntaxCheck()) != 0)
            {
              return;
            }
            CompileBlock(idb, alg.ProgramIntern.MakeArtifactsResetter);
          }
          else if (idb.CompileState != ChangeState.Compiled)
          {
            CompileBlock(idb, alg.ProgramIntern.MakeArtifactsResetter);
          }

          InsertCallInstr(alg, blk, idb, corrTrc, ctrl2DbNr, myFactory, privateSel, node);


          // activate FS bit 
          SetFailsafeInLoadableBinary(blk, true);
          // Both the called block and its instance DB are flagged failsafe and registered as
          // F-block infos.
          SetFailsafeInLoadableBinary(idb, true);

          alg.AddFBlockInfo(blk);
          alg.AddFBlockInfo(idb);

          myFactory.WriteCompileUnit(false, true);
        }
      }
    }

    /// <summary>
    /// Funktion vergleicht die Änderungszeit der Schnittstelle und löscht und erzeugt den Idb neu in diesem Fall
    /// </summary>
    /// <param name="fb">block</param>
    /// <param name="idb">reference to idb</param>
    private void UpdateIdbStructure(IFFunctionBlock fb, ref IFDataBlock idb, FailsafeRuntimegroup alg)
    {
      // Compares the interface modification timestamps of FB and DB. On a mismatch the DB is
      // deleted and recreated with the same folder, number, name and headers, and the caller's
      // reference then points to the new DB. With either argument null, nothing changes.
      if ((fb != null) && (idb != null))
      {
        if (fb.TimeStamps.InterfaceModificationTime != idb.TimeStamps.InterfaceModificationTime)
        {
          string oldName = idb.Name;
          string oldHeaderName = idb.HeaderName;
          string oldHeaderFamily = idb.HeaderFamily;
          string oldHeaderAuthor = idb.HeaderAuthor;
          IFolder folder = idb.Folder;
          int oldBlockNumber = idb.BlockNumber;
          idb.Delete();
          idb = alg.ProgramIntern.FailsafeBlockManager.CreateIDB(folder, fb, oldBlockNumber, oldName,
                                                             oldHeaderName, oldHeaderFamily,
                                                             oldHeaderAuthor);
        }
      }
    }

    /// <summary>
    /// Erzeuge den Aufruf für einen FB ( für Treiber / Controller oder Diagnose )
    /// </summary>
    /// <param name="blk">called FB</param>
    /// <param name="idb">used idb for call</param>
    /// <param name="corrTrc">ktzkor2 flag</param>
    /// <param name="ctrl2dbNr">used control2 db</param>
    /// <param name="myFactory">factory for network generation</param>
    /// <param name="node">failsafe proxy  which should be called</param>
    private void InsertCallInstr(FailsafeRuntimegroup alg, IFCodeBlock blk, IFDataBlock idb, bool corrTrc,
                                       int ctrl2dbNr, IFailsafeCompileUnitFactory myFactory, string privateSel, IFailsafeNode node)
    {
      // idx2 stays 0 when no instance DB is given.
      IFailsafeCompileMakro makro = null;
      int idx1 = 0;
      int idx2 = 0;
      if (idb != null)
      {
        idx2 = idb.BlockNumber;
      }

      idx1 = blk.BlockNumber;

      // Every caller in this class passes corrTrc false, giving one CALL statement whose first
      // reference is the block and whose second is the instance DB, if any.
      if (!corrTrc)
      {
        int ctidx1 = 0;
        int ctidx2 = 0;

        IAwlStatement statement = myFactory.AddStatement();
        Type blkType = typeof(IFCBlock);
        // FBs are referenced as FB blocks and everything else as FC blocks.
        if (blk.BlockType == BlockClass.BlockFB)
        {
          blkType = typeof(IFBBlock);
        }

        IFLibraryBlock identBlock = blk.FBlockExtension as IFLibraryBlock;
        // A block marked as a PLC library element is referenced as an instruction, whatever its
        // block class.
        if (identBlock != null && identBlock.IsPlcLibElement)
        {
          blkType = typeof(IInstruction);
        }

        //knzkor == false
        IIdent ident1 = myFactory.CreateIdent(AwlOperator.Call, 1, blkType, idx1, null, blk, out ctidx1);
        IReference ref1 = statement.CreateReference(ctidx1, ident1);
        IReference ref2 = null;
        if (idb != null)
        {
          IIdent ident2 = myFactory.CreateIdent(AwlOperator.Call, 2, typeof(IDBBlock), idx2, null, idb, out ctidx2);
          ref2 = statement.CreateReference(ctidx2, ident2);
        }
        myFactory.AddOperands(statement, alg, AwlOperator.Call, ref1, ctidx1, ref2, ctidx2, 0, privateSel, node);
      }
      else
      {
        // Macro path: the block and DB idents are the original idents, and a CTRL2_DB ident is
        // added as coded when ctrl2dbNr is non-zero; without the macro, nothing is added.
        List<IIdent> orgIdent = new List<IIdent>();
        List<IIdent> codedIdents = new List<IIdent>();
        List<IIdent> highcomponentIdents = new List<IIdent>();

        if (ctrl2dbNr != 0)
        {
          int retIndex;
          string[] dbName = { "CTRL2_DB" };

          IIdent ident1 = myFactory.CreateIdent(AwlOperator.Call, 1, typeof(IDBBlock),
                                              ctrl2dbNr, dbName, null, out retIndex);
          codedIdents.Add(ident1);
        }

        if (alg.Program != null && alg.ProgramIntern.Makros != null)
          makro = alg.ProgramIntern.Makros.Get("FC_CALL_FB_UNCOND_300400", alg.Program.FunctionSet);

        if (makro != null)
        {
          int retIndex;
          string[] blkName = { "" };
          IIdent orgBlkIdent = myFactory.CreateIdent(AwlOperator.Call, 1, typeof(IFBBlock), idx1, blkName, blk, out retIndex);
          orgIdent.Add(orgBlkIdent);

          if (idb != null)
          {
            IIdent idb2 = myFactory.CreateIdent(AwlOperator.Call, 2, typeof(IDBBlock), idx2, blkName, idb, out retIndex);
            orgIdent.Add(idb2);
          }

          foreach (var statement in makro.GetInstructions())
          {
            IIdent addBlkIdent;
            // Here the CTRL2_DB list takes the first ident-list position and the block idents the
            // last.
            myFactory.AddStatement(alg, statement, 0, codedIdents, highcomponentIdents,
                highcomponentIdents, orgIdent, out addBlkIdent);
          }
        }
      }
    }


    /// <summary>
    /// All queued copy sequences go into one compile unit; with none queued nothing is written.
    /// </summary>
    private void InsertProvRcvNet(IFailsafeCompileUnitFactory myFactory)
    {
      if (m_CommunicationParams != null && m_CommunicationParams.Count > 0)
      {
        myFactory.AppendCompileUnit(m_CallBlock, null, (string)null);
        foreach (var item in m_CommunicationParams)
        {
          item.AddCommunicationCopySequence(myFactory);
        }
        myFactory.WriteCompileUnit(false, true);
      }
    }

    /// <summary>
    /// Check for valid driver combination
    /// </summary>
    /// <param name="outDriver"></param>
    /// <param name="bgInfo"></param>
    /// <returns>true on valid combination</returns>
    private bool InsertDriver(bool outDriver, IFailsafeModuledataInfo bgInfo)
    {
      // Sums the four channel counts of one direction. For example, 8 Bool inputs and no other
      // inputs give 8, so the input driver is inserted; all zeros give false and the module is
      // skipped.
      var channelCount = 0;
      if (outDriver == false)
      {
        //F-Eingabebaustein
        channelCount = bgInfo.AnzChannelBoolIn + bgInfo.AnzChannelIntIn + bgInfo.AnzChannelDIntIn + bgInfo.AnzChannelRealIn;
      }
      else
      {
        //F-Ausgabebaustein
        channelCount = bgInfo.AnzChannelBoolOut + bgInfo.AnzChannelIntOut + bgInfo.AnzChannelDIntOut + bgInfo.AnzChannelRealOut;
      }

      return channelCount != 0;
    }

    /// <summary>
    /// The copy DB parameters are set first, with the helper's result not checked. The call goes
    /// through InsertCallNet with updateDB true and the Ctrl2Nr of AlgInfo, inside a unit opened
    /// and written here.
    /// </summary>
    private void InsertAlgCommNetCopyDB(IFolder parent, FailsafeRuntimegroup alg, IFailsafeCompileUnitFactory myFactory)
    {
      IFCodeBlock blk = null;
      IFDataBlock idb = null;
      IFBlockInstance copydb = alg.CopyDb;
      if (copydb != null)
      {
        blk = copydb.Block;
        idb = copydb.Idb;
      }

      if (blk != null && idb != null)
      {
        CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(blk,
            idb, alg.Program,
            alg, null, null, null,
            CompileFactory.LoadGlobalHwcnInfo(),
            CompileFactory.LoadSyntaxCheck());

        myFactory.AppendCompileUnit(m_CallBlock, null, (string)null);

        InsertCallNet(parent, alg, idb.BlockNumber, blk,
          false, true, null, null, alg.AlgInfo.Ctrl2Nr, myFactory, PrivateSelFEngine);
        myFactory.WriteCompileUnit(false, true);
      }
    }

    /// <summary>
    /// Part 1 additionally requires AlgInfo to be present.
    /// </summary>
    private void InsertAlgCommNets1(IFolder parent, FailsafeRuntimegroup alg, IFailsafeCompileUnitFactory myFactory)
    {
      if (alg.ProgramIntern.RtgComUsed())
      {
        if (alg.AlgInfo != null)
        {
          InsertAlgCommNetCopyDB(parent, alg, myFactory);
        }
      }
    }

    /// <summary>
    /// Part 2 checks only that runtime group communication is used.
    /// </summary>
    private void InsertAlgCommNets2(IFolder parent, FailsafeRuntimegroup alg, IFailsafeCompileUnitFactory myFactory)
    {
      if (alg.ProgramIntern.RtgComUsed())
      {
        InsertAlgCommNetCopyDB(parent, alg, myFactory);
      }
    }

    /// <summary>
    /// Keeps the arguments of one AddRcvCopy call until InsertProvRcvNet replays them to the
    /// factory.
    /// </summary>
    private class FCallCommunicationParam
    {
      private readonly IFailsafeNode m_Node;
      private readonly IMember m_IdbElement;
      private readonly IFailsafeParam m_FormalParam;
      private readonly int m_IdbNr;
      private readonly bool m_DirectionFlag;
      private readonly bool m_HighComponent;

      internal FCallCommunicationParam(IFailsafeNode node,
        int idbNr,
        IMember item,
        IFailsafeParam parameter,
        bool formaPar2IdbPar,
        bool highComponent)
      {
        m_Node = node;
        m_IdbElement = item;
        m_FormalParam = parameter;
        m_IdbNr = idbNr;
        m_DirectionFlag = formaPar2IdbPar;
        m_HighComponent = highComponent;
      }

      internal void AddCommunicationCopySequence(IFailsafeCompileUnitFactory factory)
      {
        // Passes the stored values in the order they were received.
        factory.AddCommunicationCopySequence(m_Node,m_IdbNr,m_IdbElement,m_FormalParam,m_DirectionFlag,m_HighComponent);
      }
    }

  }
}
