namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services
{
    /// <summary>
    /// The hwcn iso info, as its users call it.
    /// </summary>
    public interface IHwcnIsoInfo
    {
    }
}
