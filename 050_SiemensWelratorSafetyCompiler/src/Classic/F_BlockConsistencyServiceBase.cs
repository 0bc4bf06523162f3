/*
 * Decides, for a compile command, whether a failsafe program is compiled and in which state (none,
 * block, module or full), and keeps the resulting program object where later compile steps can
 * find it. Init stores the progress state, command and compile data and resets per-run state.
 * FailsafeInit then either reuses a program already registered for the id or, for a single
 * selection or a qualifying multi-selection of blocks, checks installed products and access
 * rights, determines the compile state and creates and registers a new program. The compile state
 * comes from a chain of checks on block change state, checksum, stored signatures, library display
 * version, idents, the overall signature and per-module signatures. When compile common data with
 * arguments exists, programs and changed-module lists are stored there under string keys;
 * otherwise programs are kept in a local dictionary keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MetaAttributes;
using Siemens.Automation.ObjectFrame.MetaInfo;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Common.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Inf.DOLExternal.DispatchRegistry;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockReference;
using Siemens.Welrator.Lang.BlockHandling.BlockAdapters.Interfaces;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TypeConverter;
using Siemens.Welrator.Safety.Interface.Os;
using Siemens.Welrator.Safety.Interface.Observing;
using Siemens.Welrator.Safety.Interface.FSX.Descriptor;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.NameService;
using Siemens.Welrator.Safety.Compiler.CompileNotification;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.Workflow;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>
  /// Derived services must assign SelectedCompileObjects before calling Init, because FailsafeInit
  /// reads it to find the CPU and to choose between single and multi-selection handling. Every
  /// service accessor below reads straight through the injected dependency object and caches
  /// nothing.
  /// </summary>
  internal abstract class F_BlockConsistencyServiceBase
  {
    protected Siemens.Automation.DomainServices.IDomainServiceProcessState ProgressBar { get; private set; }

    /// <summary>
    /// Holds the folder or CPU the compile works on. For a single block selection it is replaced by
    /// that block's folder, and GetFailsafeProgram overwrites it with the registered program's
    /// BlockContainer, so later GetCpu and GetBlockTable calls resolve from it.
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.FOM.IFObject MyCompileObject { get; private set; }

    /// <summary>
    /// Set only for a single block selection. The multi-selection path sets it to null, so the new
    /// program's Block2Compile stays null there.
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase MyCompileBlockObject { get; private set; }

    /// <summary>
    /// Read by FailsafeInit through Init and by GetCpuFromSelectedObjects; a null or empty list
    /// leads to no new program being created.
    /// </summary>
    protected IList<Siemens.Automation.ObjectFrame.ICoreObject> SelectedCompileObjects { get; set; }

    private Siemens.Automation.CommonServices.ICommand CompileCommand { get; set; }

    /// <summary>
    /// Collects modules whose coded signature matches but whose plain signature differs; Init
    /// clears it and a full-compile result clears it again, so it only carries modules from the
    /// current check.
    /// </summary>
    readonly List<Siemens.Welrator.Safety.Interface.FOM.IFModule> m_ChangedFModules;

    /// <summary>
    /// Set by CheckPreconditions when the login check fails, without raising feedback itself, so a
    /// derived class can stop its compile step; Init resets it for each run.
    /// </summary>
    protected bool m_CancelCompileStepDueToMissingAccessRight = false;


    /// <summary>
    /// Accessor for the interface of the service for signature consistency checks.
    /// </summary>
    protected IConsistencyCheckService ConsistencyCheckService
    {
      get
      {
        // The "as" cast yields null when the dependency does not implement the interface, which is
        // why DisableSignatureNotifications checks for null before using it.
        return BlockConsistencyServiceDependencies.ConsistencyCheck as IConsistencyCheckService;
      }
    }

    /// <summary>
    /// Accessor for the failsafe data service
    /// </summary>
    protected IFailsafeData FailsafeData
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeData;
      }
    }

    /// <summary>
    /// Accessor for the failsafe signature factory
    /// </summary>
    protected IFailsafeSignatureFactory FSignatureFactory
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeSignatureFactory;
      }
    }

    protected IFailsafeAccessControlProviderService FailsafeAccessControlProviderService
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeAccessControlProviderService;
      }
    }

    protected IClassifier Classifier
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.Classifier;
      }
    }

    protected IFailsafeReleaseManagementService ReleaseManagementService
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeReleaseManagementService;
      }
    }

    protected IClassicCompileFactory CompileFactory
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.ClassicCompileFactory;
      }
    }

    private IFailsafeAccessControl FailsafeAccessControl
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.AccessControl;
      }
    }

    private IFailsafeDevSetting DevSetting
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeDevSetting;
      }
    }

    private Siemens.Welrator.HwConfiguration.FHwcn.Safety.IFEngine FEngine
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FEngine;
      }
    }


    private IFailsafeFaultInsertionTest FailsafeFaultInsertionTest
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeFaultInsertionTest;
      }
    }

    protected Siemens.Welrator.Safety.Interface.Classifier.IFailsafeClassifierCache FailsafeClassifierCache
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.FailsafeClassifierCache;
      }
    }

    protected Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory FailsafeObjectFactory
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.ObjectFactory;
      }
    }

    protected ICompileNotificationTrigger CompileNotificationTrigger
    {
      get
      {
        return this.BlockConsistencyServiceDependencies.CompileNotificationTrigger;
      }
    }

    protected IFailsafeBlockTableFactory FailsafeBlockTableFactory
    {
      get
      {
        return BlockConsistencyServiceDependencies.FailsafeBlockTableFactory;
      }
    }

    protected IBlockConsistencyServiceDependencies BlockConsistencyServiceDependencies { get; }

    /// <summary>
    /// The dictionary and the changed-module list are created once here and reused across Init
    /// calls; Init clears only the changed-module list.
    /// </summary>
    protected F_BlockConsistencyServiceBase(IBlockConsistencyServiceDependencies blockConsistencyServiceDependencies)
    {
      this.BlockConsistencyServiceDependencies = blockConsistencyServiceDependencies;
      m_FailsafeProg = new Dictionary<int, Siemens.Welrator.Safety.Interface.IFailsafeProgram>(10);

      m_ChangedFModules = new List<Siemens.Welrator.Safety.Interface.FOM.IFModule>();
    }

    /// <summary>
    /// The command and compile data must be stored before FailsafeInit runs, since
    /// GetFailsafeProgram and AddFailsafeProgram decide between the command arguments and the local
    /// dictionary by whether m_CompileCommonData and its Arguments are non-null.
    /// </summary>
    protected void Init(int id, Siemens.Automation.DomainServices.IDomainServiceProcessState progressbar, Siemens.Automation.CommonServices.ICommand command, Siemens.Welrator.Lang.Build.DOLExternal.ICompileData compileData, Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData compileCommonData)
    {
      ProgressBar = progressbar;
      CompileCommand = command;
      m_CompileData = compileData;
      m_CompileCommonData = compileCommonData;

      m_ChangedFModules.Clear();
      m_CancelCompileStepDueToMissingAccessRight = false;

      this.FailsafeInit(id, this.SelectedCompileObjects);
    }

    /// <summary>
    /// Only the progress state and command references are released; registered programs, compile
    /// data and the compile objects stay in place.
    /// </summary>
    protected void Dispose()
    {
      this.ProgressBar = null;
      this.CompileCommand = null;
    }

    /// <summary>
    /// Either developer setting short-circuits to None, which makes FailsafeInit create no program.
    /// A folder yields a state only when its CPU model has failsafe info, otherwise None. A block
    /// yields Block and also moves MyCompileObject to the block's folder so later lookups resolve
    /// through the folder.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FailsafeCompileState DetermineCompileState(IList<Siemens.Automation.ObjectFrame.ICoreObject> compileObjects)
    {
      if (IsDeveloperSettingActive(Siemens.Welrator.Safety.Interface.DevelopmentSettings.IgnoreCompileState) || IsDeveloperSettingActive(Siemens.Welrator.Safety.Interface.DevelopmentSettings.SuppressCds7Error))
      {
        return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
      }
      else
      {
        // CheckForFCompile turns a selected CPU into its program block folder, so a CPU selection
        // takes the folder branch below.
        MyCompileObject = CheckForFCompile(compileObjects);
        if (MyCompileObject != null)
        {
          if (MyCompileObject is Siemens.Welrator.Safety.Interface.FOM.IFolder)
          {
            if (HasFailsafeInfoObject())
            {
              return DetermineCompilestateOfFolder((Siemens.Welrator.Safety.Interface.FOM.IFolder)MyCompileObject);
            }
          }
          else if (MyCompileObject is Siemens.Welrator.Safety.Interface.FOM.IFBlock)
          {
            MyCompileBlockObject = (Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)MyCompileObject;
            MyCompileObject = ((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)MyCompileObject).Folder;
            return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Block;
          }
        }
      }
      return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
    }

    /// <summary>
    /// Nothing happens when a program is already registered for this id, so repeated calls within
    /// one compile reuse the first result. Otherwise AddFailsafeProgram is called even when no
    /// program was created, so a null entry is registered and a later GetFailsafeProgram for the
    /// same key reports it as listed with a null program.
    /// </summary>
    private void FailsafeInit(int id, IList<Siemens.Automation.ObjectFrame.ICoreObject> compileObjects)
    {
      Siemens.Welrator.Safety.Interface.IFailsafeProgram oldFailsafeProgram;
      FProgram newFailsafeProgram = null;

      if (!GetFailsafeProgram(id, out oldFailsafeProgram))
      {
        // The CPU is taken from the first selected object and is null when that object cannot be
        // turned into a failsafe object, which makes CheckPreconditions fail.
        Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu = GetCpu(compileObjects);

        if (this.IsSingleSelection(compileObjects))
        {
          Siemens.Welrator.Safety.Interface.FailsafeCompileState compileMode = DetermineCompileState(compileObjects);

          // The compile state is evaluated before the preconditions, so its side effects on
          // MyCompileObject and the changed-module list occur even when products or access rights
          // are missing.
          if (compileMode != Siemens.Welrator.Safety.Interface.FailsafeCompileState.None
              && this.CheckPreconditions(cpu))
          {
            // The cast to FProgram is needed to set Block2Compile and CompileState, which the code
            // sets on that type.
            newFailsafeProgram = this.CompileFactory.CreateFailsafeProgram(cpu) as FProgram;

            if (compileMode == Siemens.Welrator.Safety.Interface.FailsafeCompileState.Block)
            {
              (newFailsafeProgram).Block2Compile = MyCompileBlockObject;
            }

            newFailsafeProgram.CompileState = compileMode;

            // Consistency-changed events and access-control notifications for this CPU are
            // suspended once a program is created for it.
            this.DisableSignatureNotifications(cpu);
          }
        }
        else if (IsPureFailsafeBlockMultiSelection(compileObjects) && this.CheckPreconditions(cpu))
        {
          // A multi-selection compiles against the whole CPU, so no single block is recorded and
          // the program gets state Block with a null Block2Compile.
          this.MyCompileBlockObject = null;
          this.MyCompileObject = cpu;

          newFailsafeProgram = this.CompileFactory.CreateFailsafeProgram(cpu) as FProgram;
          newFailsafeProgram.Block2Compile = MyCompileBlockObject;
          newFailsafeProgram.CompileState = Siemens.Welrator.Safety.Interface.FailsafeCompileState.Block;

          this.DisableSignatureNotifications(cpu);
        }

        AddFailsafeProgram(id, newFailsafeProgram);
      }
    }

    /// <summary>
    /// A null CPU fails without any feedback. Products are checked first and raise a fatal
    /// missing-product message; only then is a login attempted, whose failure only sets the cancel
    /// flag.
    /// </summary>
    private bool CheckPreconditions(Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu)
    {
      if (cpu != null)
      {
        if (!AreProductsInstalled(cpu))
        {
          this.ReleaseManagementService.ShowMissingProductFeedback(cpu.ExtractEncapsulatedCoreObject(), Siemens.Automation.CommonServices.MessageClass.Fatal);
          return false;
        }

        if (!CheckAccess(cpu))
        {
          m_CancelCompileStepDueToMissingAccessRight = true;
          return false;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true only for two or more non-null objects where each one is a code or data block
    /// and the classifier returns the default ClassifierResult for it; a single failing element
    /// rejects the whole selection.
    /// </summary>
    private bool IsPureFailsafeBlockMultiSelection(IList<ICoreObject> compileObjects)
    {
      if (compileObjects == null)
      {
        return false;
      }

      if (compileObjects.Count < 2)
      {
        return false;
      }

      foreach (ICoreObject selectedObject in compileObjects)
      {
        if (selectedObject == null)
        {
          return false;
        }

        if (!selectedObject.GetObjectType().IsTypeOf(typeof(CodeBlockData))
            && !selectedObject.GetObjectType().IsTypeOf(typeof(DataBlockData)))
        {
          return false;
        }

        if (Classifier.IsInDomain(selectedObject) != default(ClassifierResult))
        {
          return false;
        }
      }

      return true;
    }

    private bool IsSingleSelection(IList<ICoreObject> compileObjects)
    {
      if (compileObjects != null && compileObjects.Count == 1)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns false when the target is not a failsafe CPU or no command is set. For a
    /// type-creation compile whose command block needs no full compile, access is granted without
    /// login; otherwise any login result other than Failed or Canceled counts as granted.
    /// </summary>
    private Boolean CheckAccess(Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu)
    {
      if (cpu is Siemens.Welrator.Safety.Interface.FOM.IFCpu && CompileCommand != null)
      {
        // Problem: If we start a 'prepare for type' command, we can't do all the access rights
        // checks, because Offline admin data is not up to date. Acess is then checked in 
        // CommandObjectForTypeCreationIsUpToDate()
        if (IsCompiledForTypeCreation() && CommandObjectForTypeCreationIsUpToDate())
        {
          return true;
        }

        IWorkingContext context = CompileCommand.WorkingContext;

        Siemens.Automation.CommonServices.AccessControl.AccessRight access = FailsafeAccessControl.Login(cpu as Siemens.Welrator.Safety.Interface.FOM.IFCpu,
          context);

        if (access != Siemens.Automation.CommonServices.AccessControl.AccessRight.Failed && access != Siemens.Automation.CommonServices.AccessControl.AccessRight.Canceled)
          return true;
      }
      return false;
    }

    private bool CheckAccess(Siemens.Welrator.Safety.Interface.IFailsafeProgram program)
    {
      if (program != null)
      {
        return CheckAccess(program.GetControllerTarget());
      }
      return false;
    }

    private Boolean IsCompiledForTypeCreation()
    {
      // Type creation is recognised only by a non-null value under the "Compile4TypeCreation"
      // argument key.
      return CompileCommand.Arguments != null && CompileCommand.Arguments["Compile4TypeCreation"] != null;
    }

    /// <summary>
    /// In some scenarios like block library type creation, the offline admin data isn't correctly updated and therefore
    /// the access right can't be retrieved in some scenarios.
    /// This methods checks if the command object type is up to date. If so, no further checks
    /// have to be done.
    /// </summary>
    private Boolean CommandObjectForTypeCreationIsUpToDate()
    {
      // In a type-creation compile the first command object must be a core object; anything else
      // is treated as an invalid command and throws rather than returning false.
      if (CompileCommand.CommandObjects == null || CompileCommand.CommandObjects.Count < 1 || !(CompileCommand.CommandObjects[0] is Siemens.Automation.ObjectFrame.ICoreObject))
      {
        throw new InvalidOperationException("Command arguments aren't valid for block library type creation!");
      }


      Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase commandObject;
      // Returns true only when the command object maps to a failsafe offline block for which
      // ShouldFullCompileBeDone gives None; a failed mapping returns false, so CheckAccess falls
      // back to the login.
      if (this.FailsafeObjectFactory.TryCreate(CompileCommand.CommandObjects[0] as Siemens.Automation.ObjectFrame.ICoreObject, out commandObject))
      {
        return this.ShouldFullCompileBeDone(commandObject) == Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
      }

      return false;
    }

    protected Boolean CheckAccess(int id)
    {
      Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
      // The found or not-found result is ignored; when nothing is registered the program stays
      // null and CheckAccess returns false.
      GetFailsafeProgram(id, out prog);
      return CheckAccess(prog);
    }

    private Boolean AreProductsInstalled(Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu)
    {
      return this.ReleaseManagementService.AreProductsInstalled(cpu.ExtractEncapsulatedCoreObject());
    }

    private void DisableSignatureNotifications(Siemens.Welrator.Safety.Interface.FOM.IFCpu controllerTarget)
    {
      if (ConsistencyCheckService != null)
      {
        (ConsistencyCheckService as IOverallSignatureEvent).SuspendConsistencyChangedEvent(controllerTarget);
      }

      FailsafeAccessControlProviderService.SuspendNotifications(controllerTarget);
    }


    protected Boolean IsDeveloperSettingActive(Siemens.Welrator.Safety.Interface.DevelopmentSettings developmentSettings)
    {
      return this.DevSetting.IsDeveloperSettingActive(developmentSettings);
    }

    /// <summary>
    /// Builds the storage key from a localized resource format filled with the id, followed by the
    /// compile base id when compile data has one. Callers that add, remove or look up programs pass
    /// 0 here rather than their own id, so one key per compile base is used;
    /// GetChangedModulesFromCommand passes its id.
    /// </summary>
    private string GetFailsafeProgIdString(int id)
    {
      String returnString = String.Format((new MultiLanguageString("S7FCO_HINT_FAILSAFE_PROGRAM", typeof(Siemens.Welrator.Safety.Interface.Feedback.Resources.FeedbackFCompiler))).ToString(), id);

      if (m_CompileData != null && m_CompileData.CompileBase != null)
      {
        returnString += m_CompileData.CompileBase.Id;
      }

      return returnString;
    }

    private string GetChangedModuleIdString(int id)
    {
      // The changed-module key is the program key with "ChangedModules" appended, so both entries
      // share the same compile-base part.
      return GetFailsafeProgIdString(id) + "ChangedModules";
    }

    /// <summary>
    /// Returns the classic driver-concept module of each stored failsafe module, or an empty list
    /// when there are no arguments or no entry under the key; the stored value is cast to List of
    /// IFModule.
    /// </summary>
    protected IEnumerable<Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.IClassicModule> GetChangedModulesFromCommand(int id)
    {
      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        string idString = GetChangedModuleIdString(id);

        if (this.IsProgramInCommand(idString, m_CompileCommonData.Arguments.AllKeys))
        {
          return ((List<Siemens.Welrator.Safety.Interface.FOM.IFModule>)m_CompileCommonData.Arguments[idString])
            .Select(t => t.GetDriverConceptModule<Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.IClassicModule>()).ToList();
        }
      }
      return new List<Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.IClassicModule>();
    }

    /// <summary>
    /// When command arguments exist the local dictionary is never consulted. A key that is present
    /// reports listed even if its value is not a failsafe program, in which case prog is null. A
    /// found program restores MyCompileObject and MyCompileBlockObject so a later compile step
    /// works on the same target.
    /// </summary>
    protected bool GetFailsafeProgram(int id, out Siemens.Welrator.Safety.Interface.IFailsafeProgram prog)
    {
      bool bListed = false;
      prog = null;

      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        string idString = GetFailsafeProgIdString(0);

        if (this.IsProgramInCommand(idString, m_CompileCommonData.Arguments.AllKeys))
        {
          prog = m_CompileCommonData.Arguments[idString] as Siemens.Welrator.Safety.Interface.IFailsafeProgram;

          if (prog != null)
          {
            this.MyCompileObject = prog.BlockContainer;
            this.MyCompileBlockObject = prog.Block2Compile;
          }
          bListed = true;
        }
      }
      else if (m_FailsafeProg != null)
      {
        bListed = m_FailsafeProg.TryGetValue(id, out prog);
      }

      return bListed;
    }

    /// <summary>
    /// Keys are compared with exact, case-sensitive string equality in a linear scan.
    /// </summary>
    private Boolean IsProgramInCommand(String str, IEnumerable<String> keys)
    {
      foreach (String s in keys)
      {
        if (s.Equals(str))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The changed-module list is stored only when command arguments exist; without them it is kept
    /// only in the field.
    /// </summary>
    private void AddChangedModules(List<Siemens.Welrator.Safety.Interface.FOM.IFModule> changedModules)
    {
      string idString = GetChangedModuleIdString(0);

      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        m_CompileCommonData.Arguments.Add(idString, changedModules);
      }
    }

    /// <summary>
    /// With command arguments, the program and an "IgnoreSafetyBlocks" value of false are added
    /// together under the shared key. Without them the local dictionary is used and an existing
    /// entry for the id is kept rather than replaced.
    /// </summary>
    private void AddFailsafeProgram(int id, Siemens.Welrator.Safety.Interface.IFailsafeProgram prog)
    {
      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        string idString = GetFailsafeProgIdString(0);

        m_CompileCommonData.Arguments.Add(idString, prog);
        m_CompileCommonData.Arguments.Add("IgnoreSafetyBlocks", false);
      }
      else if (!m_FailsafeProg.ContainsKey(id))
      {
        m_FailsafeProg.Add(id, prog);
      }
    }

    /// <summary>
    /// Removes the program from the command arguments under the shared key and from the local
    /// dictionary by id; the "IgnoreSafetyBlocks" entry added alongside it is not removed here.
    /// </summary>
    protected void RemoveFailsafeProgram(int id)
    {
      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        string idString = GetFailsafeProgIdString(0);

        m_CompileCommonData.Arguments.Remove(idString);
      }

      m_FailsafeProg.Remove(id);
    }
    protected void RemoveChangedFModulesFromCommand()
    {
      if (m_CompileCommonData != null && m_CompileCommonData.Arguments != null)
      {
        string idString = GetChangedModuleIdString(0);

        m_CompileCommonData.Arguments.Remove(idString);
      }
    }

    /// <summary>
    /// Returns the checksum of the block's loadable binary, or an empty string when the binary is
    /// missing or of another type; ShouldFullCompileBeDone treats the empty string as a reason for
    /// a full compile.
    /// </summary>
    protected string GetCRC(Siemens.Welrator.Safety.Interface.FOM.IFBlock block)
    {
      var loadableBlock = block.LoadableBlockBinary
        as Siemens.Welrator.PlcLanguages.BlockLogic.ILoadableBinary;
      if (loadableBlock != null)
      {
        return loadableBlock.Checksum;
      }
      return string.Empty;
    }

    /// <summary>
    /// Only a single selection is considered. A CPU is replaced by its program block folder, any
    /// other created failsafe object is returned unchanged, and a failed creation returns null.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FOM.IFObject CheckForFCompile(IList<Siemens.Automation.ObjectFrame.ICoreObject> compileObjects)
    {
      Siemens.Welrator.Safety.Interface.FOM.IFObject failsafeFolder = null;

      if (compileObjects.Count == 1 && this.FailsafeObjectFactory.TryCreate(compileObjects[0], out failsafeFolder) && failsafeFolder != null)
      {
        if (failsafeFolder is Siemens.Welrator.Safety.Interface.FOM.IFCpu)
        {
          failsafeFolder = ((Siemens.Welrator.Safety.Interface.FOM.IFCpu)failsafeFolder).ProgamBlockFolder;
        }
      }
      return failsafeFolder;
    }

    /// <summary>
    /// Here we check if the cpu we compile for has failsafe MC7 information as alternative to the FailSafeData
    /// </summary>
    private Boolean HasFailsafeInfoObject()
    {
      // Resolves the CPU from MyCompileObject, so it must be called after DetermineCompileState
      // has set that field.
      Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu = GetCpu(this.MyCompileObject);
      return cpu != null && cpu.CpuModel.HasFailsafeInfoCore;
    }

    /// <summary>
    /// Only the first selected object is used to find the CPU; null, empty or unconvertible input
    /// returns null.
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.FOM.IFCpu GetCpu(IList<Siemens.Automation.ObjectFrame.ICoreObject> compileObjects)
    {
      Siemens.Welrator.Safety.Interface.FOM.IFObject compileObject;
      if (compileObjects != null && compileObjects.Any() && this.FailsafeObjectFactory.TryCreate(compileObjects[0], out compileObject))
      {
        return GetCpu(compileObject);
      }

      return null;
    }

    /// <summary>
    /// Resolution order is CPU itself, then a folder's CPU, then an offline block's CPU; a folder
    /// or block whose CPU is not a failsafe CPU yields null, as does any other object.
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.FOM.IFCpu GetCpu(Siemens.Welrator.Safety.Interface.FOM.IFObject compileObject)
    {
      // CPU
      if (compileObject is Siemens.Welrator.Safety.Interface.FOM.IFCpu)
      {
        return (Siemens.Welrator.Safety.Interface.FOM.IFCpu)compileObject;
      }

        // Folder -> Must be a failsafe folder
      if (compileObject is Siemens.Welrator.Safety.Interface.FOM.IFolder)
      {
        return ((Siemens.Welrator.Safety.Interface.FOM.IFolder)compileObject).Cpu as Siemens.Welrator.Safety.Interface.FOM.IFCpu;
      }

      // Block
      if (compileObject is Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)
      {
        return ((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)compileObject).Cpu as Siemens.Welrator.Safety.Interface.FOM.IFCpu;
      }

      return null;
    }    

    /// <summary>
    /// Needed only for full compile of F-block list. If other then full compile was done before, we have to check if full compile is
    /// needed. Reason: in S7 SW F-blocks are checked next to S7 blocks in CBD7, so can be changed 
    /// without being recognized as changed here-> check all signatures in S7 CPU block list!
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FailsafeCompileState DetermineCompilestateOfFolder(Siemens.Welrator.Safety.Interface.FOM.IFolder folder)
    {
      Siemens.Welrator.Safety.Interface.FailsafeCompileState tmpState = default(Siemens.Welrator.Safety.Interface.FailsafeCompileState);
      Siemens.Welrator.Safety.Interface.FailsafeCompileState finalState = Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
      if (FailsafeFaultInsertionTest != null)
      {
        tmpState = FailsafeFaultInsertionTest.GetCompileState;
      }

      if (tmpState == default(Siemens.Welrator.Safety.Interface.FailsafeCompileState))
      {
        // User may decide to do full compile even though it is not needed
        if (!UserWantsDeltacompile())
        {
          return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
        }

        // The folder's CPU is cast directly to a failsafe CPU, so this path expects the folder to
        // belong to one.
        Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu = (Siemens.Welrator.Safety.Interface.FOM.IFCpu)folder.Cpu;

        // Check FailsafeData
        if (this.FailsafeData != null)
        {
          Int64 sig;
          if (!this.FailsafeData.GetOverallSignature(cpu, out sig) || sig == 0)
          {
            return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
          }
        }

        //Check Signatures and MC7-Infos of S7 blocks
        Siemens.Welrator.Safety.Interface.IFailsafeBlockTable blockTableList = this.FailsafeBlockTableFactory.GetOrCreateBlockTable(cpu, Siemens.Welrator.Safety.Interface.FailsafeBlockTableContext.Complete);

        if (blockTableList != null)
        {
          // The block table is initialised for the CPU before AllBlocks is read, so the element
          // list reflects the current block state.
          blockTableList.Init(cpu);

          IFailsafeBlockList allFailsafeBlocks = blockTableList.AllBlocks;

          List<Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement> failsafeListElements =
                    new List<Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement>();

          if (allFailsafeBlocks != null)
          {
            // get all elements, even if they are not listed
            failsafeListElements = allFailsafeBlocks.GetListElements(true);
          }

          foreach (Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement element in failsafeListElements)
          {
            // The loop stops at the first Full; FullWithoutFeedback is only remembered, so later
            // blocks can still turn the result into Full.
            Siemens.Welrator.Safety.Interface.FailsafeCompileState block2CompileState = ShouldFullCompileBeDone(element.FomBlock);

            if (block2CompileState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full)
            {
              return block2CompileState;
            }

            if (block2CompileState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.FullWithoutFeedback)
            {
              finalState = Siemens.Welrator.Safety.Interface.FailsafeCompileState.FullWithoutFeedback;
            }
          }
        }

        // Check Signature, MC7-Infos of failsafe modules
        tmpState = CheckSignatureAndModuleInfos(cpu);
      }

      if ((tmpState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.None) && (finalState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.FullWithoutFeedback))
      {
        return finalState;
      }

      return tmpState;
    }

    /// <summary>
    /// Delta compile is assumed unless the "AdditionalCompileInfo" argument equals "REBUILD_ALL",
    /// compared case-insensitively; a missing command or argument means delta compile.
    /// </summary>
    private Boolean UserWantsDeltacompile()
    {
      if (CompileCommand != null && CompileCommand.Arguments != null)
      {
        string arguments = CompileCommand.Arguments["AdditionalCompileInfo"] as string;

        if (arguments != null && arguments.Equals("REBUILD_ALL", StringComparison.InvariantCultureIgnoreCase))
        {
          // REBUILD ALL -> user DIDN'T want delta compile
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Only failsafe blocks are examined and anything else gives None. Checks run in a fixed order
    /// and the first failing one returns: change state not InSync, empty checksum, missing block
    /// info or mismatching stored signature, changed library version, then ident problems.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FailsafeCompileState ShouldFullCompileBeDone(Siemens.Welrator.Safety.Interface.FOM.ICommonBlockBase block)
    {
      if (block is Siemens.Welrator.Safety.Interface.FOM.IFBlock)
      {
        if (((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)block).CompileState != ChangeState.InSync)
        {
          return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
        }

        if (String.IsNullOrEmpty(GetCRC((Siemens.Welrator.Safety.Interface.FOM.IFBlock)block)))
        {
          return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
        }

        if (!((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)block).HasBlockInfo
            || !CheckSignatures(((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)block).BlockInfo))
        {
          return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
        }
        Siemens.Welrator.Safety.Interface.FailsafeCompileState libCompileState = HasLibVersionChanged((Siemens.Welrator.Safety.Interface.FOM.IFBlock)block);

        // HasLibVersionChanged currently returns only None or Full, so the FullWithoutFeedback
        // branch of this test is not reached by it.
        if (libCompileState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full || libCompileState == Siemens.Welrator.Safety.Interface.FailsafeCompileState.FullWithoutFeedback)
        {
          return libCompileState;
        }

        if (!CheckIdents((Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase)block))
        {
          return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
        }
      }
      return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
    }

    /// <summary>
    /// Blocks with a coded block extension skip the ident check. For others an ident manager is
    /// registered for the duration of the check and disposed by the using block; any reported ident
    /// problem makes the check fail.
    /// </summary>
    private Boolean CheckIdents(Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase block)
    {
      var codedBlock = block as Siemens.Welrator.Safety.Interface.FOM.IFBlock;
      if (codedBlock != null && 
          codedBlock.HasBlockExtension && 
          codedBlock.FBlockExtension is Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock)
      {
          return true;
      }
      using (Siemens.Welrator.Safety.Interface.FOM.IFailsafeIdentManager identManagerWrapper = block.RegisterIdentManager(false))
      {
        if (identManagerWrapper.IdentManager.CheckIdents().Any())
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Only a valid instance data block with non-empty type and version GUIDs of a library block is
    /// checked; a changed display version of its encapsulated block then requires a full compile,
    /// and every other case gives None.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FailsafeCompileState HasLibVersionChanged(Siemens.Welrator.Safety.Interface.FOM.IFBlock block)
    {
      Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock instanceBlock = block as Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock;

      if (instanceBlock == null || !instanceBlock.IsValid)
      {
        return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
      }

      Guid versionGuid;
      // The success results of both TryGet calls are not used; only the resulting GUID values
      // decide, through the Guid.Empty comparisons below.
      instanceBlock.TryGetVersionGuidOfLibraryBlock(out versionGuid);
      Guid typeGuid;
      instanceBlock.TryGetTypeGuidOfLibraryBlock(out typeGuid);
      if (!typeGuid.Equals(Guid.Empty)
          && !versionGuid.Equals(Guid.Empty)
          && HasDisplayVersionChanged(block.ExtractEncapsulatedBlock<Welrator.PlcLanguages.BlockLogic.IBlock>()))
      {
        return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
      }


      return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
    }

    /// <summary>
    /// Without a table passed in, the table of the CPU behind MyCompileObject is used; a missing
    /// table, block list or element list leaves everything untouched.
    /// </summary>
    protected void DeleteAllCompilerBlocks(Siemens.Welrator.Safety.Interface.IFailsafeBlockTable blockTable)
    {
      if (blockTable == null)
      {
        blockTable = GetBlockTable();
      }

      if (blockTable != null)
      {
        IFailsafeBlockList allFailsafeBlocks = blockTable.AllBlocks;
        if (allFailsafeBlocks != null)
        {
          List<Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement> failsafeListElements = allFailsafeBlocks.GetFailsafeListElements(true);
          if (failsafeListElements != null)
          {
            DeleteCompilerBlocks(failsafeListElements);
          }
        }
      }
    }

    /// <summary>
    /// Valid blocks chosen by IsBlock2Delete are collected first and passed to the factory in a
    /// single delete call, even when the list is empty.
    /// </summary>
    private void DeleteCompilerBlocks(IEnumerable<Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement> blocks)
    {
      if (blocks == null)
      {
        return;
      }
      var offlineBlocks = new List<Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase>();
      foreach (Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement elem in blocks)
      {
        if (IsBlock2Delete(elem) && elem.FomBlock != null && elem.FomBlock.IsValid)
        {
          offlineBlocks.Add((IOfflineBlockBase)elem.FomBlock);       
        }
      }
      FailsafeObjectFactory.Delete(offlineBlocks);
    }

    private Boolean IsBlock2Delete(Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement elem)
    {
      Boolean deleteBlock = false;
      // Compile macros and the listed system block types are always deleted; compatible, main and
      // subordinated blocks are deleted only under the library-related conditions below.
      Siemens.Welrator.Safety.Interface.FailsafeBlockType type = elem.FunctionTypeInFailsafeProgram;

      if (IsCompileMacro(elem) || IsFailsafeSystemBlock(type))
      {
        deleteBlock = true;
      }
      else if (type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.CompatibleFBlockType)
      {
        // Compatible failsafe blocks F-DBs ar deleted if they have a FLib instance as function block,
        // to prevent compatibility issues.
        // Compatible F-DBs, that don't have FLib instances are considered
        // legacy and are not deleted with the whole failsafe program.
        if (elem.FomBlock != null && elem.FomBlock.IsValid && elem.FomBlock is Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock)
        {
          if (((Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock)(elem.FomBlock)).HasFunctionBlock)
          {
            Siemens.Welrator.Safety.Interface.FOM.IFFunctionBlock fb = ((Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock)(elem.FomBlock)).FunctionBlock;
            if (fb != null && fb.IsValid && this.CompileFactory.CreateClassicBlockHelper().IsFLibProxy(fb.Language))
            {
              deleteBlock = true;
            }
          }
        }
      }
      else if (type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.MainFBlockType && HasDisplayVersionChanged(elem.Block)
        && this.CompileFactory.CreateClassicBlockHelper().OriginatesFromLibrary(elem.FomBlock))
      {
        // Out of date F-FCs are deleted
        deleteBlock = true;
      }
      else if (type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.SubordinatedFBlock && HasDisplayVersionChanged(elem.Block))
      {
        // Out of date F-DBs are deleted
        Siemens.Welrator.Safety.Interface.FOM.IFFunctionBlock basedBlock = this.CompileFactory.CreateClassicBlockHelper().GetBasedBlock(elem.FomBlock as Siemens.Welrator.Safety.Interface.FOM.IFInstanceDataBlock);
        if (basedBlock != null && this.CompileFactory.CreateClassicBlockHelper().OriginatesFromLibrary(basedBlock))
        {
          deleteBlock = true;
        }
      }
      return deleteBlock;
    }

    /// <summary>
    /// Lists the block types that are always removed with the compiler-generated blocks; types not
    /// named here fall through to the other rules in IsBlock2Delete.
    /// </summary>
    private Boolean IsFailsafeSystemBlock(Siemens.Welrator.Safety.Interface.FailsafeBlockType type)
    {
      if (type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.StandardFBType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.SystemBlock
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FBlockVersionChangeNeeded
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibVersionChangeNeeded
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalFModuleType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalFlibFBType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalSubordinatedFBType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalFlibDBType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalGlobalDBType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FModuleType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FReactionType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FDriveDeviceType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FlibInternalFlibFCType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FRuntimeGroupType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FIODataBlockType
        || type == Siemens.Welrator.Safety.Interface.FailsafeBlockType.FSystemDataBlockType)
      {
        return true;
      }
      return false;
    }

    protected Boolean HasDisplayVersionChanged(Welrator.PlcLanguages.BlockLogic.IBlock libBlock)
    {
      return BlockConsistencyServiceDependencies.FailsafeLibraryService.CommonServices.LibBlockDisplayVersionChanged(libBlock);
    }

    /// <summary>
    /// A block counts as a compile macro only if it is in FUP, its header author is "SafeSys", its
    /// family is "F_COMPIL" and its name starts with "FC_"; all comparisons are case-sensitive.
    /// </summary>
    private bool IsCompileMacro(Siemens.Welrator.Safety.Interface.IFailsafeBlockListElement blockElem)
    {
      Boolean isCompileMacro = false;
      if (blockElem != null && blockElem.Block != null)
      {
        Welrator.PlcLanguages.BlockLogic.IBlockHeader header = blockElem.Block.Header;

        if (blockElem.Block.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FUP
            && header.Author == "SafeSys"
            && header.Family == "F_COMPIL"
            && blockElem.Block.Name.StartsWith("FC_"))
        {
          isCompileMacro = true;
        }
      }
      return isCompileMacro;
    }

    /// <summary>
    /// Returns null when MyCompileObject does not lead to a failsafe CPU.
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.IFailsafeBlockTable GetBlockTable()
    {
      Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu = GetCpu(MyCompileObject);
      if (cpu != null)
      {
        return this.FailsafeBlockTableFactory.GetOrCreateBlockTable(cpu, Siemens.Welrator.Safety.Interface.FailsafeBlockTableContext.Complete);
      }

      return null;
    }

    /// <summary>
    /// Returns state if full compilation is neccessary because of missing or wrong signatures.
    /// MC7 signature of block must c.p. with actual CRC information
    /// </summary>
    private Siemens.Welrator.Safety.Interface.FailsafeCompileState CheckSignatureAndModuleInfos(Siemens.Welrator.Safety.Interface.FOM.IFCpu selectedControllerTarget)
    {
      if (CheckSignatureAndModuleInfosForFullCompile(selectedControllerTarget))
      {
        m_ChangedFModules.Clear();
        return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Full;
      }

      if (m_ChangedFModules.Count == 0)
      {
        return Siemens.Welrator.Safety.Interface.FailsafeCompileState.None;
      }

      return Siemens.Welrator.Safety.Interface.FailsafeCompileState.Module;
    }

    /// <summary>
    /// method is done to avoid danger of too deep backward compatibility
    /// </summary>
    private bool CheckSignatureAndModuleInfosForFullCompile(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      if (fCpu.FModules.Count() != 0)
      {
        foreach (Siemens.Welrator.Safety.Interface.FOM.IFModule module in fCpu.FModules)
        {
          string calcSignature;
          string calcSignatureCoded;

          if (!module.SignatureLogic.CalculateSignatures(out calcSignature, out calcSignatureCoded))
          {
            return true; //Calculation of signatures not possible
          }
          if (!module.HasModuleSignature)
          {
            return true;
          }

          if (module.ModuleSignature.ValueStringCoded == calcSignatureCoded)
          {
            if (module.ModuleSignature.ValueString != calcSignature)
            {
              m_ChangedFModules.Add(module);
            }
          }
          else
          {
            //Delete MC7-Info and compile everything
            return true;
          }
        }
        AddChangedModules(m_ChangedFModules);
      }
      return false;
    }

    /// <summary>
    /// Converts the block's checksum string with SignatureConverter to a 16-bit value and compares
    /// it with the stored block signature; a null block fails the check. ShouldFullCompileBeDone
    /// rejects an empty checksum before this is reached.
    /// </summary>
    private bool CheckSignatures(Siemens.Welrator.Safety.Interface.FOM.IFailsafeBlockInfo blockInfo)
    {
      Siemens.Welrator.Safety.Interface.FOM.IFBlock codedBlock = (Siemens.Welrator.Safety.Interface.FOM.IFBlock)blockInfo.Block;

      if (codedBlock == null)
      {
        return false;
      }

      SignatureConverter converter = new SignatureConverter();
      ushort codedSignature = Convert.ToUInt16(converter.ConvertFromString(GetCRC(codedBlock)));

      if (blockInfo.BlockMC7Signature == codedSignature)
      {
        return true;
      }
      return false;
    }
    

    /// <summary>
    /// Builds a program for the current folder and reads its failsafe info. With recreate, the
    /// hardware update handler is also run for the compile object's target. When the global data
    /// block cannot be read or recreate is set, non-unique system names return their error list
    /// without writing; otherwise the missing blocks are written. An empty list means success or
    /// nothing to do.
    /// </summary>
    protected List<Siemens.Automation.CommonServices.MessageCellParameters> RecreateMissingBlocks(bool recreate)
    {
      if (MyCompileObject != null)
      {
        FProgram fProg = CompileFactory.CreateFailsafeProgram(MyCompileObject as Siemens.Welrator.Safety.Interface.FOM.IFolder) as FProgram;

        if (fProg != null)
        {
          fProg.ReadFailsafeInfo(false);

          if (recreate)
          {
            // it's needed when we're trying to create missing Sys-DB and possibilities that 
            // they were not created when adding F-CPU to HW, and also missing blocklist
            var cpuUpdateEventArgs = new Siemens.Welrator.HwConfiguration.FHwcn.Safety.CpuUpdateEventArgs(null, "FEngine.Compile");

            Siemens.Automation.ObjectFrame.ICoreAttributes attributes = this.MyCompileObject.ExtractEncapsulatedCoreObject().GetCoreAttributes(true);

            if (attributes != null)
            {
              FEngine.HandleHwcnUpdate(attributes.Target, cpuUpdateEventArgs);
            }
          }

          // With recreate set the global data block is written even when reading it succeeded,
          // because the hardware update may have created blocks.
          if (!fProg.ReadGlobDB(false, false) || recreate)
          {
            //Check blocks again if they are created
            List<Siemens.Automation.CommonServices.MessageCellParameters> errorList = null;

            if (!fProg.AreSystemNamesUnique(out errorList))
            {
              return errorList;
            }

            // overwrite all missing blocks
            fProg.WriteGlobDB(ProgressBar);
          }
        }
      }
      return new List<Siemens.Automation.CommonServices.MessageCellParameters>();
    }
    /// <summary>
    /// Get FCpu from Selected Compile Objects
    /// </summary>
    protected Siemens.Welrator.Safety.Interface.FOM.IFCpu GetCpuFromSelectedObjects()
    {
      return this.GetCpu(this.SelectedCompileObjects);
    }

    /// <summary>
    /// Used only when compile common data has no arguments; otherwise programs are kept in the
    /// command arguments.
    /// </summary>
    private readonly Dictionary<Int32, IFailsafeProgram> m_FailsafeProg;

    /// <summary>
    /// Set by Init; whether it and its Arguments are null decides where programs and changed
    /// modules are stored.
    /// </summary>
    private Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData m_CompileCommonData;

    /// <summary>
    /// Set by Init; its compile base id, when present, becomes part of every storage key.
    /// </summary>
    private Siemens.Welrator.Lang.Build.DOLExternal.ICompileData m_CompileData;

  }
}
