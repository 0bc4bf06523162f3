/*
 * Walks every instruction ident of an ident manager and checks that the instruction's
 * implementation details are complete at each of its cross-reference locations that needs
 * checking; otherwise it throws BlockLogicException. UpdateAndCheckImplementationDetails drives
 * the loop and IsAccessKindToCheck decides for each location. The remaining helpers build the
 * diagnostic fragments that are joined into each exception message. Jump locations first have
 * their code block requested and are then checked like the other checked kinds. The whole walk
 * runs inside a registration on the ident manager that ends with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal static class InstructionsImplementationDetails
    {
        public static void UpdateAndCheckImplementationDetails(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager)
        {
            // A null manager makes the method a no-op rather than an error.
            if (identManager == null)
            {
                return;
            }

            // The using block disposes the ForEach registration when the walk finishes, including
            // when a check below throws.
            using (identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ForEach))
            {
                foreach (IIdent ident in identManager.GetIdentsByType(typeof(IInstruction), false, IdentSearchMode.Direct))
                {
                    // Idents returned for the IInstruction type that do not cast to it are skipped
                    // without error.
                    IInstruction instruction = ident as IInstruction;
                    if (instruction == null)
                    {
                        continue;
                    }

                    // One instruction may be used at many locations, and each location is examined
                    // on its own with its own usage.
                    foreach (var xRef in ident.Locations)
                    {
                        // ignore def, declare, invalid and modified accesskinds
                        // for jump labels accesskind jump will exist
                        if (xRef.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Jump)
                        {
                            // Only Jump locations reach this block. GetCodeBlock's return value is
                            // discarded, so the call serves only its effect on the implementation.
                            // It runs before the check below, which also covers Jump.
                            IInstructionUsage usage = instruction.GetInstructionUsageForLocation(xRef.NetId, xRef.UId);
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstructionImplementation impl = usage.InstructionImplementation;
                            impl.GetCodeBlock(usage.PrivateCompilerSelector.GetPrivateCompilerSelector(), true);
                        }

                        if (IsAccessKindToCheck(xRef, identManager, instruction))
                        {

                            IInstructionUsage usage = instruction.GetInstructionUsageForLocation(xRef.NetId, xRef.UId);

                            // The usage is looked up again for the same NetId and UId, and its
                            // implementation supplies the details that are validated.
                            IInstructionImplementationDetails details = usage.InstructionImplementation.GetImplementationDetails();

                            // Internal implementations pass unchecked and Unknown always throws.
                            // Every other kind needs a non-negative BlockNumber and a non-empty
                            // OriginalPartName; for example, BlockNumber -1 throws at the first
                            // test, while 0 passes on to the name test.
                            switch (details.Implementation)
                            {
                                case TypeOfInstructionImplementation.Internal:
                                    break;

                                case TypeOfInstructionImplementation.Unknown:
                                    // The message joins instruction, template, location, compile
                                    // unit and block information with the fixed explanation text.
                                    throw new BlockLogicException("TypeOfInstructionImplementation is Unknown at a IInstruction." + GetInstructionInformation(instruction)
                                                                  + GetTemplateInformation(instruction, xRef) + GetXRefInfo(xRef)
                                                                  + GetCompileUnitInformation(identManager, xRef) + GetBlockInformation(identManager) + GetUS02Explanation());

                                default:
                                    if (details.BlockNumber < 0)
                                    {
                                        throw new BlockLogicException("IInstructions need a Blocknumber in the Details." + GetInstructionInformation(instruction)
                                                                  + GetTemplateInformation(instruction, xRef) + GetXRefInfo(xRef)
                                                                  + GetCompileUnitInformation(identManager, xRef) + GetBlockInformation(identManager)+ GetUS02Explanation());

                                    }
                                    if (details.OriginalPartName.IsEmpty())
                                    {
                                        throw new BlockLogicException("IInstructions need a Name in the Details." + GetInstructionInformation(instruction)
                                                                  + GetTemplateInformation(instruction, xRef) + GetXRefInfo(xRef)
                                                                  + GetCompileUnitInformation(identManager, xRef) + GetBlockInformation(identManager)+ GetUS02Explanation());
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every access kind must appear in one of the cases. A kind that is not listed throws, so
        /// a new CrossRefAccessKind value has to be added here before such locations can be walked.
        /// </summary>
        private static bool IsAccessKindToCheck(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xRef, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, IInstruction instruction)
        {
            switch (xRef.AccessKind)
            {
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Deposit:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Jump:

                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Call:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Parameter:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.CallOn:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.CallRef:
                    // these are always Checked
                    return true;
                // Resolution is tested bitwise: an instruction counts as resolved only if every
                // bit of IdentResolved is set in IdentState, and then these locations are skipped.
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.WriteAll:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Read:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Write:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.BCDtoTemp:
                    // these are only checked when unresolved
                    if (((ulong)instruction.IdentState & (ulong)Welrator.Lang.IdentManager.DOLExternal.Ident.ManagedIdentState.IdentResolved) == (ulong)Welrator.Lang.IdentManager.DOLExternal.Ident.ManagedIdentState.IdentResolved)
                        return false;
                    return true;
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Definition:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Declare:
                case Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Modify:
                    // these are never checked
                    return false;

                default:
                    throw new BlockLogicException("Unexpected accesskind '"+ xRef.AccessKind+"' for an CrossRefLocation of an IInstruction ident found."
                                                + GetInstructionInformation(instruction) + GetTemplateInformation(instruction, xRef)
                                                + GetCompileUnitInformation(identManager, xRef) + GetBlockInformation(identManager) + GetXRefInfo(xRef));
            }
        }

        /// <summary>
        /// This fixed text is appended to the three exceptions in the main loop but not to the
        /// unexpected-access-kind message.
        /// </summary>
        private static string GetUS02Explanation()
        {
            return " Reasoning for this Exception: The V14 user stories US02a to US02c require that every CrossRefLocation deposited it's implementation to support the 'version compatible version change of a library element usage'. This is required for KHP blocks where the source can not be used, because it's encripted. The user feature added by US02 is that KHP blocks do not require a rebuild for 'compatible version changes'. In order to set the implemenation details the 'PrivateCompilerSelector' and the 'template values' have to be already deposited."; 
        }

        private static string GetInstructionInformation(IInstruction instruction)
        {
            // A null instruction gives an empty string, so the joined messages still build.
            if (instruction != null)
            {
                return string.Format(" Instruction info (Name: '{0}', RefId: '{1}')", instruction.Display(), instruction.RefId);
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns a StringBuilder, which the + concatenation in the callers turns into text
        /// through ToString. A missing usage or template handler leaves only the heading, and a
        /// null instruction gives an empty builder.
        /// </summary>
        private static StringBuilder GetTemplateInformation(IInstruction instruction, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xRef)
        {
            if (instruction != null)
            {
                IInstructionUsage usage = instruction.GetInstructionUsageForLocation(xRef.NetId, xRef.UId);
                IList<TemplateValue> templates = usage != null ? usage.TemplateValueHandler?.GetTemplateValues() : null;
                StringBuilder stringBuilder = new StringBuilder(" Template Parameter Info");
                if(templates != null)
                {
                    foreach (TemplateValue template in templates)
                    {
                        stringBuilder.Append(string.Format(" (Type: '{0}', Name: '{1}', Value: '{2}')",  template.Type, template.Name, template.Value));
                    }
                }                
                return stringBuilder;
            }
            return new StringBuilder(String.Empty);
        }

        private static string GetBlockInformation(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager)
        {
            // The block comes from the manager's external context. If the manager is not an
            // IBaseIdentManager or any step is null, the fragment is empty.
            IBlock block = (identManager as Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager)?.ExternalContext?.ContextBL as IBlock;
            if (block != null)
            {
                return string.Format(" BlockInformation (Language: '{0}', Name: '{1}', Type: '{2}', Number: '{3}')",
                         block.Language, block.Name, block.Blocktype, block.Number);
            }
            return String.Empty;
        }

        private static string GetCompileUnitInformation(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xRef)
        {
            IBlock block = (identManager as Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager)?.ExternalContext?.ContextBL as IBlock;
            // The compile unit is looked up by the location's NetId, and a null at any step yields
            // an empty fragment.
            ICompileUnit compileUnit = (block?.CompileUnits?.GetCompileUnit(xRef.NetId));
            if (compileUnit != null)
            {
                return string.Format(" CompileUnit (Language: '{0}', Context: '{1}')",
                         compileUnit.ProgrammingLanguage, compileUnit.ProgrammingContext);
            }
            return String.Empty;
        }

        private static string GetXRefInfo(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation loc)
        {
            // Unlike the other helpers, this formats the location's identifiers with no null
            // handling.
            return string.Format(" XRef (UId: '{0}', NetId: '{1}')", loc.UId, loc.NetId);
        }

    }

}
