namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Local.
    /// </summary>
    internal enum PropagationParameterType
    {
        Local,
        Global,
        Expectation,
        ExpectationGlobal
    }

    internal interface IPropagationParameter : IInstructionParameter, IDataTypeParameter
    {
        PropagationParameterType PropagationParameterType { get; }
    }

}
