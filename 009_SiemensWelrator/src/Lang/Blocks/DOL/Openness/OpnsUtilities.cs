/*
 * Static helpers for Openness export, import and creation. They decide which programming languages
 * may be exported, imported or created for a block class and controller target, which compile unit
 * languages a block language may contain, and which language the GRAPH networks of a block use.
 * Import checks can call IsSupportedControllerTargetLanguage. It first maps FFBD to FBD and FLAD
 * to LAD when IsFailSafeInstalled holds for the target, and then tests the target's supported
 * languages. Separately, one ident manager cookie per object is kept in a static dictionary during
 * import mode. The dictionary is created on the first registration and its cookies are disposed
 * when the engineering state leaves import mode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Symbols.DOLExternal;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Openness.Scripting;
using Siemens.Welrator.Lang.Compare.TIA.BL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.Openness
{
    internal static class OpnsUtilities
    {
        /// <summary>
        /// This dictionary is shared by all callers. It is null whenever no collection is running,
        /// and it is created and cleared together with the ModeChanged subscription.
        /// </summary>
        private static PEDictionary<IIECPLObject, IIdentManagerCookie> s_BlockIdentmanagerCookieHt;

        /// <summary>
        /// Only the call that creates the dictionary subscribes to the state passed in; later calls
        /// with a different state object add cookies without subscribing to it.
        /// </summary>
        internal static void IdentManagerRegister(IEngineeringState engineeringState, IIECPLObject iecObject)
        {
            //use for ImportMode BlockIdentManagerCookie
            if (s_BlockIdentmanagerCookieHt == null)
            {
                //in import mode we collect all blocks first
                s_BlockIdentmanagerCookieHt = new PEDictionary<IIECPLObject, IIdentManagerCookie>();
                // The handler disposes the cookies and resets the dictionary, so the next
                // registration subscribes again.
                engineeringState.ModeChanged += EngineeringModeChanged;
            }

            // Repeated registrations of the same object are ignored, so each object holds at most
            // one silent cookie until the dictionary is cleared.
            if (!s_BlockIdentmanagerCookieHt.ContainsKey(iecObject))
            {
                IIdentManagerCookie cookie = iecObject.IdentManager.Register(IdentManagerRegisterMode.Silent);
                s_BlockIdentmanagerCookieHt.Add(iecObject, cookie);
            }
        }

        /// <summary> 
        /// Disposes the collected ident manager cookies when import mode is switched off.
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="engineeringModeEventArgs"></param> 
        private static void EngineeringModeChanged(object sender, EngineeringModeEventArgs engineeringModeEventArgs)
        {
            // The cast assumes the event comes from the IEngineeringState it was subscribed to.
            var engineeringState = (IEngineeringState)sender;
            // Any mode change other than this one leaves the subscription and the collected
            // cookies in place.
            if (engineeringModeEventArgs.ImportMode && !engineeringState.ImportMode)
            {
                //switched from ImportModeON to ImportModeOff
                engineeringState.ModeChanged -= EngineeringModeChanged;

                foreach (var cookie in s_BlockIdentmanagerCookieHt.Values)
                {
                    cookie.Dispose();
                }

                // Clearing the field lets the next IdentManagerRegister start a fresh dictionary
                // and subscription.
                s_BlockIdentmanagerCookieHt = null;
            }
        }

        public static bool IsSupportedExportLanguage(ProgrammingLanguage language)
        {
            // Export depends only on the language: STL, BRIVOBEX, any GRAPH language, or one that
            // IsKopFup accepts.
            return language == ProgrammingLanguage.STL ||
                   Siemens.Welrator.PlcLanguages.BlockLogic.Openness.OpnsStaticHelper2.IsKopFup(language) ||
                   language.IsGraph() ||
                   language == ProgrammingLanguage.BRIVOBEX;
        }

        public static bool IsSupportedCreateLanguage(ProgrammingLanguage language, BlockClass blockType = BlockClass.All)
        {
            // Creation is possible only for a FunctionBlock written in ProDiag; the default All or
            // an NC block class gives false.
            if (blockType != BlockClass.FunctionBlock)
            {
                return false;
            }

            return language == ProgrammingLanguage.ProDiag;
        }

        public static bool IsSupportedImportLanguage(ProgrammingLanguage language, BlockClass blockType = BlockClass.All, VELVOTROInfo controllerTarget = null)
        {
            // GRAPH languages are refused for functions and organization blocks; with the default
            // All this filter does not apply.
            if (blockType == BlockClass.Function || blockType == BlockClass.OrganizationBlock)
            {
                if (language.IsGraph())
                {
                    return false;
                }
            }

            // The target check runs only when a target is given, and it can only narrow the
            // result.
            if (controllerTarget != null)
            {
                if (!IsSupportedControllerTargetLanguage(language, controllerTarget))
                {
                    return false;
                }
            }

            // Languages outside this switch are refused even when the target supports them;
            // KOP/FUP languages are tested with IsKopFupImport rather than the IsKopFup used for
            // export.
            switch (language)
            {
                case ProgrammingLanguage.STL:
                case ProgrammingLanguage.BRIVOBEX:
                case ProgrammingLanguage _ when language.IsKopFupImport():
                case ProgrammingLanguage _ when language.IsGraph():
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsSupportedControllerTargetLanguage(ProgrammingLanguage language, VELVOTROInfo controllerTarget)
        {
            // For a language that IsFailSafeLanguage lists, a null target throws
            // ArgumentNullException inside IsFailSafeInstalled.
            var baselanguage = IsFailSafeLanguageNeedtoConvert(language, controllerTarget);

            //Check targetDependencies
            var compileAttributes = controllerTarget.MDD.CompileAttributes as IMDDPlusServiceCompile;
            if (compileAttributes != null)
            {
                // With compile attributes, the language must be in SupportedLanguages, or be a
                // GRAPH language while plain GRAPH is listed, or be ProDiag on a target offering
                // ProDiag; for example, a GRAPH variant passes when only GRAPH is listed.
                if (!compileAttributes.SupportedLanguages.Contains(baselanguage) &&
                    !(baselanguage.IsGraph() && compileAttributes.SupportedLanguages.Contains(ProgrammingLanguage.GRAPH)) &&
                    !(baselanguage == ProgrammingLanguage.ProDiag && ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(controllerTarget)))
                {
                    return false;
                }
            }
            else if (baselanguage == ProgrammingLanguage.ProDiag && !ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(controllerTarget))
            {
                return false;
            }

            return true;
        }

        public static bool IsFailSafeLanguage(ProgrammingLanguage language)
        {
            return language.IsFKopFup() ||
                   language == ProgrammingLanguage.FSTL ||
                   language == ProgrammingLanguage.FGRAPH ||
                   language == ProgrammingLanguage.FLADLib ||
                   language == ProgrammingLanguage.FFBDLib ||
                   language == ProgrammingLanguage.SafeDataType;
        }

        //Check IsFailSafe
        public static bool IsFailSafeInstalled(VELVOTROInfo plc)
        {
            if (plc == null) throw new ArgumentNullException(nameof(plc));

            // The classifier is fetched before IsSafetyPlc is tested, so the lookup also happens
            // for non-safety PLCs.
            var classifierService = plc.Services.Get<IClassifier>();

            // All three conditions must hold: a safety PLC, a domain property
            // OpnsExportImportIsAllowed on the controller target, and a value that is true once
            // cast to bool.
            if (plc.IsSafetyPlc
                && classifierService.HasDomainProperty(plc.ControllerTarget, "OpnsExportImportIsAllowed")
                == ClassifierResult.PropertyExists
                && (bool)classifierService.GetDomainPropertyValue(plc.ControllerTarget, "OpnsExportImportIsAllowed"))
            {
                //FailSafe Lib installed
                return true;
            }

            return false;
        }

        private static ProgrammingLanguage IsFailSafeLanguageNeedtoConvert(ProgrammingLanguage language, VELVOTROInfo controllerTarget)
        {
            if (IsFailSafeLanguage(language) && IsFailSafeInstalled(controllerTarget))
            {
                // Only FFBD and FLAD are converted; other listed languages such as FSTL or FGRAPH
                // come back unchanged.
                switch (language)
                {
                    case ProgrammingLanguage.FFBD:
                        return ProgrammingLanguage.FBD;

                    case ProgrammingLanguage.FLAD:
                        return ProgrammingLanguage.LAD;
                }
            }

            return language;
        }

        public static bool IsCompileUnitLanguageSupported(ProgrammingLanguage blockLanguage,
            ProgrammingLanguage compileUnitLanguage)
        {
            if (blockLanguage == ProgrammingLanguage.GRAPH || blockLanguage == ProgrammingLanguage.Sequence)
            {
                //GRAPH container can only contain GRAPH compile units
                return compileUnitLanguage.IsGraph();
            }

            // For any block language other than GRAPH and Sequence, a compile unit of the same
            // language is accepted.
            if (blockLanguage == compileUnitLanguage)
            {
                return true;
            }

            //FBD and LAD can contain each other's networks as well as STL and BRIVOBEX networks
            if (blockLanguage == ProgrammingLanguage.FBD || blockLanguage == ProgrammingLanguage.LAD)
            {
                switch (compileUnitLanguage)
                {
                    case ProgrammingLanguage.STL:
                    case ProgrammingLanguage.BRIVOBEX:
                    case ProgrammingLanguage.FBD:
                    case ProgrammingLanguage.LAD:
                        return true;
                }
            }

            // FFBD and FLAD blocks accept only FFBD and FLAD compile units, so an STL network in
            // an FLAD block is refused.
            if (blockLanguage == ProgrammingLanguage.FFBD || blockLanguage == ProgrammingLanguage.FLAD)
            {
                if (compileUnitLanguage == ProgrammingLanguage.FFBD || compileUnitLanguage == ProgrammingLanguage.FLAD)
                {
                    return true;
                }
            }

            // Every other combination, for example an STL compile unit in a BRIVOBEX block, is
            // refused.
            return false;
        }
        /// <summary>
        /// Gets all languages in the given block.
        /// Currently limited to GRAPH and GRAPH_PLUS 
        /// </summary>
        /// <param name="block"></param>
        /// <returns>OpennessLanguages, defaults to <see cref="ProgrammingLanguage.FBD"/></returns>
        public static ProgrammingLanguage GetLanguageInNetworks(IBlock block)
        {
            // Plus PLCs read the GRAPH_PLUS key and other PLCs read the GRAPH key; block.PLC must
            // not be null.
            var key = block.PLC.IsPlusPLC ? "GRAPH_PLUS.OpennessLanguage" : "GRAPH.OpennessLanguage";
            var languageString = block.GetCompilerSettings().Get(key);
            // A missing setting, or text that Enum.TryParse cannot turn into a
            // ProgrammingLanguage, falls back to FBD; TryParse also accepts numeric strings.
            if (languageString != null && Enum.TryParse<ProgrammingLanguage>(languageString, out var programmingLanguage))
            {
                return programmingLanguage;
            }
            return ProgrammingLanguage.FBD;
        }
    }
}
