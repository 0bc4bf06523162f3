using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    /// <summary>
    /// The obinfo, as its users call it.
    /// </summary>
    public interface IOBInfo
    {
        string OBName { get; }

        string AbsoluteName { get; }

        ushort OBNumber { get; }

        OBType OBType { get; }

        ushort Pip { get; set; }

        IHwcnIsoInfo HwcnIsoInfo { get; }

        T AsBrowsable<T>();
    }
}
