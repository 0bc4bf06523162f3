// Stands in for the host framework's StringMapWithId (YAML adapter): an id with a map of strings (e.g.
// the translations of a text by culture), as a YAML document lists them.
using System.Collections.Generic;

namespace Siemens.Automation.YamlDotNetAdapter
{
    public class StringMapWithId
    {
        public StringMapWithId()
        {
            Map = new Dictionary<string, string>();
        }

        public StringMapWithId(string id, Dictionary<string, string> map)
        {
            Id = id;
            Map = map ?? new Dictionary<string, string>();
        }

        public string Id { get; set; }

        public Dictionary<string, string> Map { get; set; }
    }
}
