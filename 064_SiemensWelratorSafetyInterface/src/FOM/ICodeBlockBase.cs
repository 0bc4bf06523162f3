namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface ICodeBlockBase
    {
        /// <summary>The block's name (a runtime group's pre- and post-processing block is shown by it).</summary>
        string Name { get; }
    }
}
