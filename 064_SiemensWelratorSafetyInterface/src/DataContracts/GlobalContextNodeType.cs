namespace Siemens.Welrator.Safety.Interface.DataContracts;

public enum GlobalContextNodeType
{
    /// <summary>
    /// Implicit values.
    /// </summary>
    Read,
    Write,
    Ref,
}
