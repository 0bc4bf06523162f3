// Stands in for the host framework's Siemens.Automation.Compression class CompressionLevel, as the PLC languages name it.
namespace Siemens.Automation.Compression
{
    public class CompressionLevel
    {
        /// <summary>The strongest compression.</summary>
        public static readonly CompressionLevel Maximum = new CompressionLevel();
    }
}
