// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class
// MultiValueFieldFactory: makes search document fields that hold several values.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.SearchReplace.BL;

    public class MultiValueFieldFactory
    {
        public IField CreateStringField(string fieldNameInDocument, IEnumerable<string> values, Func<IBrowsable, string, FieldDisplayInfo> displayInfo)
        {
            return new StringField(fieldNameInDocument, values.ToArray(), displayInfo);
        }
    }
}
