using System.Collections.Generic;
using Siemens.Welrator.Lang.PLInterface;

namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    /// <summary>
    /// Collectes all speciality of a single Diagnosisbereichsidentifier
    /// </summary>
    public class VendorSpecificDiagnosticBlockInfo
    {
        /// <summary>
        /// textlist
        /// </summary>
        private uint                        m_Textlist;
        /// <summary>
        /// UserStructure Identifier
        /// </summary>
        private ushort                      m_USI;
        /// <summary>
        /// count of contained Diagnosisbereiche
        /// </summary>
        private int                         m_NumDiagnoseBereiche;
        /// <summary>
        /// size of the bits 
        /// </summary>
        private int                         m_BitSize;
        /// <summary>
        /// the first bit from the specification
        /// </summary>
        private int                         m_FirstBit;
        /// <summary>
        /// offset for the textids
        /// </summary>
        private ushort                      m_TextIdOffset;
        /// <summary>
        /// name of the textlist in the configurator-DB which contains the ids 
        /// </summary>
        private string                      m_TextListName;

        /// <summary>
        /// Provides access to the various Textlist properties
        /// </summary>
        public uint Textlist
        {
            get { return m_Textlist; }
        }

        /// <summary>
        /// Provides access to the various USI properties
        /// </summary>
        public ushort USI
        {
            get { return m_USI; }
        }

        /// <summary>
        /// Provides access to the various NumDiagnoseBereiche properties
        /// </summary>
        public int NumDiagnoseBereiche
        {
            get { return m_NumDiagnoseBereiche; }
        }

        /// <summary>
        /// Provides access to the various BitSize properties
        /// </summary>
        public int BitSize
        {
            get { return m_BitSize; }
        }

        /// <summary>
        /// Provides access to the various FirstBit properties
        /// </summary>
        public int FirstBit
        {
            get { return m_FirstBit; }
        }

        /// <summary>
        /// Provides access to the various TextIdOffset properties
        /// </summary>
        public ushort TextIdOffset
        {
            get { return m_TextIdOffset; }
        }
       
        /// <summary>
        /// Provides access to the textListName
        /// </summary>
        public string TextListName
        {
            get { return m_TextListName; }
        }

        /// <summary>
        /// Initialises structure VendorSpecificDiagnosticBlockInfo
        /// </summary>
        public VendorSpecificDiagnosticBlockInfo(
            uint textlist, 
            ushort usi, 
            int numDiagnoseBereiche, 
            int bitSize, 
            int firstBit,
            ushort textIdOffset,
            string textListName)
        {
            m_Textlist = textlist;
            m_USI = usi;
            m_NumDiagnoseBereiche = numDiagnoseBereiche;
            m_BitSize = bitSize;
            m_FirstBit = firstBit;
            m_TextIdOffset = textIdOffset;
            m_TextListName = textListName;
        }
    }

    /// <summary>
    /// all diagnosis-areas for a single module
    /// It is also known where to start to read in the specific telegram
    /// </summary>
    public class VendorSpecificDiagnosticBlockInfoCollection : List<VendorSpecificDiagnosticBlockInfo>
    {
        /// <summary>
        /// offset to the first bit
        /// </summary>
        private int m_OffsetToFirstBitInTelegram;

        /// <summary>
        /// Provides access to the property OffsetToFirstBitInTelegram
        /// </summary>
        public int OffsetToFirstBitInTelegram
        {
            get { return m_OffsetToFirstBitInTelegram; }
            set { m_OffsetToFirstBitInTelegram = value; }
        }
    }
}
