using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library
{
    /// <summary>
    /// Data structure for knowhow protection 
    /// </summary>
    public class FCompDriverAddrType
    {
        /// <summary>Gets or sets the symbolic name - including the brackets for the abs address value if defined.
        /// <example> 
        /// FAddr symbolic name "FIDB_BEAM_ON3.{0}.0" or "FD16.{0}" or "FBOOL_STOP3.{0}"
        /// </example>
        /// </summary>
        private string m_AddrSymName;

        public string AddrSymName
        {
            get
            {
                return m_AddrSymName;
            }
        }

        public int ByteAddr { get; set; }
        public int BitAddr { get; set; }

        public FCompDriverAddrType(string name, int byteAdr, int bitAdr)
        {
            m_AddrSymName = name;
            ByteAddr = byteAdr;
            BitAddr = bitAdr;
        }

        /// <summary>
        /// Append AbsAdr to Symbolic representation e.g. from FIDB_BEAM_ON3.{0}.0 to FIDB_BEAM_ON3.100.0
        /// </summary>
        /// <param name="absOffset">Absolute offset to insert</param>
        public void AppendAbsAddressToAddrSymName(int absOffset)
        {
            string absAddrFormat = string.Empty;
            // Only the first '{' and the first '}' are used; with a second placeholder the rest of
            // it stays in the name.
            int startIndex = m_AddrSymName.IndexOf('{');
            int endIndex = m_AddrSymName.IndexOf('}');
            if (startIndex != -1 && endIndex != -1)
            {
                // The placeholder is replaced in place, so "FIDB_BEAM_ON3.{0}.0"
                // with offset 100 becomes "FIDB_BEAM_ON3.100.0", the form shown in the
                // summary.
                absAddrFormat = m_AddrSymName.Substring(startIndex, endIndex - startIndex + 1);
                m_AddrSymName = m_AddrSymName.Remove(startIndex, endIndex - startIndex + 1)
                    .Insert(startIndex, string.Format(absAddrFormat, absOffset));
                absAddrFormat = string.Empty;
            }
            // With no braces the format string stays empty and the name is left unchanged; every
            // call with braces changes the name, so a second call finds no placeholder.
            m_AddrSymName += string.Format(absAddrFormat, absOffset);
        
        }
    }
}
