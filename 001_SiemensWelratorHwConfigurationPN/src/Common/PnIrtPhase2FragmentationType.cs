namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The fragmentation an interface's IRT uses (its PnIrtFragmentationType); 0 when it fragments no frames.</summary>
    internal enum PnIrtPhase2FragmentationType : byte
    {
        NoFragmentation = 0
    }
}
