/*
 * Defines the body layouts of adjustment subblocks for multicast, domain, peer-to-peer and DCP
 * boundaries and for preamble length, plus a PDEV interface adjustment block. Each constructor
 * sets the block type and version and then hands its private body array to the base's AddSubblock;
 * later setters write into that same array at fixed offsets through BufferManager.
 * PDInterfaceAdjustStruct can also load its body back from a byte image that begins with the
 * header.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Adjusting Boundary
    /// </summary>
    internal class AdjustMulticastBoundarySubBlockStruct : ParameterDSSubBlockStruct
    {
       #region Field Definition

        /// <summary>
        /// 10-byte body: 2-byte padding, 32-bit boundary at 2, 16-bit properties at 6, 2-byte end
        /// padding at 8.
        /// </summary>
        private byte[] data = new byte[10];       

        #endregion
        #region Construction/Destruction

        /// <summary>
        /// Type and version are set before the body is added; the body array object itself is
        /// passed, and the properties below keep writing into it.
        /// </summary>
        public AdjustMulticastBoundarySubBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.AdjustMulticastBoundary;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(data);
        }

        #endregion
        #region Properties

        public int Padding
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }

        public uint MulticastBoundary
        {
            get { return BufferManager.Read32(data, 2); }
            set { BufferManager.Write32(data, 2, value); }
        }

        public int AdjustProperties
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }

        public int EndPadding
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }

        #endregion
    }

    /// <summary>
    /// Adjusting Boundary
    /// </summary>
    internal class AdjustDomainBoundarySubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Field Definition
        /// <summary>
        /// 14-byte body with two 32-bit boundaries, ingress at 2 and egress at 6, which moves
        /// properties to 10 and end padding to 12.
        /// </summary>
        private byte[] data = new byte[14];       
        #endregion
        #region Construction/Destruction
        public AdjustDomainBoundarySubBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.AdjustDomainBoundary;
            // Uses BlockVersion11 where the other subblocks in this file use BlockVersion10.
            ParaBlockVersion = (int)BlockVersion.BlockVersion11;
            AddSubblock(data);
        }
        #endregion
        #region Properties
        public int Padding
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        public uint DomainBoundaryIngress
        {
            get { return BufferManager.Read32(data, 2); }
            set { BufferManager.Write32(data, 2, value); }
        }
        public uint DomainBoundaryEgress
        {
            get { return BufferManager.Read32(data, 6); }
            set { BufferManager.Write32(data, 6, value); }
        }
        public int AdjustProperties
        {
            get { return BufferManager.Read16(data, 10); }
            set { BufferManager.Write16(data, 10, value); }
        }
        public int EndPadding
        {
            get { return BufferManager.Read16(data, 12); }
            set { BufferManager.Write16(data, 12, value); }
        }
        #endregion
    }

    /// <summary>
    /// Adjusting Boundary
    /// </summary>
    internal class AdjustPeerToPeerBoundarySubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Field Definition
        /// <summary>
        /// Same 10-byte layout as the multicast boundary body.
        /// </summary>
        private byte[] data = new byte[10];
        #endregion
        #region Construction/Destruction
        public AdjustPeerToPeerBoundarySubBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.AdjustPeerToPeerBoundary;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(data);
        }
        #endregion
        #region Properties
        public int Padding
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        public uint PeerToPeerBoundary
        {
            get { return BufferManager.Read32(data, 2); }
            set { BufferManager.Write32(data, 2, value); }
        }
        public int AdjustProperties
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        public int EndPadding
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }
        #endregion
    }

    /// <summary>
    /// Adjusting Boundary
    /// </summary>
    internal class AdjustDCPBoundarySubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Field Definition
        /// <summary>
        /// Same 10-byte layout as the multicast boundary body.
        /// </summary>
        private byte[] data = new byte[10];
        #endregion
        #region Construction/Destruction
        public AdjustDCPBoundarySubBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.AdjustDCPBoundary;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(data);
        }
        #endregion
        #region Properties
        public int Padding
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        public uint DCPBoundary
        {
            get { return BufferManager.Read32(data, 2); }
            set { BufferManager.Write32(data, 2, value); }
        }
        public int AdjustProperties
        {
            get { return BufferManager.Read16(data, 6); }
            set { BufferManager.Write16(data, 6, value); }
        }
        public int EndPadding
        {
            get { return BufferManager.Read16(data, 8); }
            set { BufferManager.Write16(data, 8, value); }
        }
        #endregion
    }

    /// <summary>
    /// Adjusting Preamble Length
    /// </summary>
    internal class AdjustPreambleLengthSubBlockStruct : ParameterDSSubBlockStruct
    {
        #region Field Definition
        /// <summary>
        /// 6-byte body: padding at 0, preamble word at 2, properties at 4, with no end padding.
        /// </summary>
        private byte[] data = new byte[6];

        #endregion
        #region Construction/Destruction
        public AdjustPreambleLengthSubBlockStruct()
        {
            ParaBlockType = (int)BlockPropertiesType.AdjustPreambleLength;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(data);
        }
        #endregion
        #region Properties
        public int Padding
        {
            get { return BufferManager.Read16(data, 0); }
            set { BufferManager.Write16(data, 0, value); }
        }
        /// <summary>
        /// Accessed through the 16-bit bit-field helpers at offset 2 with arguments 0 and 1, not as
        /// a whole word like the other fields.
        /// </summary>
        public int PreambleLength
        {
            get { return BufferManager.ReadBitfieldBased16(data, 2, 0, 1); }
            set { BufferManager.WriteBitfieldBased16(data, 2, 0, 1, value); }
        }
        public int AdjustProperties
        {
            get { return BufferManager.Read16(data, 4); }
            set { BufferManager.Write16(data, 4, value); }
        }
        #endregion
    }

    /// <summary>
    /// Adjusting PDEV Interface
    /// </summary>
    internal class PDInterfaceAdjustStruct : ParameterDSStruct
    {
        #region Field Definition
        /// <summary>
        /// Readonly, so the array handed to AddSubblock is the same one ByteArrayToStruct fills.
        /// </summary>
        private readonly byte[] m_Data;
        #endregion
        #region Construction/Destruction
        public PDInterfaceAdjustStruct()
        {
            m_Data = new byte[4];
            // Sets ParaBlockLength to 4 before the body is added, which the subblock classes above
            // do not do.
            ParaBlockLength = 4;
            ParaBlockType = (int)BlockPropertiesType.PDInterfaceAdjust;
            ParaBlockVersion = (int)BlockVersion.BlockVersion10;
            AddSubblock(m_Data);
        }
        #endregion
        #region Properties
        /// <summary>
        /// A bit field in the 32-bit word at offset 0, read and written through the bit-field
        /// helpers with arguments 0 and 1.
        /// </summary>
        public int MultiInterfaceModeNameOfDevice
        {
            get { return BufferManager.ReadBitfieldBased32(m_Data, 0, 0, 1);}
            set { BufferManager.WriteBitfieldBased32(m_Data, 0, 0, 1, value);}
        }
        #endregion
        #region methods

        /// <summary>
        /// Skips the first header.Length bytes of the input and copies the next 4 into the body in
        /// place, leaving this object's header unchanged. The input must hold at least
        /// header.Length + 4 bytes, or Array.Copy throws ArgumentException.
        /// </summary>
        public void ByteArrayToStruct(byte[] byteArray)
        {
            Array.Copy(byteArray, header.Length, m_Data, 0, m_Data.Length);
        }

        #endregion
    }
}
