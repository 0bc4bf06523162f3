namespace Siemens.Welrator.Safety.Interface.FOM.Compatibility
{
    // A block extension (the compiler tests FBlockExtension against it and reads its FBlock).
    public interface IFCpuComInstanceBlock : FBlockExtensions.IFBlockExtension
    {
    }
}
