/*
 * Builds the objects of a global context tree: groups for array references, calls, cut points,
 * correction blocks, jumps and whole blocks, the elements placed in them, and the storage,
 * correction memory, usage table and identifiers around them. Most group and element methods take
 * access records or sub records, so a caller creates those first and passes them in. A correction
 * block group takes its jump group and the block group takes the finished list of groups, so jump
 * groups come before correction block groups and all groups come before the block group. Several
 * overloads differ only in how BSignature data arrives.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Storage;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface ICallAndAccessTreeFactory
    {
        /// <summary>
        /// Takes six access sub records, for the array's BSignature, index correction, coded and
        /// plain length, and the DB number and offset of the BSignature array, plus the array and
        /// index values.
        /// </summary>
        IArrayReferenceContextGroup CreateArrayReferenceContextGroup(
            IGlobalContextLocalAccessSubRecord arrayBSignatureRecord,
            IGlobalContextLocalAccessSubRecord arrayIndexCorrRecord,
            IGlobalContextLocalAccessSubRecord arrayLengthCodedRecord,
            IGlobalContextLocalAccessSubRecord arrayLengthPlainRecord,
            IGlobalContextLocalAccessSubRecord dbNumberOfBSignatureArrayRecord,
            IGlobalContextLocalAccessSubRecord dbOffSetOfBSignatureArrayRecord, IInterfaceValue arrayValue, IInterfaceValue indexValue);

        /// <summary>
        /// Starts from a call instruction and takes two unsigned call numbers, a call record and a
        /// propagation record, but no BSignature value.
        /// </summary>
        ICallContextGroup CreateCallContextGroup(IGenericInstruction call, uint localCallNumberOfCallable, uint callNumber, IGlobalContextLocalAccessSubRecord callRecord,
            IGlobalContextLocalAccessSubRecord propagationRecord, GlobalContextGroupType globalContextGroupType);

        /// <summary>
        /// Starts from a callable instead of an instruction and additionally takes an int
        /// BSignature value.
        /// </summary>
        ICallContextGroup CreateCallContextGroup(ICallable callable, uint localCallNumberOfCallable, uint callNumber, IGlobalContextLocalAccessSubRecord callRecord,
            IGlobalContextLocalAccessSubRecord propagationRecord, int bSignatureValue, GlobalContextGroupType globalContextGroupType);

        IGlobalDataContextState CreateGlobalDataContextState(IInstructionBlock instructionBlock);
        /// <summary>
        /// A cut point group is defined only by its type and identifiers; with no identifiers the
        /// params array is empty, not null.
        /// </summary>
        IGlobalContextGroup CreateCutPointContextGroup(GlobalContextGroupType globalContextGroupType, params GlobalContextGroupIdentifier[] identifiers);

        /// <summary>
        /// Takes a label name and the instruction section of the correction, an unsigned jump label
        /// number, a flag for contained block calls, and the jump group it belongs to.
        /// </summary>
        ICorrectionBlockContextGroup CreateCorrectionBlockContextGroup(GlobalContextGroupType globalContextGroupType,string correctionLabelName, bool containsBlockCalls, IInstructionSection correctionSection, uint jumpLabelNumber, IGlobalContextLocalAccessSubRecord callRecord, IJumpGlobalContextGroup belongingJump, params GlobalContextGroupIdentifier[] identifiers);

        /// <summary>
        /// Same as the overload above but without a label name or correction section.
        /// </summary>
        ICorrectionBlockContextGroup CreateCorrectionBlockContextGroup(GlobalContextGroupType globalContextGroupType,bool containsBlockCalls, uint jumpLabelNumber, IGlobalContextLocalAccessSubRecord callRecord, IJumpGlobalContextGroup belongingJump, params GlobalContextGroupIdentifier[] identifiers);

        /// <summary>
        /// A jump group is keyed by its jump label direction plus any number of identifiers.
        /// </summary>
        IJumpGlobalContextGroup CreateJumpGlobalContextGroup(JumpLabelDirection direction, params GlobalContextGroupIdentifier[] identifiers);
        /// <summary>
        /// Ties the block and its access record to groups built by the other methods, with two
        /// flags for global context and propagation.
        /// </summary>
        IBlockContextGroup CreateBlockContextGroup(IInstructionBlock instructionBlock, IGlobalContextLocalAccessRecord accessRecord, IEnumerable<IGlobalContextGroup> globalContextGroups, bool hasGlobalContext, bool hasPropagation);
        /// <summary>
        /// Takes BSignature parameter objects for the value and for a possible instance, the
        /// instruction parameter position and the macro; additionalValue defaults to null.
        /// </summary>
        IGlobalContextElement CreateGlobalContextElement(IInterfaceValue value, GlobalContextNodeType nodeType, GlobalContextDirectionType directionType, IGlobalContextLocalAccessSubRecordBase accessSubRecord, IInstructionParameter position, IMacroInstruction macro, IBSignatureParameter bSignatureParameter, IBSignatureParameter possibleInstancBSignatureParameter, WiringRestrictionsEnum wiringRestrictions, long macroId, IInterfaceValue additionalValue = null);

        /// <summary>
        /// Takes the BSignature as an int with a debug string and the instance BSignatures as an
        /// int array.
        /// </summary>
        IGlobalContextElement CreateGlobalContextElement(IInterfaceValue interfaceValue,GlobalContextNodeType nodeType, GlobalContextDirectionType directionType, IGlobalContextLocalAccessSubRecordBase accessSubRecord, int bSignatureValue, string bSignatureDebug, int[] instanceBSignatures, WiringRestrictionsEnum restrictions, long macroId, IInterfaceValue additionalValue = null);

        /// <summary>
        /// Same as the int array overload but with instance BSignatures as a collection of
        /// IBSignature.
        /// </summary>
        IGlobalContextElement CreateGlobalContextElement(IInterfaceValue interfaceValue, GlobalContextNodeType nodeType, GlobalContextDirectionType directionType, IGlobalContextLocalAccessSubRecordBase accessSubRecord, int bSignatureValue, string bSignatureDebug, ICollection<IBSignature> instanceBSignatures, WiringRestrictionsEnum restrictions, long macroId, IInterfaceValue additionalValue = null);

        /// <summary>
        /// Shortest overload: no instance BSignatures, wiring restrictions or additional value.
        /// </summary>
        IGlobalContextElement CreateGlobalContextElement(IInterfaceValue codedValue, GlobalContextNodeType type, GlobalContextDirectionType direction, IGlobalContextLocalAccessSubRecordBase accessSubRecord, int bSignatureValue, string bSignatureDebug, long macroId);
          
        IGlobalTreeStorage CreateGlobalTreeStorage(IInstructionBlock fBlock);
        GlobalContextGroupIdentifier CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType plainRelatedLabelName, string label);
        /// <summary>
        /// The correction memory lives either in a CCorr compile interface member or at an unsigned
        /// index in a data block array.
        /// </summary>
        IGlobalContextCorrectionMemory CreateGlobalContextCorrectionMemoryInCcorr(ICompileInterfaceMember cCorrInterfaceMember);
        IGlobalContextCorrectionMemory CreateGlobalContextCorrectionMemoryInDataBlockArray(uint correctionIndex);
        IAccessRecordUsageTable CreateAccessRecordUsageTable(IGlobalContextLocalAccessRecord localAccessRecord);
        /// <summary>
        /// Takes no input, unlike the block-bound tree storage above.
        /// </summary>
        IGlobalAndCallTreeStorage CreateGlobalAndCallTreeStorage();
    }
}
