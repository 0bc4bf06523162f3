/*
 * Builds the interface value for a pin routed to the coded block's own interface by finding or
 * adding the matching coded interface variable and passing it, with the user pin, to the value
 * factory. An access path with exactly one name yields a variable definition taken from the plain
 * access, and the edit session lets the coded interface add that variable when it is missing.
 * Longer paths are only looked up, never created. The base class supplies the data type, the
 * access ident, the cross-reference location and the value factory, and it calls Build with the
 * user pin.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class CodedInterfaceValueBuildStrategy : RoutedValueBuildingStrategyBase
    {
        private readonly ICodedInterface m_CodedInterface;
        private readonly ICompileInterfaceEditSession m_InterfaceEditSession;

        public CodedInterfaceValueBuildStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, ICodedInterface codedInterface, ICompileInterfaceEditSession interfaceEditSession) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            if (codedInterface == null)
            {
                throw new ArgumentNullException("codedInterface");
            }

            m_CodedInterface = codedInterface;
            m_InterfaceEditSession = interfaceEditSession;
        }
        
        /// <summary>
        /// Each read re-evaluates the path and may add a variable through the edit session;
        /// PlainIdentWrapper must be an IInterfaceAccessInfo or the casts throw.
        /// </summary>
        private ICompileInterfaceMember DataMember
        {
            get
            {
                if (((IInterfaceAccessInfo)PlainIdentWrapper).GetSinglePathNames().Count() == 1)
                {
                    IVariableDefinition fakePlainVariable;
                    // The type class of the first access object decides the case: an array access
                    // keeps its member name, element type class, bounds and section.
                    if (((IInterfaceAccessInfo)PlainIdentWrapper).AccessObjects.First().Type.TypeClass == TypeClass.ARRAY)
                    {
                        var plainArrayAccess = ((IInterfaceAccessInfo)PlainIdentWrapper).AccessObjects.First();
                        // ToArray materialises the bounds once, so the definition does not hold a
                        // lazily evaluated sequence.
                        var plainArrayBounds = ArrayBounds.GetArrayBounds(plainArrayAccess.ArrayTypeData.ArrayDimensions).ToArray();

                        fakePlainVariable = VariableDefinition.CreateUserHiddenArray(plainArrayAccess.ArrayMemberName, plainArrayAccess.ArrayOperandType.TypeClass, plainArrayBounds, ((IInterfaceAccessInfo)PlainIdentWrapper).Section);
                    }
                    else
                    {
                        // For a scalar, the only path name, the plain data type and the access
                        // section are used with input settings; Single throws if the path yields
                        // anything other than one name.
                        fakePlainVariable = VariableDefinition.Create(((IInterfaceAccessInfo)PlainIdentWrapper).GetSinglePathNames().Single(), PlainDataType, ((IInterfaceAccessInfo)PlainIdentWrapper).Section, VariableSettings.Input);
                    }

                    return m_CodedInterface.GetOrCreateCodedVariable(fakePlainVariable, m_InterfaceEditSession);
                }

                // A path of two or more names, such as a struct member, must already exist in the
                // coded interface.
                return m_CodedInterface.GetCodedVariableFor(((IInterfaceAccessInfo)PlainIdentWrapper).GetSinglePathNames());
            }
        }

        protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
        {
            IInterfaceValue interfaceValue = InterfaceValueFactory.CreateInterfaceValue(userPin, DataMember, codedTree);

            return interfaceValue;
        }
    }
}
