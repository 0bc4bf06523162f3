/*
 * Declares the builders for the values attached to coded instruction trees: user pins, callables
 * and call values, and interface values for constants, tags, labels, references, data members and
 * data blocks. It also declares builders for the evtalinble block instances of multi-instances and
 * user data blocks. Most builders take an ICodedTree along with the member or block they wrap, so
 * each produced value is built against one coded tree. Several builders come as overload pairs
 * that differ only in whether an IFUserPin is passed, which matches IInterfaceValue offering both
 * AssociatedUserPin and HasAssociatedUserPin.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded.Factory
{
    internal interface IInterfaceValueFactory
    {
        /// <summary>
        /// The full overload takes the plain identifier and cross-reference location together with
        /// the type; the shorter one takes only the type.
        /// </summary>
        IFUserPin CreateUserPin(TypeClass plainDataType, IIdentWrapper plainIdent, CrossRefLocation plainXrefLocation);
        IFUserPin CreateUserPin(TypeClass plainDataType);
        /// <summary>
        /// Builds the callable for an instance data block called from an instruction block, within
        /// one runtime group.
        /// </summary>
        ICallable CreateCalledInstance(IFRuntimegroup runtimegroup, IInstructionBlock instructionBlock, IFInstanceDataBlock calledInstance);

        IInterfaceValue CreateInterfaceValueForConstant(IFUserPin associatedUserPin, string constant);
        IInterfaceValue CreateInterfaceValueForConstant(string constant, TypeClass operandType);
        /// <summary>
        /// Takes the same type, offset, length and GctxMembers arguments as the qualifier factory's
        /// CreateFullyQualifiedIdentifier, where the offset is named as a bit offset.
        /// </summary>
        IInterfaceValue CreateInterfaceValueForTag(TypeClass dInt, uint offset, uint grantLength, GctxMembers gctxMembers);

        /// <summary>
        /// isVke defaults to false, so callers that leave it out get a value whose IsVke flag they
        /// did not request.
        /// </summary>
        IInterfaceValue CreateInterfaceValue(IFUserPin associatedUserPin, ICompileInterfaceMember dataMember, ICodedTree codedTree, bool isVke = false);
        IInterfaceValue CreateInterfaceValue(IFUserPin associatedUserPin, IOfflineBlockBase dataBlock, ICodedTree codedTree);
        /// <summary>
        /// Callers that leave out valueTypeForEvtalinble get InterfaceValueType.Global.
        /// </summary>
        IInterfaceValue CreateInterfaceValue(ICompileInterfaceMember dataMember, ICodedTree codedTree, bool isVke = false, InterfaceValueType valueTypeForEvtalinble = InterfaceValueType.Global);
        /// <summary>
        /// This overload ties the result to a user pin; the next one builds the same kind of value
        /// without a pin.
        /// </summary>
        IEvtalinbleValue CreateInterfaceInstanceValueForGlobalIdb(IFUserPin userPin, IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree);
        IEvtalinbleValue CreateInterfaceInstanceValueForGlobalIdb(IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree);
        IEvtalinbleValue CreateInterfaceInstanceValueForGlobal(IHasInstance calledHasInstance, ICompileInterfaceMember fDataMember, ICodedTree codedTree);

        /// <summary>
        /// One overload starts from a callable; the other starts from an explicit operand type and
        /// a call value.
        /// </summary>
        IInterfaceValue CreateInterfaceInstanceValueForWiredToItself(ICallable callable, ICompileInterfaceMember fDataMember, ICodedTree codedTree);
        IInterfaceValue CreateInterfaceInstanceValueForWiredToItself(TypeClass operandType, ICompileInterfaceMember fCodedDataMember, ICallValue callValue, ICodedTree codedTree);
        /// <summary>
        /// Takes an already built wiredValue, so the value it is wired to must be created before
        /// this call.
        /// </summary>
        IInterfaceValue CreateInterfaceInstanceValueForLocalCallInstance(ICompileInterfaceMember fDataMember, ICallValue callValue, ICodedTree codedTree, IInterfaceValue wiredValue);

        IEvtalinbleValue CreateInterfaceInstanceValueForLocalIdb(IFDataBlock dataBlock, ICompileInterfaceMember dataMember, ICodedTree codedTree);
        IEvtalinbleValue CreateInstanceValueForStandard(IFDataBlock dataBlock, ICompileInterfaceMember toVariable, ICodedTree codedTree);

        ICallValue CreateCallValue(ICallable callable);
        ICallValue CreateCallValue(IInstructionBlock calledUserFc);
        IInterfaceValue CreateInterfaceValueForStandard(IFUserPin userPin, IIdentWrapper value);

        IInterfaceValue CreateInterfaceValueForStandard(ICompileInterfaceMember dataMember);
        /// <summary>
        /// Unlike the two overloads below, this one starts from an existing label value plus a
        /// correction label name, and returns a plain IInterfaceValue.
        /// </summary>
        IInterfaceValue CreateInterfaceValueForLabel(ILabelValue plainLabel, string correctionLabel);
        IInterfaceValue CreateInterfaceValueForLocalIdb(IBlockEvtalinble evtalinble, ICompileInterfaceMember fDataMember, ICodedTree codedTree);

        IInterfaceValue CreateInstanceValueForStandard(ICallable callable, ICompileInterfaceMember fDataMember, ICodedTree codedTree);

        /// <summary>
        /// The two name strings match the two texts ILabelValue exposes, PlainValue and Label.
        /// </summary>
        ILabelValue CreateInterfaceValueForLabel(IFUserPin userPin, string labelName, string plainLabelName);
        ILabelValue CreateInterfaceValueForLabel(string labelName, string plainLabelName);
        IInterfaceValue CreateInterfaceValueForReference(ICompileInterfaceMember dataMember);

        /// <summary>
        /// The first three builders place a multi-instance under a parent evtalinble block, an
        /// instruction block or another multi-instance; CreateUserDb wraps a shared data block
        /// instead.
        /// </summary>
        IBlockEvtalinble CreateInstanciatedMultiInstance(IFRuntimegroup runtimegroup, IBlockEvtalinble parent, ICompileInterfaceMember dataMember, ICodedTree codedTree);
        IBlockEvtalinble CreateSingleMultiInstance(ICodedTree codedTree, ICompileInterfaceMember multiInstance, IInstructionBlock parentInstructionBlock);
        IBlockEvtalinble CreateMultiInstanceInMultiInstance(ICodedTree codedTree, IBlockEvtalinble parentMultiInstance, ICompileInterfaceMember multiInstance);
        IBlockEvtalinble CreateUserDb(IFSharedDataBlock sharedDataBlock);

        /// <summary>
        /// Builds one global value over an evtalinble block from a named dummy, a user pin and a
        /// set of first-level child values that has already been built.
        /// </summary>
        IEvtalinbleValue CreateCombinedGlobalValue(string codedDummyName, IFUserPin userPin, IBlockEvtalinble evtalinble, IEnumerable<IInterfaceValue> firstLevelChildren);
    }
}
