namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Spl
{
    /// <summary>An organization block of a CPU as the hardware configuration sees it: its name, number, kind, process image partition and isochronous settings.</summary>
    public interface IOBInfo
    {
        string OBName { get; }

        string AbsoluteName { get; }

        ushort OBNumber { get; }

        OBType OBType { get; }

        /// <summary>The process image partition the block updates.</summary>
        ushort Pip { get; set; }

        IHwcnIsoInfo HwcnIsoInfo { get; }
    }
}
