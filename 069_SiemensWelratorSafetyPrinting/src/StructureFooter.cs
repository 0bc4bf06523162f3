/*
 * Builds the footer signature text for safety printouts and stores it once, as the document's
 * "DocumentSignature" attribute. InitStructure fills RootNode with signatures, the product version
 * and a short program state: four elements on a classic CPU, which adds a block-folder signature,
 * and three otherwise. LayoutStructure reads these back by position and fills them into a resource
 * pattern. It substitutes no-signature and inconsistent texts when the provider cannot generate a
 * clearance document. The version that is printed comes from SafetyProductVersionString, not from
 * the stored element.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Printing.Resources;
using IPrintNode = Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode;

namespace Siemens.Welrator.Safety.Printing
{
    internal class StructureFooter : Structure
    {
        protected override string GetContentPrefix()
        {
            return "_0_Footer";
        }

        protected override void InitStructure()
        {
            // Every CPU that is not classic takes the plus path.
            if (IsClassicCpu)
            {
                // Full Signatures on Classic CPU only
                InitStructureForClassic();
                return;
            }
            InitStructureForPlus();
        }

        private void InitStructureForClassic()
        {
            var printData = ComponentProvider.FailsafePrintDataEngine.GeneralData;
            var releaseMagService = ComponentProvider.ReleaseManagementService;

            var signatureForDocumentation = StructureGeneralInfo.GetSignatureFromLastCompile(printData);
            var signatureForCompletenessCheck = StructureGeneralInfo.GetSignatureOverAllBlocksInBlockFolder(printData);
            var safetyProductVersionString = releaseMagService.GetCurrentSafetyProductVersion().DisplayName + " " + releaseMagService.GetCurrentSafetyProductVersion().DisplayVersion;
            var programState = GetShortProgramState();

            // Elements go to positions 0 to 3 in the order added below. LayoutStructureForClassic
            // reads positions 0, 1 and 3 by index, so reordering the Add calls changes the footer.
            this.RootNode = CreatePrintNode("Root");

            // Add the signature from the last compile
            RootNode.Add(CreatePrintElement("SignatureFromLastCompile", signatureForDocumentation));

            // Add the signature over all failsafe blocks in the block folder
            RootNode.Add(CreatePrintElement("SignatureOverAllBlocksInBlockFolder", signatureForCompletenessCheck));

            // Add safety product version string
            RootNode.Add(CreatePrintElement("SafetyVersionStringAtLastCompile", safetyProductVersionString));

            // Add program state information
            RootNode.Add(CreatePrintElement("FailsafeConsistencyState", programState));
        }

        private void InitStructureForPlus()
        {
            var printData = ComponentProvider.FailsafePrintDataEngine.GeneralData;
            var releaseMagService = ComponentProvider.ReleaseManagementService;

            string signatureForDocumentation;
            // Unlike the classic path, this path already stores the no-signature text when no
            // clearance document can be generated. The layout checks the same flag again.
            if (!ComponentProvider.CanGenerateClearanceDocument)
            {
                signatureForDocumentation = Master.NoSignature;
            }
            else
            {
                signatureForDocumentation = StructureGeneralInfo.GetPlainFunctionalOverallSignature(printData);
            }

            var safetyProductVersionString = releaseMagService.GetCurrentSafetyProductVersion().DisplayName + " " + releaseMagService.GetCurrentSafetyProductVersion().DisplayVersion;
            var programState = GetShortProgramState();

            // The positions here are 0 for the signature, 1 for the version and 2 for the state,
            // which is why LayoutStructureForPlus reads "0" and "2".
            RootNode = CreatePrintNode("Root");

            // Add the signature from the last compile
            RootNode.Add(CreatePrintElement("SignatureFromLastCompile", signatureForDocumentation));

            // Add safety product version string
            RootNode.Add(CreatePrintElement("SafetyVersionStringAtLastCompile", safetyProductVersionString));

            // Add program state information
            RootNode.Add(CreatePrintElement("FailsafeConsistencyState", programState));
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            if (IsClassicCpu)
            {
                LayoutStructureForClassic(clientContentDocument);
                return;
            }
            LayoutStructureForPlus(clientContentDocument);
        }

        /// <summary>
        /// Returns the version to be shown in the footer.
        /// Using STRING directly here because this should never be in any resx, since it is only used for VXX internal tests.
        /// </summary>
        private string SafetyProductVersionString
        {
            get
            {
                // When the translation-test developer setting is active, a fixed test label
                // replaces the real version. WorkingContext must be non-null here, so this
                // property must not be read after Discard.
                if (((IFailsafeDevSetting)WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch)).IsDeveloperSettingActive((DevelopmentSettings)FailsafeBit.TranslationTest))
                {
                    return ("STEP 7 Safety VXX Test only");
                }

                var softwareVersion = ComponentProvider.ReleaseManagementService.GetCurrentSafetyProductVersion();
                var versionText = softwareVersion.DisplayName + " " + softwareVersion.DisplayVersion;
                // For a prototype, the prototype label is appended, so the result is the name, the
                // version and the label separated by single spaces.
                if (ComponentProvider.ReleaseManagementService.IsPrototypeVersion())
                {
                    versionText += " " + Master.GeneralInfo_PrototypeVersionLabel;
                }

                return versionText;
            }
        }

        private void LayoutStructureForClassic(IClientContentDocument ccd)
        {
            // Positions 0, 1 and 3 hold the compile signature, the block-folder signature and the
            // program state from InitStructureForClassic. Position 2, the stored version, is not
            // read.
            var valueIcd = GetKey("0");
            var valueApp = GetKey("1");
            var safetyState = GetKey("3");

            // Without a clearance document, both signatures print as the no-signature text and the
            // state prints as inconsistent, whatever was stored. The last slot then adds the
            // see-safety-notes text; otherwise that slot is empty.
            var signature = string.Format(Master.SafetyFooter_Syntax,
                ComponentProvider.CanGenerateClearanceDocument ? valueIcd : Master.NoSignature,
                ComponentProvider.CanGenerateClearanceDocument ? valueApp : Master.NoSignature,
                ComponentProvider.CanGenerateClearanceDocument ? safetyState : Master.SafetyFooter_ProgramStateInconsistent,
                SafetyProductVersionString,
                ComponentProvider.CanGenerateClearanceDocument ? "" : Master.SeeSafetyNotes
                );

            // The attribute is added only when it is absent. The first footer laid out into a
            // document keeps its signature, and later ones change nothing.
            if (!ccd.DocumentationAttributes.Exists("DocumentSignature"))
            {
                ccd.DocumentationAttributes.Add("DocumentSignature", signature);
            }
        }

        private void LayoutStructureForPlus(IClientContentDocument ccd)
        {
            var valueIcd = GetKey("0");
            var safetyState = GetKey("2");

            var signature = string.Format(Master.SafetyFooter_PlusSyntax,
                ComponentProvider.CanGenerateClearanceDocument ? valueIcd : Master.NoSignature,
                ComponentProvider.CanGenerateClearanceDocument ? safetyState : Master.SafetyFooter_ProgramStateInconsistent,
                SafetyProductVersionString,
                ComponentProvider.CanGenerateClearanceDocument ? "" : Master.SeeSafetyNotes
            );

            if (!ccd.DocumentationAttributes.Exists("DocumentSignature"))
            {
                ccd.DocumentationAttributes.Add("DocumentSignature", signature);
            }
        }

        /// <summary>
        /// Lets callers check whether a footer signature is already present. A null document counts
        /// as having none.
        /// </summary>
        public static bool Exists(IClientContentDocument ccd)
        {
            if (ccd == null)
            {
                return false;
            }
            return ccd.DocumentationAttributes.Exists("DocumentSignature");
        }

        private string GetShortProgramState()
        {
            // FailsafeDataUpgradeFailed maps to the changed text. Consistent and
            // FailsafeDataUpgradeChanged both map to the consistent text, and Inconsistent maps to
            // the inconsistent text. Any other value gives "??".
            var programState = ComponentProvider.GetRestrictiveConsistencyState();

            if (programState == FailsafeConsistencyState.FailsafeDataUpgradeFailed)
            {
                return Master.SafetyFooter_ProgramStateChanged;
            }

            if (programState == FailsafeConsistencyState.Consistent)
            {
                return Master.SafetyFooter_ProgramStateConsistent;
            }

            if (programState == FailsafeConsistencyState.FailsafeDataUpgradeChanged)
            {
                return Master.SafetyFooter_ProgramStateConsistent;
            }

            if (programState == FailsafeConsistencyState.Inconsistent)
            {
                return Master.SafetyFooter_ProgramStateInconsistent;
            }

            return "??";
        }
    }
}
