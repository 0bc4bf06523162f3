// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class
// SingleValueFieldFactory: makes search document fields that hold one value.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using Siemens.Automation.SearchReplace.BL;

    public class SingleValueFieldFactory
    {
        public IField CreateStringField(string fieldNameInDocument, string value)
        {
            return new StringField(fieldNameInDocument, new[] { value }, null);
        }
    }
}
