/*
 * Holds one propagation entry of a compiler usage: data type, coded variable, signature name,
 * propagation type, and source and destination type classes. The constructor stores each argument
 * without checks, and the properties are read-only.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	internal class MacroCompilerUsagePropagationDescription
	{
		public MacroCompilerUsagePropagationDescription(string propagationDataType, string codedVariable, string bSignatureName, PropagationType propagationType, TypeClass sourceType, TypeClass destinationType)
		{
			this.PropagationDataType = propagationDataType;
			this.CodedVariable = codedVariable;
			this.BSignatureName = bSignatureName;
			this.PropagationType = propagationType;
			this.SourceType = sourceType;
			this.DestinationType = destinationType;
		}

		public string CodedVariable { get; }
		public string PropagationDataType { get; }
		public string BSignatureName { get; }
		public PropagationType PropagationType { get; }
		public TypeClass SourceType { get; }
		public TypeClass DestinationType { get; }
	}
}
