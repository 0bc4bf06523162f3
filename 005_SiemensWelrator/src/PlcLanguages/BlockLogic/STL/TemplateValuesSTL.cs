using Siemens.Automation.DomainModel;
using Siemens.Welrator.DataOpenness.Version;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Services;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTemplateSupport;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using SplTypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL
{
    /// <summary>
    /// Fills in template parameters (data type, operation, cardinality) of STL instruction calls
    /// from the instruction library.
    /// </summary>
    public static class TemplateValuesSTL
    {
        /// <summary>
        /// Sets template values on instruction usage (if instruction usage is known) based on call context (block name, type and number).
        /// </summary>
        /// <param name="instruction">Instruction to set template values for.</param>
        /// <param name="blockName">Name of callee block in node (can be null, if instruction does not have xml yet).</param>
        /// <param name="blockType">Block Type.</param>
        /// <param name="blockNumber">Block Number.</param>
        /// <param name="netId">Network id.</param>
        /// <param name="uId">Unit id.</param>
        ///<returns>list of template values for instruction.</returns>
        public static IList<TemplateValue> SetTemplateValueForCodeBlock(IInstruction instruction, string blockName, Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber, int netId, int uId)
        {
            // early return if template parameters are empty / nothing to set
            if ((instruction == null) || (instruction.TemplateParameterInfo.Length == 0))
            {
                // A new empty list is returned rather than null, so callers can always enumerate
                // the result.
                return new List<TemplateValue>();
            }

            // May be null when the instruction has no usage at this network and unit; the selector
            // argument then becomes null too.
            IInstructionUsage iu = instruction.GetInstructionUsageForLocation(netId, uId);
            return SetTemplateValueForCodeBlock(
                instruction,
                (ILibraryElementServicesInternal)instruction.LibraryElementServices,
                iu,
                iu?.PrivateCompilerSelector.GetPrivateCompilerSelector(),
                GetCodeBlockNameForLibService(instruction, blockName, blockType, blockNumber));
        }

        /// <summary>
        /// Entries are only stored on the usage when at least one value was found; the list is
        /// returned either way.
        /// </summary>
        private static IList<TemplateValue> SetTemplateValueForCodeBlock(
            IInstruction instruction,
            ILibraryElementServicesInternal libService,
            IInstructionUsage instructionUsage,
            string typeOfCompiler,
            string codeBlockNameForLibService)
        {
            List<TemplateValue> templateValues = new List<TemplateValue>();
            foreach (TemplateParameter tp in instruction.TemplateParameterInfo)
            {
                switch (tp.Type)
                {
                    case TemplateType.DType:
                        {
                            // Types specific to the callee block are tried first; the generic
                            // lookup for the compiler type is only a fallback.
                            IList<ISplSwType> splSwTypes = libService.GetTemplateParameterTypesForCodeBlockAndCompilerType(tp.Name, codeBlockNameForLibService, "Siemens.Simatic.IECPL");
                            if (splSwTypes != null)
                            {
                                // Unknown and user-defined types are dropped, so only built-in
                                // types can decide the template.
                                splSwTypes = splSwTypes.Where(i => i.TypeClass != SplTypeClass.Unknown && i.TypeClass != SplTypeClass.UserDefined).ToList();
                            }
                            if (splSwTypes == null || splSwTypes.Count == 0)
                            {
                                splSwTypes = instruction.LibraryElementServices.GetTemplateParameterTypes(tp.Name, typeOfCompiler);
                                if (splSwTypes != null)
                                {
                                    splSwTypes = splSwTypes.Where(i => i.TypeClass != SplTypeClass.Unknown && i.TypeClass != SplTypeClass.UserDefined).ToList();
                                }
                            }

                            // A data type is only set when exactly one candidate is left; with
                            // none or several the parameter stays open.
                            if ((splSwTypes == null) || (splSwTypes.Count != 1))
                            {
                                continue;
                            }
                            templateValues.Add(new TemplateValue(TemplateType.DType, tp.Name, splSwTypes[0].Name));
                            break;
                        }
                    case TemplateType.LOperation:
                        {
                            // Operations for the callee block are preferred; without any, the
                            // lookup for the compiler type is used.
                            IList<string> possibleTemplateOperations = libService.GetTemplateOperationsForCodeBlock(tp.Name, codeBlockNameForLibService);
                            if (possibleTemplateOperations == null || possibleTemplateOperations.Count == 0)
                            {
                                possibleTemplateOperations = instruction.LibraryElementServices.GetTemplateOperations(tp.Name, typeOfCompiler);
                            }

                            if ((possibleTemplateOperations == null) || (possibleTemplateOperations.Count <= 0))
                            {
                                continue;
                            }
                            // With several possible operations the first one is taken.
                            templateValues.Add(new TemplateValue(TemplateType.LOperation, tp.Name, possibleTemplateOperations[0]));
                            break;
                        }

                    case TemplateType.Cardinality:
                        {
                            // get cardinality
                            int cardinality = libService.GetTemplateCardinality(tp.Name, typeOfCompiler);
                            // -1 means the library knows no cardinality, so the fixed table for
                            // known instruction names is used.
                            if (cardinality == -1)
                            {
                                cardinality = CardinalityForInstruction(instruction.Display());
                            }
                            // Zero or negative values fall back to the parameter minimum; if that
                            // is also negative, no value is added.
                            cardinality = cardinality > 0 ? cardinality : tp.Min;
                            if (cardinality > -1)
                            {
                                templateValues.Add(new TemplateValue(TemplateType.Cardinality, tp.Name, cardinality.ToString()));
                            }
                            break;
                        }
                }
            }
            // Storing values on the usage is skipped when there is nothing to store or no usage to
            // store it on.
            if (templateValues.Count > 0 && instructionUsage != null)
            {
                instructionUsage.TemplateValueHandler.SetTemplateValues(templateValues);
            }

            return templateValues;
        }

        /// <summary>
        /// Get callee block name for templateParameterInfo.
        /// </summary>
        /// <param name="instruction">Instruction to get the callee block name for.</param>
        /// <param name="blockName">Name of callee block (can be null).</param>
        /// <param name="blockType">Block Type.</param>
        /// <param name="blockNumber">Block Number.</param>
        /// <returns>The callee block name.</returns>
        private static string GetCodeBlockNameForLibService(IInstruction instruction, string blockName, Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber)
        {
            if (blockName != null)
            {
                // Normalised to upper case without double quotes so it can be compared with the
                // instruction display name.
                blockName = blockName.ToUpperInvariant().RemoveDoubleQuotes();
            }

            // Only calls without a name, or named like the instruction itself, get a name built
            // from block type and number.
            if (blockName == null || string.Equals(instruction.Display(), blockName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (blockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FC
                    || blockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.LibFC
                    || blockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FB
                    || blockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.LibFB)
                {
                    // Designator could not be used, because it always returns FC/FB and not LibFC/LibFB.
                    // For this case we need to construct a block name ourself.

                    int? originalPartnumber = GetLibraryOriginalPartNumberFromCodeBlock(instruction, blockType, blockNumber);
                    if (originalPartnumber != null)
                    {
                        // A library block is looked up by its original part number, not its number
                        // in this project.
                        blockNumber = (int)originalPartnumber;
                    }
                    // For example a LibFB with number 5 gives "LibFB 5".
                    blockName = $"{blockType.ToString()} {blockNumber}";
                }
            }
            // Without a name the instruction display name is used, so the result is never null.
            return blockName ?? instruction.Display();
        }

        /// <summary>
        /// Get the original part number of the library block with the given type and number.
        /// Returns null if no unique block is found.
        /// </summary>
        /// <param name="instruction">Instruction providing the block context.</param>
        /// <param name="blockType">Block Type.</param>
        /// <param name="blockNumber">Block Number.</param>
        /// <returns>The original part number or null.</returns>
        private static int? GetLibraryOriginalPartNumberFromCodeBlock(IInstruction instruction, Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, int blockNumber)
        {
            IIECPLObject block = instruction.IdentManager.ExternalContext.ContextBL;
            IList<IIECPLObject> compatibleBlocks = block?.PLC.Lookup.FindBlocksByAddress(blockType, blockNumber);
            // Null when the context has no block, or when zero or several blocks share the
            // address.
            if (compatibleBlocks == null || compatibleBlocks.Count != 1)
            {
                return null;
            }
            return compatibleBlocks[0].PlcLibraryInfo?.OriginalPartNumber;
        }

        /// <summary>
        /// Get how often the instruction can be called.
        /// Returns -1 if the instruction is not handled.
        /// </summary>
        /// <param name="instructionName"></param>
        /// <returns></returns>
        public static int CardinalityForInstruction(string instructionName)
        {
            // A null name is rejected instead of being treated as an unknown instruction.
            if (instructionName == null)
            {
                throw new ArgumentNullException(nameof(instructionName)); 
            }

            int result = -1;

            // Matching ignores case, so "mux" and "MUX" give the same value.
            switch (instructionName.ToUpperInvariant())
            {
                case "MIN":
                case "MAX":
                    // Three is needed because MinMax is initialized with special cardinalities {(PlcVersion.Inf, 2), (PlcVersion.V17, 3), (PlcVersion.V18, 3)}.
                    result = 3;
                    break;

                case "MUX":
                case "DEMUX":
                    // MUX and DEMUX always get a fixed cardinality of 32.
                    result = 32;
                    break;
            }
            return result;
        }
    }
}
