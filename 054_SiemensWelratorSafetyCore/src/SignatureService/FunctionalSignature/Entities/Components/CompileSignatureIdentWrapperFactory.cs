using System;
using System.Linq;
using Siemens.Welrator.Lang.Types.Interfaces.NamedValues;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	/// <summary>
	/// This class provides identwrappers for interface parameter embedded identifiers.
	/// </summary>
	internal class CompileSignatureIdentWrapperFactory : 
		CodedIdentWrapperFactory, IInterfaceParameterIdentWrapperFactory
	{
		/// <summary>
		/// Stays null until the property below is first read; use the property, not this field.
		/// </summary>
		private CreationHandler<IInterfaceParameter, IIdentWrapper>
			m_InterfaceParameterCreationHandler;

		private CreationHandler<IInterfaceParameter, IIdentWrapper>
			InterfaceParameterCreationHandler
		{
			get
			{
				// The rules are built on first read, so the constructor needs no extra step.
				if (m_InterfaceParameterCreationHandler == null)
				{
					InitLocalDecisionLogic();
				}
				return m_InterfaceParameterCreationHandler;
			}
		}

		public CompileSignatureIdentWrapperFactory(
			IFCpu cpu,
			ILibElementGuidExtractor libElementguidExtractor) : base(cpu, libElementguidExtractor)
		{
		}

		/// <summary>
		/// Only these six value types have a rule; a parameter of any other type makes
		/// GetIdentWrapperSurrogate throw.
		/// </summary>
		private void InitLocalDecisionLogic()
		{
			// There is no ident for LiteralToken type interface parameters. Create surrogate for those.
			m_InterfaceParameterCreationHandler = new
				CreationHandler<IInterfaceParameter, IIdentWrapper>(6);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.Constant,
				GetIdentWrapperSurrogateForConstant);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.GIdb,
				GetIdentWrapperSurrogateForGlobal);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.Interface,
				GetIdentWrapperSurrogateForInterface);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.Tag,
				GetIdentWrapperSurrogateForTag);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.Standard,
				GetIdentWrapperSurrogateForStandard);

			m_InterfaceParameterCreationHandler.AddDecisionRule(
				param => param.Value.ValueType == InterfaceValueType.LIdb,
				GetIdentWrapperSurrogateForLocalIdb);
		}

		/// <summary>
		/// Provides an IdentWrapper for a FBlock interface parameter,
		/// which embedded idents not of idents type.
		/// </summary>
		/// <remarks>
		/// The result is expected to not appear in any fblock relationship dictionaries, because it should never put any relationship.
		/// </remarks>
		public IIdentWrapper GetIdentWrapperSurrogate(IInterfaceParameter parameter)
		{
			IIdentWrapper identWrapperSurrogate;
			// When TryCreateTarget reports no match, the exception below names the parameter.
			if (InterfaceParameterCreationHandler.TryCreateTarget(parameter, out identWrapperSurrogate))
			{
				return identWrapperSurrogate;
			}
			throw new FunctionalSignatureException("Could not find appropriate IdentWrapperSurrogate for interface parameter " +
													  parameter.Name);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForConstant(IInterfaceParameter parameter)
		{
			// Identifiers are joined with no separator, so qualifier tokens "x" and "y" give "xy".
			var identifier = string.Concat(parameter.Value.Qualifier.Select(t => t.Identifier));
			return GetIdentWrapperSurrogateForConstant(
				parameter.DataType.OperandType,
				identifier);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForTag(IInterfaceParameter parameter)
		{
			var identifier = string.Concat(parameter.Value.Qualifier.Select(t => t.Identifier));
			// Tag values use the same constant surrogate as constants, keyed by operand type and
			// joined identifiers.
			return GetIdentWrapperSurrogateForConstant(
				parameter.DataType.OperandType,
				identifier);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForGlobal(IInterfaceParameter parameter)
		{
			// Unlike constants and tags, the parameter's value object is wrapped as it is; the
			// next three methods do the same.
			return new CodedOnlyIdentWrapper(parameter.Value);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForInterface(IInterfaceParameter parameter)
		{
			return new CodedOnlyIdentWrapper(parameter.Value);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForStandard(IInterfaceParameter parameter)
		{
			return new CodedOnlyIdentWrapper(parameter.Value);
		}

		private IIdentWrapper GetIdentWrapperSurrogateForLocalIdb(IInterfaceParameter parameter)
		{
			return new CodedOnlyIdentWrapper(parameter.Value);
		}
	}
}
