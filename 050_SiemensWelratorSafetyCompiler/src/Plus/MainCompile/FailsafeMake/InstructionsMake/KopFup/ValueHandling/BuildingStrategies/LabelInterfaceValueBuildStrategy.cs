/*
 * Turns a label operand into an interface value: the base strategy calls the Build override with a
 * user pin, and this override hands the pin and the identifier wrapper's variable name to the
 * factory. Nothing is looked up in a data block first, unlike the global routed strategy, so each
 * call goes straight to the factory.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    /// <summary>
    /// Builds an interface value for a label in the mc7 code.
    /// </summary>
    internal class LabelInterfaceValueBuildStrategy : RoutedValueBuildingStrategyBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelInterfaceValueBuildStrategy"/> class.
        /// </summary>
        public LabelInterfaceValueBuildStrategy(
            TypeClass plainDataType,
            IIdentWrapper identWrapper,
            CrossRefLocation plainXrefLocation,
            IInterfaceValueFactory interfaceValueFactory)
            : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
        }

        protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
        {
            // The same variable name fills both name arguments, so the two always match.
            return InterfaceValueFactory.CreateInterfaceValueForLabel(
                userPin,
                this.PlainIdentWrapper.VariableName,
                this.PlainIdentWrapper.VariableName);
        }
    }
}
