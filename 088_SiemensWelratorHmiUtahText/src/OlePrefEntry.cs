using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Used in the OleTypeEditor to get the right name and the preferred flag for every OLE-server.  
    /// </summary>
    public class OlePrefEntry
    {
        /// <summary>
        /// False until set; MergeLists sets it from the exclusion file, and entries read from files
        /// keep false.
        /// </summary>
        private Boolean preferred;

        private String name;

        /// <summary>
        /// Clsid of an ole-server in string representation
        /// </summary>
        private String clsid;

        public OlePrefEntry(String name, String clsid)
        {
            this.name = name;
            // Not normalised here; callers pass CLSIDs in upper case so hashtable lookups match.
            this.clsid = clsid;
        }

        /// <summary>
        /// Returns the user specification of the state to insert the ole-server
        /// </summary>
        public Boolean Preferred
        {
            get { return this.preferred; }
            set { this.preferred = value; }
        }

        /// <summary>
        /// Returns the name of the ole-server as specified in the registry
        /// </summary>
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Returns the CLSID of the ole-server
        /// </summary>
        public String Clsid
        {
            get { return this.clsid; }
            set { this.clsid = value; }
        }

        /// <summary>
        /// The name is what list controls display.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }
}
