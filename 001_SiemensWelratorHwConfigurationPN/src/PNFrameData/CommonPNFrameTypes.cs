namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Frame types of frames between controllers: the optional IO data of direct data exchange (the DX frame type 3).</summary>
    internal enum CommonPNFrameTypes : long
    {
        IoDataDxOptionalI = 3
    }
}
