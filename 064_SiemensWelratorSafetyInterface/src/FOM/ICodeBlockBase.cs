namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface ICodeBlockBase : IOfflineBlockBase
    {
        /// <summary>The block's name (a runtime group's pre- and post-processing block is shown by it).</summary>
        string Name { get; }
    }
}
