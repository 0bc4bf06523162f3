namespace Siemens.Welrator.HwConfiguration.PNFunctions.Calratia
{
    /// <summary>Values of a port's "VirtualInterface" attribute: 0 a real interface, from 1 on the virtual port it stands for.</summary>
    internal static class VirtualInterfaceValues
    {
        public const byte Port1 = 1;
    }
}
