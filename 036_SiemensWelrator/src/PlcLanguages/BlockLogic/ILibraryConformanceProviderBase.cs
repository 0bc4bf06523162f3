using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The library conformance provider base of the PLC languages (implemented or extended by ILibraryConformanceProvider, UserDataTypeLibraryConformanceProvider).
    /// </summary>
    public interface ILibraryConformanceProviderBase
    {
        LibraryConformanceState LibraryConformance { get; set; }
    }
}
