namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// The extended header of a system data block numbered 1000 and above: the parameter block that leads its Section1,
    /// the module type and the content it holds.
    /// </summary>
    public interface ISystemDataBlockExtendedHeader
    {
        uint ParameterBlockLength { get; }

        ushort ModuleType { get; }

        ushort SdbContent { get; }
    }
}
