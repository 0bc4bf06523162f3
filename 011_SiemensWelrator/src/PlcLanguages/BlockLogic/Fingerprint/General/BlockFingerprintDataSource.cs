/*
 * Five fingerprint data sources, all derived from BaseFingerprintDataSource, each decide which
 * property adapter names describe one kind of PLC object: class blocks, code blocks, data blocks,
 * method blocks and user data types. Each GetPropertyAdapterNames override builds a new list on
 * every call and adds the names in a fixed order. Some names depend on the object's own state,
 * such as its protection mode, block or data block type, language or namespace. Feature-gated
 * names also depend on the optional comparedTo object, which must support the same feature when it
 * is given. The code block source also rewrites the GRAPH language value and treats an unset
 * Simulation flag as a default value on Algorithm-scope PLCs.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Root;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Block.DOLInternal;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Library.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValueTypesModel.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Models.BGHeader;
using Siemens.Welrator.Lang.Platform.DOLExternal.Models.Variables;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Targets;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.DotNet.Contexts;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.DetailedView;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompilerSupport.SplSupport.ExtendedDebug.Entities;
using Siemens.Welrator.PlcLanguages.BlockLogic.WriteProtection;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.LanguageUtilities;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Model.ProgramBlocks.DataSets;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
  /// <summary>
  ///   A class containing the descriptive data for a 'class block'.
  /// </summary>
  internal class ClassBlockFingerprintDataSource : BaseFingerprintDataSource
  {
    #region Constructor

    public ClassBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext) :
      base(rawCoreObject, computationContext)
    {
    }

    #endregion

    /// <summary>
    /// Returns the same eight names for every class block; neither comparedTo nor the block's state
    /// changes the list.
    /// </summary>
    protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
    {
      List<string> propertyAdapterNames = new List<string>();
      var block = m_CoreObject.GetIECPLObject() as IBlock;
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.ClassBlock.BaseClass");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.ClassBlock.IExpandoInformationData.IecCheck");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.ClassBlock.IExpandoInformationData.SetEnoFlagAutomatically");
      propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion");
      return propertyAdapterNames;
    }
  }

  /// <summary>
  /// Describes a code block; its name set depends on password and write protection, on whether the
  /// block is an OB, on its language, on target features, on ProDiag availability and on its
  /// namespace.
  /// </summary>
  internal class CodeBlockFingerprintDataSource : BaseFingerprintDataSource
  {
    #region Constructor

    public CodeBlockFingerprintDataSource(ICoreObject rawCoreObject,
      IFingerprintComputationContext computationContext) :
      base(rawCoreObject, computationContext)
    {
    }

    #endregion

    /// <summary>
    /// Kept in one constant so that GetPropertyAdapterNames and IsDefaultValue use exactly the same
    /// Simulation property name.
    /// </summary>
    private const string PropertyNameSimulation = "PlcLanguages.BlockLogic.CodeBlock.Simulation";

    /// <summary>
    /// The code block should merge all code block related properties in the fingerprint.
    /// </summary>
    protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
    {
      List<string> propertyAdapterNames = new List<string>();

      // Same as in the FPluginHeader since its an aggregation point of all
      propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.UINumber");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.AutoNumber");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.LanguageType");

      // The three copy protection settings are always listed, while the password-related names
      // below are added only under conditions.
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.CopyProtectionMode");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.CopyProtectionAssignment");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.CopyProtectionSerialNumber");
      // The core Password attribute is listed only while the core attributes report password
      // protection.
      if (m_CoreObject.GetCoreAttributes().Protection == ProtectionMode.Password)
      {
        propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Password");
      }

      // This is a hard cast, so IECPLObject must be an IBlock here; any other object type throws
      // before further names are added.
      var block = (IBlock)IECPLObject;
      if (ManageCopyProtectionBase.IsCopyProtectionPasswordDefined(block))
      {
        propertyAdapterNames.Add("Siemens.Simatic.Lang.Model.Blocks.IExpandoInformationData.CopyProtectionPassword");
      }
      // A defined write protection password always adds the password attribute, and the
      // WriteProtection entry is added only while the block is also write protected. A block with
      // a password set but protection switched off therefore gets only the password attribute.
      if (block.CurrentWriteProtectionState.WriteProtectionPasswordDefined)
      {
        if (block.IsWriteProtected)
        {
          //this property has no adapter - it is compared by encryption exception
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.CodeBlock.WriteProtection");
        }
        propertyAdapterNames.Add(WriteProtectionHelper.WriteProtectionPasswordAttributeFqName);
      }
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling");

      // Non-OB blocks get readback and appearance, while OBs get OB_EventClass further down
      // instead.
      if (block.Blocktype != BlockClass.OB)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.EnableVariableReadback");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.BlockAppearance");
      }

      // A feature-gated name is added only if this block's target supports the feature and there
      // is either no comparison partner or a partner that also supports it. When a LowLatency
      // block is compared with a block whose target lacks LowLatency, the property is left out, so
      // it is not compared on either side.
      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.LowLatency))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.LowLatency))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.LowLatency");
        }
      }

      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.Simulation))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.Simulation))
        {
          propertyAdapterNames.Add(PropertyNameSimulation);
        }
      }

      // Bumpless download adds all four of its names together, or none of them.
      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.BumplessDownload))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.BumplessDownload))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.IsActivated");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VolatileSize");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.RetainEnabled");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.RetainSize");
        }
      }

      if (block.Blocktype == BlockClass.OB)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass");
      }

      // IecCheck is listed for every language except STL, PLUS_FLEXIBLE and PRODIAG, and
      // SetFlagAutomatically also excludes both GRAPH languages. A GRAPH block therefore gets
      // IecCheck but not SetFlagAutomatically, and an STL block gets neither but gets
      // ImplicitRegisterPassing below.
      if (block.Language != ProgrammingLanguage.STL &&
          block.Language != ProgrammingLanguage.PLUS_FLEXIBLE &&
          block.Language != ProgrammingLanguage.PRODIAG)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.CodeBlock.IecCheck");

        if (block.Language != ProgrammingLanguage.GRAPH_SEQUENCE &&
            block.Language != ProgrammingLanguage.GRAPH)
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically");
        }
      }

      if (block.Language == ProgrammingLanguage.STL || block.Language == ProgrammingLanguage.PLUS_FLEXIBLE)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing");
      }

      // Both GRAPH languages always get these eight settings. The two V4.0 settings are added on
      // top of them only when the version check passes.
      if (block.Language == ProgrammingLanguage.GRAPH_SEQUENCE || block.Language == ProgrammingLanguage.GRAPH)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.StepSkipping");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.AcknowledgeErrors");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.PermILProcessingMANMode");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.LockOperatingModeSelection");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.CreateMinimizedDB");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.GraphVersion");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.Language");

        // ExtensionBlockName,InitialValuesAcquisition since Graph V4.0
        IPropertyContainer propertyContainer =
          ServiceProviderHelper.AccessService<IPropertyContainer>(block.CoreObject);
        // If the block has no property container or no GraphVersion adapter, the two V4.0 names
        // are skipped without an error.
        if (propertyContainer != null)
        {
          IPropertyAdapter graphVersionAdapter = propertyContainer["PlcLanguages.BlockLogic.GraphProperties.GraphVersion"];
          if (graphVersionAdapter != null)
          {
            string propertyValueAsString = graphVersionAdapter.PropertyValue.ToString();
            // The current GraphVersion value, read as a string, is checked against "V4.0", and the
            // extension block and initial value settings are listed only when that check succeeds.
            if (GraphVersions.CheckVersionCompability("V4.0", propertyValueAsString))
            {
              propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.ExtensionBlockName");
              propertyAdapterNames.Add("PlcLanguages.BlockLogic.GraphProperties.InitialValuesAcquisition");
            }
          }
        }
      }

      // Both conditions are needed: BRIVOBEX on a non-classic target context does not get these two
      // settings.
      if (TargetContextUtilities.IsClassicTargetContext(block) 
         && (block.Language == ProgrammingLanguage.BRIVOBEX))
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.CreateExtendedDebug");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.MonitorArrayLimits");
      }

      if (block.Language == ProgrammingLanguage.PRODIAG)
      {
        // ProDiag settings need both the PRODIAG language and ProDiag support on the block's PLC.
        // A PRODIAG block on a PLC without that support gets none of the three names.
        if (ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(block.PLC))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.ProDiagProperties.ProDiagVersion");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.ProDiagProperties.UseCentralTimeStamp");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.ProDiagProperties.InitialValueAcquisition");
        }
      }

      // The null-conditional access and IsNullOrEmpty together mean that a missing namespace
      // service, a null namespace and an empty namespace all leave SplNamespace out.
      var namespaceEntity = block.GetService<INamespaceEntity>();
      if (!string.IsNullOrEmpty(namespaceEntity?.Namespace))
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.SplNamespace");
      }

      return propertyAdapterNames;
    }

    /// <summary>
    /// Only the GraphProperties.Language value is rewritten; any other property returns
    /// originalInputData unchanged.
    /// </summary>
    protected override string TransformPropertyAdapterInputData(string propertyName,
      object adapterValue, string originalInputData)
    {
      if (propertyName == "PlcLanguages.BlockLogic.GraphProperties.Language")
      {
        // The as-cast yields null for an object that is not a block, and then compilerSettings is
        // null and the original input is returned.
        var block = m_CoreObject.GetIECPLObject() as IBlock;
        var compilerSettings = block?.GetCompilerSettings();
        if (compilerSettings != null)
        {
          // The setting key is the block's language followed by ".Language". For a GRAPH block the
          // key is "GRAPH.Language", and a stored "FBD_CLASSIC" is reported as FBD_CLASSIC.
          string propertyValue = compilerSettings.Get(block.Language + ".Language");
          if (!String.IsNullOrEmpty(propertyValue))
          {
            if (propertyValue.Equals("FBD_CLASSIC"))
            {
              return TransformProgrammingLanguage("FBD_CLASSIC");
            }
          }
          // Any other stored value, including an empty or missing one, is reported as LAD_CLASSIC
          // whenever compiler settings exist.
          return TransformProgrammingLanguage("LAD_CLASSIC");
        }
      }
      return originalInputData;
    }

    /// <summary>
    /// For the Simulation property, a "False" value counts as a default only on an Algorithm-scope
    /// PLC, and any other value is never a default. All other artifacts are decided by the base
    /// class.
    /// </summary>
    protected override bool IsDefaultValue(string artifact, string value, ICoreObject comparedTo)
    {
      if (artifact == PropertyNameSimulation)
      {
        if (value == "False")
        {
          // A null comparedTo counts as supporting the feature. When the partner's target info is
          // missing, its scope compares unequal to Algorithm, so "False" is not treated as a
          // default. For example, comparing against a non-Algorithm PLC returns false even when
          // the value is "False".
          var algaFeatureExisting = (comparedTo == null)
            || (comparedTo.GetTargetInfo()?.PlcScope == PlcScope.Algorithm);
          return algaFeatureExisting
            && IECPLObject.PLC.PlcScope == PlcScope.Algorithm;
        }
        return false;
      }
      return base.IsDefaultValue(artifact, value, comparedTo);
    }
  }

  /// <summary>
  /// Describes a data block, whose name set depends mainly on its DatablockType, and on target
  /// features, password protection and namespace.
  /// </summary>
  internal class DataBlockFingerprintDataSource : BaseFingerprintDataSource
  {
    #region Constructor

    public DataBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext) :
      base(rawCoreObject, computationContext)
    {
    }

    #endregion

    /// <summary>
    /// The DB should merge all DB related properties in the fingerprint.
    /// </summary>
    protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
    {
      List<string> propertyAdapterNames = new List<string>();

      propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.UINumber");
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.AutoNumber");
      // LowLatency uses the same gate as for code blocks: this target must support it, and a
      // comparison partner, if given, must support it too.
      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.LowLatency))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.LowLatency))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.LowLatency");
        }
      }
      propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess");

      // The DatablockType checks below need IECPLObject to be an IDataBlock.
      var datablock = IECPLObject as IDataBlock;
      // Readback and appearance are skipped for InstanceClassic, GlobalClassic and GlobalLibrary.
      // These are the same three types that get Unlinked and IsWriteProtectedInAS below, so a data
      // block gets one pair or the other, never both.
      if (datablock.DatablockType.Type != DatablockType.InstanceClassic &&
          datablock.DatablockType.Type != DatablockType.GlobalClassic &&
          datablock.DatablockType.Type != DatablockType.GlobalLibrary)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.EnableVariableReadback");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.BlockAppearance");
      }

      // InstanceClassic data blocks never get the bumpless download names. Unlike code blocks,
      // VolatileSize is added here only for GlobalClassic.
      if (datablock.DatablockType.Type != DatablockType.InstanceClassic &&
          DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.BumplessDownload))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.BumplessDownload))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.IsActivated");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.RetainEnabled");
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.RetainSize");
          if (datablock.DatablockType.Type == DatablockType.GlobalClassic)
          {
            propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.VolatileSize");
          }
        }
      }
      // The Password attribute is listed only for a GlobalClassic block whose core attributes
      // report password protection.
      if ((datablock.DatablockType.Type == DatablockType.GlobalClassic)
          && m_CoreObject.GetCoreAttributes().Protection == ProtectionMode.Password)
      {
        propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Password");
      }

      if (datablock.DatablockType.Type == DatablockType.GlobalClassic ||
          datablock.DatablockType.Type == DatablockType.InstanceClassic ||
          datablock.DatablockType.Type == DatablockType.GlobalLibrary)
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked");
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS");
      }

      // OPC UA and web server accessibility use the same gate: this target must support the
      // feature, and so must comparedTo when it is given.
      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.DbAccessibleFromOpcua))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.DbAccessibleFromOpcua))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA");
        }
      }

      if (DetailedViewHelper.AreFeaturesSupported(CoreObject, Features.DbAccessibleFromWebserver))
      {
        if ((comparedTo == null) || DetailedViewHelper.AreFeaturesSupported(comparedTo.CoreObject,
          Features.DbAccessibleFromWebserver))
        {
          propertyAdapterNames.Add("PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver");
        }
      }

      // As for code blocks, SplNamespace is listed only when the namespace service exists and
      // returns a non-empty namespace.
      var namespaceEntity = datablock.GetService<INamespaceEntity>();
      if (!string.IsNullOrEmpty(namespaceEntity?.Namespace))
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.Block.SplNamespace");
      }

      return propertyAdapterNames;
    }
  }

  /// <summary>
  /// A class containing the descriptive data for a Method, Function of StructuringBlock.
  /// </summary>
  internal class MethodBlockFingerprintDataSource : BaseFingerprintDataSource
  {
    #region Constructor

    public MethodBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext) :
      base(rawCoreObject, computationContext)
    {
    }

    #endregion

    /// <summary>
    /// Only the Name attribute is listed, whatever the block's state or comparedTo.
    /// </summary>
    protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
    {
      List<string> propertyAdapterNames = new List<string>();
      var block = m_CoreObject.GetIECPLObject() as IBlock;

      propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");

      return propertyAdapterNames;
    }
  }

  internal class UserDataTypeFingerprintDataSource : BaseFingerprintDataSource
  {
    #region Constructor

    public UserDataTypeFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext) :
      base(rawCoreObject, computationContext)
    {
    }

    #endregion

    /// <summary>
    /// A user data type always gets Name. It also gets the PLCDatatype namespace property, not the
    /// Block one used for blocks, when the namespace is non-empty.
    /// </summary>
    protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
    {
      List<string> propertyAdapterNames = new List<string>();

      propertyAdapterNames.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");
      // This is a hard cast, so IECPLObject must be an IUserDataType, or the cast throws.
      var udt = (IUserDataType)IECPLObject;
      var namespaceEntity = udt.GetService<INamespaceEntity>();
      if (!string.IsNullOrEmpty(namespaceEntity?.Namespace))
      {
        propertyAdapterNames.Add("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace");
      }
      return propertyAdapterNames;
    }
  }
}
