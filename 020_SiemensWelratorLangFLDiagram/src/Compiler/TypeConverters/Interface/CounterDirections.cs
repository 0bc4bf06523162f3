namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// The counting directions of a counter instruction.
    /// </summary>
    public enum CounterDirections
    {
    }
}
