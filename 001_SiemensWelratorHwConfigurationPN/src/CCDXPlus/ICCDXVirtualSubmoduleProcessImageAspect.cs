namespace Siemens.Welrator.HwConfiguration.PNFunctions.CCDXPlus
{
    /// <summary>A virtual submodule of direct data exchange seen as part of a process image, for the consistency checks.</summary>
    public interface ICCDXVirtualSubmoduleProcessImageAspect
    {
    }
}
