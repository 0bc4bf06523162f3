/*
 * Finds ident data access for macro instructions and interface parameters. An instruction is
 * resolved through its operand parameter. A parameter goes to the base builder first. If that
 * finds nothing and the parameter has a value, a surrogate ident wrapper is made from the
 * parameter and passed to the data access factory.
 */
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.DataAccess;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.Wrapper;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using System.Linq;
    using CodedIdentDataAccessBuilder = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.CodedIdentDataAccessBuilder;

    internal class CompileSignatureIdentDataAccessBuilder : CodedIdentDataAccessBuilder
    {
        public CompileSignatureIdentDataAccessBuilder(IIdentDataAccessFactory identDataAccessFactory, IIdentWrapperFactory identWrapperFactory)
            : base(identDataAccessFactory, identWrapperFactory)
        {
        }

        public override IIdentDataAccess GetIdentDataAccessForInstruction(IMacroInstruction instruction)
        {
            // The Any check keeps Single from throwing when there is no operand; Single still
            // throws if more than one parameter matches.
            if (instruction.InterfaceParameters.Any(InterfaceParameterDefinitions.Operand))
            {
                var operand = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Operand);
                return this.GetIdentDataAccessForParameter(operand);
            }

            // An instruction without an operand gets null, not an exception.
            return null;
        }
        public override IIdentDataAccess GetIdentDataAccessForParameter(IInterfaceParameter parameter)
        {
            var identDataAccess = base.GetIdentDataAccessForParameter(parameter);

            // The fallback runs only when the base builder returned null and the parameter holds a
            // value; a parameter without a value still yields null.
            if (identDataAccess == null && parameter.HasValue)
            {
                // This cast throws InvalidCastException unless the injected wrapper factory also
                // implements IInterfaceParameterIdentWrapperFactory.
                var identWrapper = ((IInterfaceParameterIdentWrapperFactory)this.m_IdentWrapperFactory).GetIdentWrapperSurrogate(parameter);
                identDataAccess = m_IdentDataAccessFactory.GetIdentDataAccess(identWrapper, null);
            }

            return identDataAccess;

        }
    }
}
