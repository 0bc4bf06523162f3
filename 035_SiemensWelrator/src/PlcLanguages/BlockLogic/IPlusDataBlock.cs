using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Data block with access settings for OPC UA and the web server.
    /// </summary>
    [PublicUse]
    /// <summary>
    /// Represents a data block with additional plus features.
    /// </summary>
    public interface IPlusDataBlock : IDataBlock
    {
        bool DBAccessibleFromOPCUA { get; set; }
        bool DBAccessibleFromWebserver { get; set; }
        bool OnlySymbolicAccess { get; set; }
    }
}
