/*
 * Finds a library instruction by version guid for an F-CPU and a compiler type, picks the one
 * implementation that matches the requested source and destination types, and copies it into the
 * PLC. The three public entry points differ only in where the guid, CPU and types come from and
 * which compiler-type string they pass. All of them go through GetLibraryPartInProject, which
 * first calls GetLibraryInstruction to validate and look up the instruction. Validation failures
 * become a user feedback exception or a not-found exception. Zero or several matching
 * implementations raise InvalidOperationException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Has the capability to fully instantiate library-blocks.
    /// </summary>
    internal class FailsafeLibraryLoader : IFailsafeLibraryLoader
    {
        /// <summary>
        /// Creates a block and copies the instruction into this block. The version guid should not correspond to an implementation.
        /// </summary>
        /// <param name="libBlockInfo">lib-block information (does not contain type of compiler)</param>
        public IIECPLObject GetPlainBlock(PlainBlockInformation libBlockInfo)
        {
            // Uses the plain compiler-type string and the version id of the instruction referenced
            // by the block information.
            return GetLibraryPartInProject(libBlockInfo.Instruction.VersionId, libBlockInfo.FCpu, "Siemens.Simatic.IECPL", libBlockInfo.SourceType, libBlockInfo.DestinationType);
        }

        /// <summary>
        /// Creates a block and copies the instruction into this block. The version guid should not correspond to an implementation.
        /// </summary>
        /// <param name="libBlockInformation">lib-block information (does not contain type of compiler)</param>
        public IIECPLObject GetCodedBlock(CodedLibBlockInformation libBlockInformation)
        {
            // Takes the same path as GetPlainBlock, but the coded compiler-type string filters the
            // library lookup differently.
            return GetLibraryPartInProject(libBlockInformation.VersionGuid, libBlockInformation.FCpu, "Siemens.Simatic.FPlus.FEngine", libBlockInformation.SourceType, libBlockInformation.DestinationType);
        }

        public IIECPLObject GetBlockWithTypeOfCompiler(string versionGuid, IFCpu fCpu, string typeOfCompiler, TypeClass requiredSourceType = TypeClass.NOTHING, TypeClass requiredDestType = TypeClass.NOTHING)
        {
            // new Guid throws on a null or malformed string before any library access happens.
            return GetLibraryPartInProject(new Guid(versionGuid), fCpu, typeOfCompiler, requiredSourceType, requiredDestType);
        }

        private IIECPLObject GetLibraryPartInProject(Guid versionGuid, IFCpu fCpu, string typeOfCompiler, TypeClass requiredSourceType = TypeClass.NOTHING, TypeClass requiredDestType = TypeClass.NOTHING)
        {
            var instruction = GetLibraryInstruction(versionGuid, fCpu, typeOfCompiler);

            ImplementationDetails selectedImplementation = null;
            foreach (ImplementationDetails implementation in instruction.Implementations.Values)
            {
                // Despite its name, conflict starts as true and is cleared when a required type is
                // unsupported, so true here means the implementation matches.
                bool conflict = true;
                // NOTHING and UNKNOWN both mean "no requirement". With neither type required,
                // every implementation matches, so an instruction with two implementations throws
                // below. With a required source type supported by only one of two implementations,
                // that one is selected.
                bool requiredSourceTypeDefined = requiredSourceType != TypeClass.NOTHING && requiredSourceType != TypeClass.UNKNOWN;
                if (requiredSourceTypeDefined && !implementation.SourceTypes(null).Contains(requiredSourceType))
                {
                    conflict = false;
                }

                bool requiredDestTypeDefined = requiredDestType != TypeClass.NOTHING && requiredDestType != TypeClass.UNKNOWN;
                if (requiredDestTypeDefined && !implementation.DestinationTypes(null).Contains(requiredDestType))
                {
                    conflict = false;
                }

                if (conflict)
                {
                    // A second match is an error rather than a first-wins choice, so the result
                    // never depends on the enumeration order of the dictionary.
                    if (selectedImplementation != null)
                    {
                        throw new InvalidOperationException("Multiple implementations found, which match the source/destination types. \nFirst: " + selectedImplementation.PartName + " \nSecond:" + implementation.PartName);
                    }
                    selectedImplementation = implementation;
                }
            }

            // Reached when no implementation supports the requested types or the instruction has
            // no implementations.
            if (selectedImplementation == null)
            {
                throw new InvalidOperationException("Error getting lib-part with version guid " + versionGuid);
            }

            return instruction.CopyToPlc(selectedImplementation);
        }

        private VelvoTroLibInstruction GetLibraryInstruction(Guid versionGuid, IFCpu fCpu, string typeOfCompiler)
        {
            var libTargetAccess = fCpu.LibTargetAccess;
            var plcLibElementVersionId = new PlcLibElementVersionId(versionGuid);
            // On a failed validation the cause is split: an element hidden by the instruction
            // profile produces user feedback, and any other failure a not-found exception with the
            // details in its inner exception.
            if (libTargetAccess.IsValid(plcLibElementVersionId, null) != ValidationResult.SUCCESS)
            {
                if (!libTargetAccess.CurrentVersion.IsNodeVisibleInInstructionProfile(plcLibElementVersionId))
                {
                    throw new FailsafeUserException("FeedbackFCompiler", FeedbackMessage.NecessaryFCompilerInstructionNotSelected, FeedbackEditorDefinitionFactory.CreateEmtpyDefinition());
                }

                throw new FailsafeLibraryElementNotFoundException("An essential library element is missing. If you are using instruction profiles, please check if all needed instructions are activated.",
                     new InvalidOperationException("Error getting lib-Element " + versionGuid + ". Possible reasons: no lib-element found in project, cpu does not support this lib-element or lib-element uses SFCs which are not found"));
            }

            // The lookup asks for exactly this version restricted to the given compiler type, so a
            // match for another compiler type is not returned.
            var lookupCriteria = new LookupExactVersion(plcLibElementVersionId).WithTypeOfCompiler(typeOfCompiler);
            var foundLibraryObject = libTargetAccess.LookupInLibrary(lookupCriteria, null) as VelvoTroLibInstruction;
            // A null here covers both "not found" and "found but not an VelvoTroLibInstruction".
            if (foundLibraryObject == null)
            {
                throw new FailsafeUserException("FeedbackFCompiler", FeedbackMessage.NecessaryCompilerInstructionNotSelected, FeedbackEditorDefinitionFactory.CreateEmtpyDefinition());
            }

            return foundLibraryObject;
        }
    }
}
