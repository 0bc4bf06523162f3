/*
 * Creates an interface value by passing the user pin and the whole identifier wrapper to the
 * factory, with no lookup or caching step before the call.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    /// <summary>
    /// All constructor arguments go to the base class, which exposes the factory and identifier
    /// wrapper used in Build.
    /// </summary>
    internal class StandardValuBuildingStrategy : RoutedValueBuildingStrategyBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandardValuBuildingStrategy"/> class.
        /// </summary>
        public StandardValuBuildingStrategy(
            TypeClass plainDataType,
            IIdentWrapper identWrapper,
            CrossRefLocation plainXrefLocation,
            IInterfaceValueFactory interfaceValueFactory)
            : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
        }

        protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
        {
            // Unlike the label strategy, the wrapper itself is passed rather than just its
            // variable name, and the coded tree is not passed on.
            return InterfaceValueFactory.CreateInterfaceValueForStandard(userPin, this.PlainIdentWrapper);
        }
    }
}
