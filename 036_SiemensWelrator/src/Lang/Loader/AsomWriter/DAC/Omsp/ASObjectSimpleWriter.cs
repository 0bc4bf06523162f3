using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The asobject simple writer, as its users build and read it: it keeps the values written, by attribute.
    /// </summary>
    public class ASObjectSimpleWriter : DACPrivate.ASOM_v01.IASObjectSimpleWriter
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        /// <summary>The values written, by the name of the attribute.</summary>
        public IReadOnlyDictionary<string, object> Values => m_Values;

        /// <summary>Keeps the value written to the attribute.</summary>
        protected IDataAccessResult Write(string attribute, object value)
        {
            m_Values[attribute] = value;
            return DataAccessResult.Success();
        }

        public IDataAccessResult SetName(string name) => Write("Name", name);

        public IDataAccessResult SetLastModified(DateTime lastModified) => Write("LastModified", lastModified);

        public IDataAccessResult SetLoadMemorySize(uint loadMemorySize) => Write("LoadMemorySize", loadMemorySize);

        /// <summary>Sets or clears the bit of the object's flags.</summary>
        public IDataAccessResult SetFlag(uint flag, bool value)
        {
            uint flags = m_Values.TryGetValue("Flags", out object current) ? (uint)current : 0u;
            return Write("Flags", value ? flags | flag : flags & ~flag);
        }
    }
}
