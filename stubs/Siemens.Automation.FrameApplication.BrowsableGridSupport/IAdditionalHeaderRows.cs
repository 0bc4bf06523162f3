// Stand-in for the host framework: header rows a grid shows above its column headers.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IAdditionalHeaderRows
    {
        /// <summary>The first header row (above the column headers); null for none.</summary>
        HeaderRowInfo FirstRowInfo { get; }
    }
}
