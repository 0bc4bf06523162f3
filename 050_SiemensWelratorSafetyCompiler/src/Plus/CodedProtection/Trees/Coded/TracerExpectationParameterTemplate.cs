/*
 * Parameter template that builds tracer expectation parameters from an expectation type and a data
 * type fixed at construction; the parameter conventions and the macro interface member name go to
 * the base template.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;
	using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
	using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
	using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees;
	using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using Data = Siemens.Welrator.Safety.Interface.Trees.Coded;

	internal class TracerExpectationParameterTemplate : ParameterTemplateBase<ITracerExpectationParameter>
	{
		private readonly BSignature.TracerExpectationType m_TracerExpectationType;
		private readonly Data.DataType m_DataType;

		public TracerExpectationParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName,
			BSignature.TracerExpectationType tracerExpectationType, Data.DataType dataType)
			: base(parameterConventions, macroInterfaceDatamemberName)
		{
			m_TracerExpectationType = tracerExpectationType;
			m_DataType = dataType;
		}

		protected override ITracerExpectationParameter DoBuild(IParameterInfo parameterInfo, string realName)
		{
			// The stored data type is not used as is but passed through GetConventionDataType with
			// the given parameter info, so the built parameter carries the convention-adjusted
			// type together with realName.
			return new TracerExpectationParameter(realName, m_TracerExpectationType, GetConventionDataType(m_DataType, parameterInfo));
		}
	}
}
