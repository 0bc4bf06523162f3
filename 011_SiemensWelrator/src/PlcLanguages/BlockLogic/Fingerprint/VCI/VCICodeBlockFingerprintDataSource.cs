/*
 * Builds, for one code block, the list of fully qualified property adapter names whose values make
 * up its VCI fingerprint, and rewrites one of those values into readable text.
 * GetPropertyAdapterNames starts from a fixed set of name, header, numbering, language and
 * copy-protection entries. It then adds entries that depend on protection state, block type,
 * programming language, target features and namespace. When a comparison object is passed,
 * feature-gated properties are listed only if both sides support the feature.
 * TransformPropertyAdapterInputData replaces the raw GraphProperties.Language value with a label
 * derived from the block's compiler settings and leaves every other property unchanged.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Knowhow.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks.DOLExternal;
using Siemens.Welrator.Lang.PLInterface.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.DetailedView;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.VCI
{
    /// <summary>
    /// Generates the fingerprint data for a code block object.
    /// </summary>
    class VCICodeBlockFingerprintDataSource : BaseFingerprintDataSource
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rawCoreObject">Core Business Object</param>
        /// <param name="computationContext">The computation context</param>
        public VCICodeBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
            : base(rawCoreObject, computationContext)
        {
        }

        /// <summary>
        /// Gets a list of property adapters which shall be used to calculate the VCI fingerprint data.
        /// </summary>
        /// <param name="comparedTo">The business object to which the current data source shall be compared. May be null.</param>
        /// <returns>Return a list of FQNs of adapters.</returns>
        protected override List<string> GetPropertyAdapterNames(IIECPLObject comparedTo)
        {
            // These entries are listed for every code block, whatever its type, language or
            // protection; everything below is appended after them in insertion order.
            var result = new List<string>
                         {
                             //ICoreAttributes
                             "Siemens.Automation.ObjectFrame.ICoreAttributes.Name",
                             "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor",
                             "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily",
                             "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName",
                             "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion",
                             "PlcLanguages.BlockLogic.Block.UINumber",
                             "PlcLanguages.BlockLogic.Block.AutoNumber",
                             "PlcLanguages.BlockLogic.Block.LanguageType",
                             "PlcLanguages.BlockLogic.Block.CopyProtectionMode",
                             "PlcLanguages.BlockLogic.Block.CopyProtectionAssignment",
                             "PlcLanguages.BlockLogic.Block.CopyProtectionSerialNumber"
                         };

            // The plain password attribute is listed only when the core object's protection mode
            // is Password; other protection modes contribute nothing here.
            if (m_CoreObject.GetCoreAttributes().Protection == ProtectionMode.Password)
            {
                result.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Password");
            }

            // The cast requires IECPLObject to be an IBlock; any other object makes it throw
            // InvalidCastException before any later entry is added.
            IBlock block = (IBlock)IECPLObject;
            if (ManageCopyProtectionBase.IsCopyProtectionPasswordDefined(block))
            {
                result.Add("Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData.CopyProtectionPassword");
            }

            // With a write-protection password defined, the password attribute is always listed,
            // and the WriteProtection flag is listed only if the block is also currently
            // write-protected; with no password, neither is listed.
            if (((IBlockInternal)block).CurrentWriteProtectionState.WriteProtectionPasswordDefined)
            {
                if (block.IsWriteProtected)
                {
                    result.Add("PlcLanguages.BlockLogic.CodeBlock.WriteProtection");
                }

                result.Add(WriteProtectionHelper.WriteProtectionPasswordAttributeFqName);
            }

            // These two entries are added for every block, independent of type or language.
            result.Add("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess");
            result.Add("PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling");

            // This check and the ErrorOB check further down are complementary: an ErrorOB gets
            // OB_EventClass, and every other block gets EnableVariableReadback and
            // BlockAppearance.
            if (block.Blocktype != BlockClass.ErrorOB)
            {
                result.Add("PlcLanguages.BlockLogic.Block.EnableVariableReadback");
                result.Add("PlcLanguages.BlockLogic.Block.BlockAppearance");
            }

            if (DetailedViewHelper.AreFeaturesSupported(
                    CoreObject, Features.LowLatency))
            {
                // Example: this block supports LowLatency; with comparedTo null the entry is
                // added, but if comparedTo's core object lacks the feature it is left out, so a
                // property only one side can have is kept off the list.
                if (comparedTo == null || DetailedViewHelper.AreFeaturesSupported(
                        comparedTo.CoreObject, Features.LowLatency))
                {
                    result.Add("PlcLanguages.BlockLogic.Block.LowLatency");
                }
            }

            if (DetailedViewHelper.AreFeaturesSupported(
                    CoreObject, Features.BumplessDownload))
            {
                // The same both-sides rule as for LowLatency; the four bumpless-download
                // properties are added together or not at all.
                if (comparedTo == null || DetailedViewHelper.AreFeaturesSupported(
                        comparedTo.CoreObject, Features.BumplessDownload))
                {
                    result.Add("PlcLanguages.BlockLogic.Block.IsActivated");
                    result.Add("PlcLanguages.BlockLogic.Block.VolatileSize");
                    result.Add("PlcLanguages.BlockLogic.Block.RetainEnabled");
                    result.Add("PlcLanguages.BlockLogic.Block.RetainSize");
                }
            }

            if (block.Blocktype == BlockClass.ErrorOB)
            {
                result.Add("PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass");
            }

            // Language gating: STL, MCode and ProDiag get no IecCheck; DB and HGCode get IecCheck
            // but not SetFlagAutomatically; every other language gets both.
            if (block.Language != ProgrammingLanguage.STL &&
                block.Language != ProgrammingLanguage.MCode &&
                block.Language != ProgrammingLanguage.ProDiag)
            {
                result.Add("PlcLanguages.BlockLogic.CodeBlock.IecCheck");

                if (block.Language != ProgrammingLanguage.DB &&
                    block.Language != ProgrammingLanguage.HGCode)
                {
                    result.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically");
                }
            }

            // STL and MCode, which were excluded from IecCheck above, get ImplicitRegisterPassing
            // instead.
            if (block.Language == ProgrammingLanguage.STL ||
                block.Language == ProgrammingLanguage.MCode)
            {
                result.Add("PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing");
            }

            // DB and HGCode blocks get the full set of graph properties listed here.
            if (block.Language == ProgrammingLanguage.DB || block.Language == ProgrammingLanguage.HGCode)
            {
                result.Add("PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.StepSkipping");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.AcknowledgeErrors");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.PermILProcessingMANMode");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.LockOperatingModeSelection");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.CreateMinimizedDB");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.GraphVersion");
                result.Add("PlcLanguages.BlockLogic.GraphProperties.Language");

                // The graph version is read from the block's live property container; if the
                // container or the GraphVersion adapter is missing, the two version-dependent
                // properties below are skipped without error.
                IPropertyContainer currentPropertyContainer = ServiceProviderHelper.AccessService<IPropertyContainer>(block.CoreObject);
                if (currentPropertyContainer != null)
                {
                    IPropertyAdapter graphVersionAdapter = currentPropertyContainer["PlcLanguages.BlockLogic.GraphProperties.GraphVersion"];
                    if (graphVersionAdapter != null)
                    {
                        string graphBlockVersion = graphVersionAdapter.PropertyValue.ToString();
                        // ExtensionBlockName and InitialValuesAcquisition are added only when the
                        // block's version string passes the compatibility check against "V4.0".
                        if (GraphVersions.CheckVersionCompability("V4.0", graphBlockVersion))
                        {
                            result.Add("PlcLanguages.BlockLogic.GraphProperties.ExtensionBlockName");
                            result.Add("PlcLanguages.BlockLogic.GraphProperties.InitialValuesAcquisition");
                        }
                    }
                }
            }

            // These BRIVOBEX debug options only apply in a classic target context.
            if (block.IsClassicTargetContext() && block.Language == ProgrammingLanguage.BRIVOBEX)
            {
                result.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.CreateExtendedDebug");
                result.Add("PlcLanguages.BlockLogic.BRIVOBEXProperties.MonitorArrayLimits");
            }

            // Both conditions must hold: a ProDiag block on a PLC whose target lacks ProDiag
            // support gets none of these three entries.
            if (block.Language == ProgrammingLanguage.ProDiag && block.PLC.IsProDiagAvailableOnTarget())
            {
                result.Add("PlcLanguages.BlockLogic.ProDiagProperties.ProDiagVersion");
                result.Add("PlcLanguages.BlockLogic.ProDiagProperties.UseCentralTimeStamp");
                result.Add("PlcLanguages.BlockLogic.ProDiagProperties.InitialValueAcquisition");
            }

            // The null-conditional access treats a missing namespace service the same as an empty
            // namespace, so SplNamespace is listed only for a block with a non-empty namespace.
            var namespaceEntity = DlcExtensions.GetService<INamespaceEntity>(block);
            if (!string.IsNullOrEmpty(namespaceEntity?.Namespace))
            {
                result.Add("PlcLanguages.BlockLogic.Block.SplNamespace");
            }

            return result;
        }

        /// <summary>
        /// Transforms the input data which was obtained via the property adapter value into a user readable form.
        /// </summary>
        /// <param name="propertyName">The name of the property adapter for which the input has to be transformed.</param>
        /// <param name="adapterValue">The original value of the corresponding property adapter. May be null.</param>
        /// <param name="originalInputData">The original input data, identical to VCIFingerprintData.ToString(adapterValue).</param>
        /// <returns>The transformed input data.</returns>
        protected override string TransformPropertyAdapterInputData(string propertyName, object adapterValue, string originalInputData)
        {
            // Only the GraphProperties.Language adapter is rewritten; every other property returns
            // originalInputData unchanged at the end.
            if (propertyName == "PlcLanguages.BlockLogic.GraphProperties.Language")
            {
                // The block is resolved again from m_CoreObject; if it is not an IBlock or has no
                // compiler settings, control falls through and the original input data is
                // returned.
                var graphBlock = IecplUtilities.GetIECPLObject(m_CoreObject) as IBlock;
                ICompilerSettings suiteEnvironment = graphBlock?.GetCompilerSettings();
                if (suiteEnvironment != null)
                {
                    // The setting key is the block's language followed by ".Language"; for
                    // example, a block whose Language is DB reads the setting "DB.Language".
                    string suitcompilerSettingText = suiteEnvironment.Get(graphBlock.Language + ".Language");

                    // start the adaptation if compiler suite setting has any content
                    if (!string.IsNullOrEmpty(suitcompilerSettingText) && suitcompilerSettingText == "FBD_CLASSIC")
                    {
                        // Only the exact text "FBD_CLASSIC" selects the FBD label.
                        return TransformProgrammingLanguage("FBD_CLASSIC");
                    }
                    // Any other setting value, including an empty or missing one, produces the
                    // LAD_CLASSIC label, so with compiler settings present the raw adapter value
                    // is never used for this property.
                    return TransformProgrammingLanguage("LAD_CLASSIC");
                }
            }
            // Reached for all other properties and for the Language property when the block or its
            // compiler settings cannot be obtained.
            return originalInputData;
        }
    }
}
