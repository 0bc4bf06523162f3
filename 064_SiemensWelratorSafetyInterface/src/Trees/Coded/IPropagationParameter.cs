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
        ExpectationGlobal,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        External = 4,
        ExternalGlobal = 5,
        GlobalNoValue = 6,
        Input = 7,
    }

    internal interface IPropagationParameter : IInstructionParameter, IDataTypeParameter
    {
        PropagationParameterType PropagationParameterType { get; }
    }

}
