namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An instruction part (not a call) of a parsed text network.
    /// </summary>
    public interface IInstructionPart : IPart
    {
        /// <summary>The names of the instance path, outermost first.</summary>
        string[] GetInstanceNames();

        OperandsScope InstanceOperandScope { get; }
    }
}
