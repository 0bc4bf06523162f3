// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.BrowsingContext: the
// view an object picker's tree browses, and the scope keywords it is limited to.
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class BrowsingContext
    {
        public BrowsingContext(string viewName, string[] scopes)
        {
            ViewName = viewName;
            Scopes = scopes ?? new string[0];
        }

        public string ViewName { get; }
        public string[] Scopes { get; }
    }
}
