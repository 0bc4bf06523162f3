namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    /// <summary>
    /// The obinfo, as its users call it.
    /// </summary>
    public interface IOBInfo
    {
    }
}
