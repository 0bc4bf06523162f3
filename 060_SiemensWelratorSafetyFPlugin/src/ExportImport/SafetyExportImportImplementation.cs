namespace Siemens.Welrator.Safety.FPlugin.ExportImport
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Xml;
  using System.Xml.Linq;

  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.UI.Controls;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Safety.FPlugin.ExportImport.Handler;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.Communication;
  using Siemens.Welrator.Safety.Interface.Extensions;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
  using Siemens.Welrator.Safety.Interface.SwUnit;
  using Siemens.Welrator.Safety.Utilities.BusinessLogic;
  using Siemens.Welrator.Safety.Utilities.Common;
  using Siemens.Welrator.Safety.Core;

  using IToolManagementService = Siemens.Automation.ObjectFrame.IToolManagementService;
  using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

  internal class SafetyExportImportImplementation : AbstractDlc, VelvoTroDataExportImport, IFBlockCreationClassificationHandler
  {
    #region Fields

    private IDevelopmentSettingSwitch m_DisableFCompile;
    private IDevelopmentSettingSwitch m_EnableExportImportOfTypes;
    private IProgramSettingsSwitch m_ProgramSettingsSwitch;

    internal const string FailsafeAdditionalDataElementName = "FailsafeAdditionalData";
    internal const string FBlockIdentityElementName = "FBlockIdentity";

    private readonly Dictionary<ICoreObject, FBlockIdentity> m_ImportedCodedBlocks =
      new Dictionary<ICoreObject, FBlockIdentity>();

    /// <summary>
    /// Blocks matching any of these predicates survive the folder cleanup. Only the global DB of
    /// classic F-CPUs is listed at start; imported blocks are added later.
    /// </summary>
    private readonly IList<Func<IFBlock, bool>> m_BlockFiltersForFailsafeBlocksToPreserveFromDeletion
      = new List<Func<IFBlock, bool>>
        {
          block => ((IHasFcpu)block).FCpu.TypeInformation.IsClassic && block.Name.Equals("F_GLOBDB")
        };

    #endregion Fields

    #region Construction

    private SafetyExportImportImplementation()
    {
    }

    #endregion Construction

    #region Methods

    protected override void OnPostAttach()
    {
      Register<ITagService>(Dlcs.TagService);
      Register<ICommandProcessor>(Dlcs.CommandProcessor);
      Register<IFlexibleF_LinkService>(Dlcs.FlexibleF_LinkService);
      Register<IRuntimegroupBlFactory, RuntimegroupBlFactory>();
      Register<IDevelopmentSettingSwitchFactory, DevelopmentSettingSwitchFactory>();
      Register<IProgramSettingsSwitchFactory, ProgramSettingsSwitchFactory>();
      Register<IExportImportHandlerFactory, ExportImportHandlerFactory>();
      Register<IInterfaceCommonFactory, Interface.Common.Implementation.InterfaceCommonFactory>();
      Register<ISafetySwUnitService>(Dlcs.SafetySwUnitService);
      Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
    }

    protected ICommandProcessor CommandProcessor
    {
      get { return Resolve<ICommandProcessor>(); }
    }

    #endregion Methods
    
    #region Implementation of VelvoTroDataExportImport

    /// <summary>
    /// Callback method of PLC data export. Called once before
    /// any of the other interface methods are called.
    /// </summary>
    /// <param name="arguments">Callback method of
    /// PLC data export. Called once before any of the other
    /// interface methods are called.</param>
    public void PreExport(NameObjectCollection arguments)
    {
      DirectoryInfo path;
      ICoreObject plc;
      if (!arguments.TryGetValue("Controller", out plc) || plc == null)
        throw new InvalidOperationException("PLC cannot be found in the arguments.");

      if (!arguments.TryGetValue("SourceFolder", out path) || path == null)
        throw new InvalidOperationException("Import folder info cannot be found in the arguments.");

      // F-compilation stays disabled for the whole export until PostExport disposes the switch. It
      // is set even when the controller is not an F-CPU.
      DisableFCompileSetting();

      ExecuteActionForFCpu(
        plc,
        fCpu =>
          {
            // Suppresses creation of a default F-program while the export runs. The switch is
            // disposed again in PostExport.
            ChangeDefaultFProgrammeSetting(false);

            var blocks = GetUserKnowHowProtectedCodeBlocks(fCpu).ToList();

            // The dialog only lists the protected block names and blocks until confirmed; the
            // export still goes on afterwards.
            if (blocks.Any())
            {
              MessageBox.Show(
                blocks.Select(t => t.Name).Aggregate((x, y) => x + Environment.NewLine + y),
                "There are user know how protected blocks which can not be exported.", "User Knowhow Protected Blocks",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Resolve<IExportImportHandlerFactory>().Export(fCpu, path);
          });
    }

    /// <summary>
    /// Callback method of PLC data export. Called once after
    /// all of the other interface methods are called.
    /// </summary>
    /// <param name="arguments">Callback method of
    /// PLC data export. Called once after all of the
    /// other interface methods are called.</param>
    public void PostExport(NameObjectCollection arguments)
    {
      ICoreObject plc;
      if (!arguments.TryGetValue("Controller", out plc) || plc == null)
        throw new InvalidOperationException("PLC cannot be found in the arguments.");

      // Must pair with DisableFCompileSetting in PreExport. m_DisableFCompile is set there only
      // after the controller and folder checks pass.
      RestoreFCompileSetting();

      ExecuteActionForFCpu(
        plc,
        fCpu =>
          {
            // The program settings switch is only created in PreExport when the target is an
            // F-CPU, and the same check guards this restore.
            RestoreDefaultFProgramSetting();
          });
    }

    /// <summary>
    /// Callback method of PLC data import. Called once before any of the other interface methods are called.
    /// </summary>
    /// <param name="arguments">Callback method of PLC data import. Called once before any of the other interface methods are called.</param>
    public void PreImport(NameObjectCollection arguments)
    {
      ICoreObject plc;
      if (!arguments.TryGetValue("Controller", out plc) || plc == null)
        throw new InvalidOperationException("PLC cannot be found in the arguments.");

      ExecuteActionForFCpu(
        plc,
        fCpu =>
          {
            // Existing safety content and unit environment are cleared before the import brings in
            // the new program.
            ProjectUtilities.CleanupSPLContent(
              fCpu,
              FailsafeObjectFactory,
              Resolve<ITagService>(),
              Resolve<IRuntimegroupBlFactory>(),
              Resolve<IFlexibleF_LinkService>());

            ProjectUtilities.CleanupSafetyUnitEnvironment(fCpu, Resolve<ISafetySwUnitService>());

            ChangeDefaultFProgrammeSetting(false);

            // Kept enabled from PreImport until PostImport disposes it through
            // RestoreExportImportType.
            m_EnableExportImportOfTypes =
              Resolve<IDevelopmentSettingSwitchFactory>().CreateDevelopmentSettingSwitcher().EnableSettings(
                DevelopmentSettings.ExportImportTypes);
          });
    }

    /// <summary>
    /// Callback method of PLC data import. Called once after all of the other interface methods are called.
    /// </summary>
    /// <param name="arguments">Callback method of PLC data import. Called once after all of the other interface methods are called.</param>
    public void PostImport(NameObjectCollection arguments)
    {
      ICoreObject target;
      if (!arguments.TryGetValue("Controller", out target) || target == null)
        throw new InvalidOperationException("PLC cannot be found in the arguments.");

      DirectoryInfo path;
      if (!arguments.TryGetValue("SourceFolder", out path) || path == null)
        throw new InvalidOperationException("Import folder info cannot be found in the arguments.");

      ExecuteActionForFCpu(
        target,
        fCpu =>
          {
            // Runs only when there is no hosting unit yet, so a repeated import does not create a
            // second one.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.ManageSafetyEnvironmentAsSafetyInUnits))
            {
              var unitService = Resolve<ISafetySwUnitService>();
              if (!unitService.GetSafetyHostingUnits(target).Any())
              {
                using (var progSettingsSwitch = Resolve<IProgramSettingsSwitchFactory>().CreateProgramSettingsSwitch())
                {
                  // The program settings switch stays active only inside this using block. Its
                  // effect ends when the block is disposed.
                  progSettingsSwitch.CreateSafetyInUnitEnvironment(true);
                  if (unitService.ManageSafetyInSwUnitsOptionIsApplicable(target))
                  {
                    string hintMessage = null;
                    if (ProjectUtilities.CanMoveLegacyProgramToSafetyHostingUnit(fCpu))
                    {
                      ProjectUtilities.MoveLegacyProgramToSafetyHostingUnit(unitService.CreateSafetyHostingUnit(target));
                      // The O format writes the UTC timestamp in round-trip ISO 8601 form.
                      hintMessage = String.Format("[{0:O}]SafetyInUnitsMoved - {1}", DateTime.UtcNow, fCpu.Name);
                    }
                    else
                    {
                      hintMessage = String.Format("[{0:O}]SafetyInUnitsNotMoved - {1}: due to unresolvable restrictions", DateTime.UtcNow, fCpu.Name);
                    }
                    // The result goes to both trace listeners and the console.
                    Trace.WriteLine(hintMessage);
                    Console.WriteLine(hintMessage);
                  }
                }
              }
            }

            // These Dispose calls need the switches created in PreImport. Without a prior
            // PreImport on an F-CPU they throw NullReferenceException.
            RestoreDefaultFProgramSetting();
            RestoreExportImportType();

            // ignore order includes for compilation and link update
            using (
              Resolve<IDevelopmentSettingSwitchFactory>().CreateDevelopmentSettingSwitcher().EnableSettings(
                  DevelopmentSettings.CleanUpImport, DevelopmentSettings.IgnoreOrderForImportCompileAndIncludes))
            {
              // The compiler folder is cleared before the import, while the I/O driver and
              // resource blocks are cleared after it. The preservation filters filled during
              // import therefore apply to the later deletions.
              DeleteAllCompilerFolderBlocks(fCpu);
              Resolve<IExportImportHandlerFactory>().Import(fCpu, path);

              DeleteAllSafetyIoDriverBlocks(fCpu);
              DeleteAllSafetyResourcesBlocks(fCpu);

              ProjectUtilities.RemoveTRefLinks(fCpu);
              // Address ranges may have changed through the import and link removal, so the state
              // of every tag in every table is recomputed.
              RevalidateTags(fCpu);
            }
          });
    }

    #endregion Implementation of VelvoTroDataExportImport

    #region Implementation of Synchronizing of F-Blocks.

    /// <summary>
    /// Export the additional data for the block. This is an optional step
    /// If data is exported an <b>ImportAdditionalData</b> expected.
    /// This method is called after the block has been exported.
    /// </summary>
    /// <param name="coreObject">The core object which is contained in the block. Will not be null.</param>
    /// <param name="writer">The xml writer used to write data. Will not be null</param>
    public void ExportAdditonalDataFor(ICoreObject coreObject, XmlWriter writer)
    {
      if (coreObject == null)
        throw new ArgumentNullException("coreObject");

      if (writer == null)
        throw new ArgumentNullException("writer");

      // Only blocks with an always-copy link to a plain block get identity data.
      // ImportAdditionalDataFor relies on the same element and attribute names, so they must stay
      // in step.
      if (HasAlwaysCopyLinkToPlainBlock(coreObject))
      {
        var silkValueStruct = FailsafeObjectFactory.Create<IFBlockExtension>(coreObject);

        new XElement(
          FailsafeAdditionalDataElementName,
          new XElement(
            FBlockIdentityElementName,
            new XAttribute("Role", silkValueStruct.Role),
            new XAttribute("Origin", silkValueStruct.Origin),
            new XAttribute("Group", silkValueStruct.Group),
            new XAttribute("BlockName", silkValueStruct.BlockName))).WriteTo(writer);
      }
    }

    private bool HasAlwaysCopyLinkToPlainBlock(ICoreObject block)
    {
      IFBlock fBlock;

      return FailsafeObjectFactory.TryCreate(block, out fBlock)
             && Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic().HasAlwaysCopyLinkToPlainBlock(fBlock);
    }

    /// <summary>
    /// Throws if the attribute is absent. Enum.Parse is case-sensitive here and also accepts
    /// numeric strings.
    /// </summary>
    private T GetEnumAttribute<T>(string fieldName, XElement element)
    {
      return (T)Enum.Parse(typeof(T), element.Attribute(fieldName).Value);
    }

    /// <summary>
    /// Import additional data for the object. This method is only
    /// called if data was exported for the object by the exporter.
    /// The reader is only valid for this call. Do not store a reference to it.
    /// </summary>
    /// <param name="coreObject">coreObject The core object which is contained in the block. Will not be null.</param>
    /// <param name="reader">The reader from which the data can be read. The reader is only valid for this call. Do not store a reference to it.</param>
    public void ImportAdditionalDataFor(ICoreObject coreObject, XmlReader reader)
    {
      if (coreObject == null)
        throw new ArgumentNullException("coreObject");

      if (reader == null)
        throw new ArgumentNullException("reader");

      if (reader.Name.Equals(FailsafeAdditionalDataElementName))
      {
        var xBlock = reader.ReadSubtree();
        var element = XElement.Load(xBlock);
        xBlock.Close();

        // Single throws unless exactly one identity element is present. GetEnumAttribute then
        // throws if an attribute is missing or its value is not a member of the target enum.
        var xIdentity = element.Elements(FBlockIdentityElementName).Single();

        // Dictionary.Add throws ArgumentException if the same core object is imported twice before
        // ClassifyBlock has consumed its entry.
        m_ImportedCodedBlocks.Add(
          coreObject,
          new FBlockIdentity(
            GetEnumAttribute<BlockMainRole>("Role", xIdentity),
            GetEnumAttribute<BlockOrigin>("Origin", xIdentity),
            GetEnumAttribute<BlockGroup>("Group", xIdentity),
            GetEnumAttribute<BlockName>("BlockName", xIdentity)));

        // Blocks whose identity was imported are added to the preservation filters, so the
        // compiler, I/O and resource folder cleanup in PostImport keeps them instead of deleting
        // them. This list only grows for the life of the instance.
        m_BlockFiltersForFailsafeBlocksToPreserveFromDeletion.Add(
          fBlock => fBlock.ExtractEncapsulatedCoreObject().Equals(coreObject));
        // Advances the reader past the element whose subtree was just consumed, so the caller
        // continues after it. When the current element is not ours, the reader is left untouched.
        reader.Read();
      }
    }

    /// <summary>
    /// The tag state tells you whether a tags address range are free or overlaps 
    /// with an address range of one or more other tags. 
    /// The tag state also tells you whether the tag address range overlaps with an address range 
    /// that is used for other purposes, for example, with an interface I/O field of a screen. 
    /// The following table shows all tag states and indicates their significance:
    /// -------------------------------------------------------------------------
    /// Tag state    Significance
    /// -------------------------------------------------------------------------
    /// Valid        The address range of non overlapping tag. 
    ///              In case of combining tags, the address range is free 
    ///              or overlaps with the address range of a combining tag.
    ///              To evaluate the Tag state, the PLC must be known.
    /// Shared       The address range of the tag overlaps with address 
    ///              range of one or more other tags. 
    ///              A overlapping of two Input tags is allowed.
    /// Conflict     The area of a tag address range overlaps the address 
    ///              range of another tag.
    /// Reserved	The address range of the tag overlaps with address 
    ///             range that is used for other purposes, for example, 
    ///             for an interface tag of a screen.
    /// Unknown     A CombiningTag has the state unknown if the referenced project (PLC) is unknown.
    /// -------------------------------------------------------------------------
    /// </summary>
    /// <param name="fCpu">The F-CPU</param>
    private void RevalidateTags(IFCpu fCpu)
    {
      foreach (var tag in fCpu.TagtableFolder.TagTables.SelectMany(t => t.Tags))
      {
        // Each tag in every tag table of the F-CPU is re-evaluated here.
        tag.RevalidateState(false);
      }
    }

    #endregion
    #region Helper methods

    /// <summary>
    /// Throws NullReferenceException if called without a prior ChangeDefaultFProgrammeSetting, or
    /// when called twice.
    /// </summary>
    private void RestoreDefaultFProgramSetting()
    {
      // use default F-Program setting
      m_ProgramSettingsSwitch.Dispose();
      m_ProgramSettingsSwitch = null;
    }

    private void RestoreFCompileSetting()
    {
      m_DisableFCompile.Dispose();
      m_DisableFCompile = null;
    }

    private void RestoreExportImportType()
    {
      m_EnableExportImportOfTypes.Dispose();
      m_EnableExportImportOfTypes = null;
    }

    private void DisableFCompileSetting()
    {
      m_DisableFCompile =
        Resolve<IDevelopmentSettingSwitchFactory>().CreateDevelopmentSettingSwitcher().EnableSettings(
          DevelopmentSettings.CleanUpImport);
    }

    /// <summary>
    /// The previous switch is overwritten without being disposed, so calls must alternate with
    /// RestoreDefaultFProgramSetting.
    /// </summary>
    private void ChangeDefaultFProgrammeSetting(bool createDefaultFProgram)
    {
      // use value of createDefaultFProgram as the default-f-program setting
      m_ProgramSettingsSwitch =
        Resolve<IProgramSettingsSwitchFactory>().CreateProgramSettingsSwitch().CreateDefaultFProgram(
          createDefaultFProgram);
    }

    /// <summary>
    /// Only code blocks are checked, so protected data blocks are never reported.
    /// </summary>
    private IEnumerable<IFBlock> GetUserKnowHowProtectedCodeBlocks(IFCpu fCpu)
    {
      return fCpu.FailsafeProgram.GetAllFBlocks().OfType<IFCodeBlock>().Where(t => t.IsUserKnowHowProtected);
    }

    /// <summary>
    /// The action runs only if the target can be represented as an F-CPU; otherwise nothing happens
    /// and no error is raised.
    /// </summary>
    private void ExecuteActionForFCpu(ICoreObject target, Action<IFCpu> action)
    {
      IFCpu fCpu;
      if (FailsafeObjectFactory.TryCreate(target, out fCpu))
        action(fCpu);
    }

    private void DeleteAllCompilerFolderBlocks(IFCpu fCpu)
    {
      FailsafeObjectFactory.Delete(ExcludeBlocksToPreserve(fCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder.AllBlocks));
    }

    private void DeleteAllSafetyResourcesBlocks(IFCpu fCpu)
    {
      FailsafeObjectFactory.Delete(ExcludeBlocksToPreserve(fCpu.ProgamBlockFolder.SafetyResourcesFolder.AllBlocks));
    }

    private void DeleteAllSafetyIoDriverBlocks(IFCpu fCpu)
    {
      FailsafeObjectFactory.Delete(ExcludeBlocksToPreserve(fCpu.ProgamBlockFolder.SafetyIoDataBlocksFolder.AllBlocks));
    }

    private IEnumerable<IOfflineBlockBase> ExcludeBlocksToPreserve(IEnumerable<IOfflineBlockBase> allBlocks)
    {
      return
        allBlocks.Where(
          t =>
          !(t is IFBlock) || !m_BlockFiltersForFailsafeBlocksToPreserveFromDeletion.Any(x => x.Invoke((IFBlock)t)))
          .ToList();
    }

    #endregion

    #region Implementation of IFBlockCreationClassificationHandler

    /// <summary>
    /// Returns the identity recorded during ImportAdditionalDataFor and removes it, so each entry
    /// is handed out once. Unknown blocks get default(FBlockIdentity).
    /// </summary>
    public FBlockIdentity ClassifyBlock(ICoreObject block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      FBlockIdentity result;
      if (m_ImportedCodedBlocks.TryGetValue(block, out result))
        m_ImportedCodedBlocks.Remove(block);

      return result;
    }

    public void SetAdditionalInformation(ICoreObject block)
    {
    }

    #endregion
  }
}
