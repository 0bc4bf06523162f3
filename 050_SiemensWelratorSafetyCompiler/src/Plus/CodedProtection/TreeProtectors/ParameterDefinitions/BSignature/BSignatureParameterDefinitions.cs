/*
 * Holds B-signature parameter definitions as static fields shared by the tree protectors, and
 * factory methods that build more definitions from a signature type, allocation type, interface
 * parameter, existing parameter or name. Each definition is a BSignatureParameterDefinition built
 * through one of its constructor overloads, so the fields differ only in the arguments they pass.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature
{
	internal static class BSignatureParameterDefinitions
	{
		/// <summary>
		/// Built through ByBSignatureType, so it passes a null second argument, where InterfaceTemp
		/// passes true and a null third argument.
		/// </summary>
		public static readonly IInstructionParameterDefinition<IBSignatureParameter> Temp = ByBSignatureType(BSignatureType.Temp);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InterfaceTemp = new BSignatureParameterDefinition(BSignatureType.Temp, true, null);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> Instance = ByBSignatureType(BSignatureType.Instance);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InstanceOutput = new BSignatureParameterDefinition(BSignatureType.Instance, null, InterfaceSection.Output);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> NoInstance = new BSignatureParameterDefinition(BSignatureType.Instance);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InstanceHasNoValue = new BSignatureParameterDefinition(BSignatureType.Instance, false);

		/// <summary>
		/// These three fields differ only in the index 1, 2 or 3 that they hand to
		/// ByInstanceSectionIndex.
		/// </summary>
		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InstanceSectionIndex1 = ByInstanceSectionIndex(1);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InstanceSectionIndex2 = ByInstanceSectionIndex(2);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InstanceSectionIndex3 = ByInstanceSectionIndex(3);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InterfaceCurrent = new BSignatureParameterDefinition(AllocationType.Current, true);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> BSignature = new BSignatureParameterDefinition();

		/// <summary>
		/// The first two arguments are null, so only the interface section is given.
		/// </summary>
		public static readonly IInstructionParameterDefinition<IBSignatureParameter> InterfaceTracer = new BSignatureParameterDefinition(null, null, InterfaceSection.InputTracer);

		public static readonly IInstructionParameterDefinition<IBSignatureParameter> LastInputSectionIndex2 = new BSignatureParameterDefinition(BSignatureType.Last, 2, InterfaceSection.Input);

		public static IInstructionParameterDefinition<IBSignatureParameter> ByTypeAndParameter(BSignatureType bSignatureType, IInterfaceParameter interfaceParameter)
		{
			return new BSignatureParameterDefinition(bSignatureType, interfaceParameter);
		}

		public static IInstructionParameterDefinition<IBSignatureParameter> ByBSignatureType(BSignatureType bSignatureType)
		{
			// The cast to bool? selects the overload with a nullable boolean second parameter. A
			// bare null would also fit the overload that takes an IInterfaceParameter, so the call
			// would be ambiguous.
			return new BSignatureParameterDefinition(bSignatureType, (bool?)null);
		}

		public static IInstructionParameterDefinition<IBSignatureParameter> ByAllocationType(AllocationType allocationType)
		{
			// The same cast selects the nullable boolean overload for an allocation type, which
			// InterfaceCurrent uses with true.
			return new BSignatureParameterDefinition(allocationType, (bool?)null);
		}

		public static IInstructionParameterDefinition<IBSignatureParameter> ByAllocationInterfaceValue(IBSignatureParameter bSignatureParameter)
		{
			return new BSignatureParameterDefinition(bSignatureParameter);
		}

		public static IInstructionParameterDefinition<IBSignatureParameter> ByName(string bSignatureName)
		{
			return new BSignatureParameterDefinition(bSignatureName);
		}

		/// <summary>
		/// Its only callers are the three section index fields above. It passes the index as the
		/// second argument and null in place of an interface section.
		/// </summary>
		private static IInstructionParameterDefinition<IBSignatureParameter> ByInstanceSectionIndex(int sectionIndex)
		{
			return new BSignatureParameterDefinition(BSignatureType.Instance, sectionIndex, null);
		}
	}
}
