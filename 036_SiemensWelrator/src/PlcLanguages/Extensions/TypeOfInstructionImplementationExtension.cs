using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using System;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// Extension class for IEC ST instructions.
    /// </summary>
    public static class TypeOfInstructionImplementationExtension
    {
        /// <summary>
        /// Checks whether the type of implementation is realized by an instruction implementation block.
        /// </summary>
        /// <param name="typeOfInstructionImplementation"> represents value of enum which subtype an instruction is</param>
        /// <returns>True if implementation is a instruction block</returns>
        public static bool IsImplementedByBlock(this TypeOfInstructionImplementation typeOfInstructionImplementation)
        {
            // Exactly these four kinds count as block implementations; every other kind, including
            // None, yields false here and NotSpecified from ToBlockType.
            return typeOfInstructionImplementation == TypeOfInstructionImplementation.StandardDerivedFunctionBlock
                   || typeOfInstructionImplementation == TypeOfInstructionImplementation.DerivedFunctionBlock
                   || typeOfInstructionImplementation == TypeOfInstructionImplementation.DerivedFunction
                   || typeOfInstructionImplementation == TypeOfInstructionImplementation.StandardDerivedFunction;
        }

        /// <summary>
        /// Maps a TypeOfInstructionImplementation to the BlockClass.
        /// </summary>
        /// <param name="typeOfInstructionImplementation">represents value of enum which subtype an instruction is</param>
        /// <returns>BlockClass corresponding to instructionImplementation</returns>
        public static BlockClass ToBlockType(this TypeOfInstructionImplementation typeOfInstructionImplementation)
        {
            // This mapping and ToTypeOfInstructionImplementation are inverses for the four block
            // kinds; adding a kind means extending both switches and IsImplementedByBlock
            // together.
            switch (typeOfInstructionImplementation)
            {
                case TypeOfInstructionImplementation.DerivedFunction:
                    return BlockClass.FC;
                case TypeOfInstructionImplementation.DerivedFunctionBlock:
                    return BlockClass.FB;
                case TypeOfInstructionImplementation.StandardDerivedFunction:
                    return BlockClass.SFC;
                case TypeOfInstructionImplementation.StandardDerivedFunctionBlock:
                    return BlockClass.SFB;
                default:
                    // Unmapped kinds fall back to NotSpecified rather than throwing, so callers
                    // must check for it.
                    return BlockClass.NotSpecified;
            }
        }

        /// <summary>
        /// Maps a BlockClass to the TypeOfInstructionImplementation
        /// </summary>
        /// <param name="blockType">represents value of enum which subtype an instruction is</param>
        /// <returns>TypeOfInstructionImplementation corresponding to blockType</returns>
        public static TypeOfInstructionImplementation ToTypeOfInstructionImplementation(this BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.FC:
                    return TypeOfInstructionImplementation.DerivedFunction;
                case BlockClass.FB:
                    return TypeOfInstructionImplementation.DerivedFunctionBlock;
                case BlockClass.SFB:
                    return TypeOfInstructionImplementation.StandardDerivedFunctionBlock;
                case BlockClass.SFC:
                    return TypeOfInstructionImplementation.StandardDerivedFunction;
                default:
                    // Any block class other than FC, FB, SFC or SFB maps to None, which
                    // IsImplementedByBlock rejects.
                    return TypeOfInstructionImplementation.None;
            }
        }


        /// <summary>
        /// Extracts the real branches (all variants) that need to be generated for a not converted instruction.
        /// idetInstruction.InstructionImplementation can only help us to determine the correct branch to call,
        /// but it does not include all neccessary information!  idetInstruction.InstructionUsages[].InstructionImplementation
        /// should has all the necessary information. The is an generic problem of the ident framework.
        /// Is splitt into an eumerable because is is possible that either a real branch call or an pnv miss
        /// is detected. Therefore a batch needs to be either inserted or logged.
        /// </summary>
        public static IEnumerable<IInstructionImplementationDetails> ImplementationDetails(this IInstruction instructionIdent)
        {
            // The null check runs only when enumeration starts, because this is an iterator
            // method; a null argument is not reported at the call itself.
            if (instructionIdent == null)
            {
                throw new ArgumentNullException(nameof(instructionIdent));
            }
            foreach (var instructionUsageLocation in instructionIdent.Locations)
            {
                // The implementation details are read from the usage at each location rather than
                // from the instruction itself, since only the per-usage implementation carries the
                // full branch data.
                var implementationDetails = instructionIdent.GetInstructionUsageForLocation(instructionUsageLocation.NetId, instructionUsageLocation.UId).InstructionImplementation.GetImplementationDetails();
                // Usages not implemented by a block are skipped, so the sequence can be shorter
                // than Locations or empty.
                if (implementationDetails.Implementation.IsImplementedByBlock())
                {
                    yield return implementationDetails;
                }
            }
        }

        /// <summary>
        /// Loads all core objects from the instruction library.
        /// </summary>
        /// <param name="instructionIdent"> IInstruction object whose implementation parts should be retrieved</param>
        /// <returns>library parts of an instruction ident</returns>
        public static IEnumerable<ICoreObject> ImplementationParts(this IInstruction instructionIdent)
        {
            // Because this is an iterator, the exception surfaces on first MoveNext, not when the
            // method is called.
            if (instructionIdent == null)
            {
                throw new ArgumentNullException(nameof(instructionIdent));
            }
            // The cast throws InvalidCastException if the ident does not also implement
            // IInstructionInternal.
            var instructionProxy = ((IInstructionInternal)instructionIdent).GetLinkedLibraryProxy();
            if (instructionProxy != null)
            {
                // A proxy flagged IsTRef yields an empty sequence, and so does a missing proxy.
                if (instructionProxy.IsTRef)
                {
                    yield break;
                }
                var instructionType = instructionProxy.GetTarget();
                var libService = instructionProxy.GetCommonService<VELVOTROLibraryServiceInternal>();
                foreach (var implementationDetails in ImplementationDetails(instructionIdent))
                {
                    // One library part is resolved per block-implemented usage, so duplicate
                    // usages yield the same part name more than once.
                    var pnvInstance = libService.GetPartFromPnvInstructionProxy(instructionProxy, implementationDetails.OriginalPartName, instructionType);
                    yield return pnvInstance;
                }
            }
        }
    }
}
