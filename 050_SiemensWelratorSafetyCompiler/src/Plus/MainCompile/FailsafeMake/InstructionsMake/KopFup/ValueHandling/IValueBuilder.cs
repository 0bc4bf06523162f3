using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling
{
    /// <summary>
    /// A class for building the value of pairs node and instruction.
    /// </summary>
    internal interface IValueBuilder : IDisposable
    {
        /// <summary>
        /// Sets the value for element: it creates the element property bits and setts the compile interface member.
        /// </summary>
        /// <param name="interfaceValueBuildInformation">The interface value build information.</param>
        /// <param name="codedTree">The coded tree.</param>
        void SetValueFromNodeInParamaterAsOperand(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            ICodedTree codedTree);

        /// <summary>
        /// Sets the value for element: it creates the element property bits and setts the compile interface member.
        /// </summary>
        /// <param name="interfaceValueBuildInformation">The interface value build information.</param>
        /// <param name="codedTree">The coded tree.</param>
        void SetValueFromNodeInParamaterAsInput(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            ICodedTree codedTree);

        /// <summary>
        /// Sets the value for element: it creates the element property bits and setts the compile interface member.
        /// </summary>
        /// <param name="interfaceValueBuildInformation">The interface value build information.</param>
        /// <param name="codedTree">The coded tree.</param>
        void SetValueFromNodeInParamaterAsOutput(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            ICodedTree codedTree);

        /// <summary>
        /// Sets the value for element: it creates the element property bits and setts the compile interface member.
        /// </summary>
        /// <param name="interfaceValueBuildInformation">The interface value build information.</param>
        /// <param name="codedTree">The coded tree.</param>
        void SetValueFromNodeInParamaterAsCall(
            IInterfaceValueBuildInformation interfaceValueBuildInformation,
            ICodedTree codedTree);

        /// <summary>
        /// Creates new build information instance.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="itfParameter">The interface parameter.</param>
        /// <param name="instruction">The instruction.</param>
        /// <returns></returns>
        IInterfaceValueBuildInformation CreateNewBuildInformations(IFNode node, IInterfaceParameter itfParameter,
            IMacroInstruction instruction);

        /// <summary>
        /// Sets the value as constant member.
        /// </summary>
        /// <param name="labelInstruction">The label instruction.</param>
        /// <param name="label">The label.</param>
        /// <param name="location">The location.</param>
        void SetValueForLabel(IMacroInstruction labelInstruction, IIdentWrapper label, CrossRefLocation location);

        /// <summary>
        /// Overload that takes only the label name; unlike the other overload, no identifier
        /// wrapper or cross-reference location is given.
        /// </summary>
        void SetValueForLabel(IMacroInstruction labelInstruction, string labelName);

        /// <summary>
        /// Sets the interface parameter of the callable to the given coded data member itself, so
        /// the member serves as its own value.
        /// </summary>
        void SetValueToItself(IInterfaceParameter interfaceParameter, ICallable callable,
            ICompileInterfaceMember fCodedDataMember, ICodedTree codedTree);
    }
}
