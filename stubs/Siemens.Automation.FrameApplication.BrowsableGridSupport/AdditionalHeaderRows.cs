// Stand-in for the host framework: the header rows a grid shows above its column headers (the first one).
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class AdditionalHeaderRows : IAdditionalHeaderRows
    {
        public HeaderRowInfo FirstRowInfo { get; set; }
    }
}
