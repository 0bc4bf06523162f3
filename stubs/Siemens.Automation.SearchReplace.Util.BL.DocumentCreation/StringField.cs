// Stands in for the host framework's global search: a field of a search document holding strings, with the display
// info the global search shows for a hit in it.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.SearchReplace.BL;

    internal sealed class StringField : IField
    {
        public StringField(string name, IReadOnlyList<string> values, Func<IBrowsable, string, FieldDisplayInfo> displayInfo)
        {
            Name = name;
            Values = values;
            DisplayInfo = displayInfo;
        }

        public string Name { get; }

        public IReadOnlyList<string> Values { get; }

        /// <summary>The display info of a hit in the field of a browsable; null where the field has none.</summary>
        public Func<IBrowsable, string, FieldDisplayInfo> DisplayInfo { get; }
    }
}
