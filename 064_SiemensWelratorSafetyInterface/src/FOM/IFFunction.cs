namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>An F-FC: a fail-safe code block (as IFFunctionBlock is the F-FB); 049, 064 and 069 use it as one.</summary>
    public interface IFFunction : IFCodeBlock
    {
    }
}
