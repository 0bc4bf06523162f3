/*
 * Builds three fixed byte blocks for a database image: an identification block with marker 0x00, a
 * closing block with marker 0xFF and a block with marker 0x81 and zero length. Each public getter
 * creates a fresh private header object and returns its Serialize result, so every call yields a
 * new array that no other call touches. All three headers share one layout: a one-byte block
 * marker, then a four-byte Int32 length written by BitConverter in the machine's byte order, then
 * the block's own payload. Each buffer is sized in the constructor from a size that is computed on
 * first read and then cached.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    using System;
    using System.Text;

    public class DPLdb
    {
        public DPLdb()
        {
        }

        /// <summary>
        /// Returns 1 + 4 + both ASCII strings + 1 bytes; the length field counts only the strings
        /// and the creator byte that follow it.
        /// </summary>
        public byte[] GetDBIdentificationHeader()
        {
            DBIdentificationHeader identificationHeader = new DBIdentificationHeader();

            return identificationHeader.Serialize();
        }

        /// <summary>
        /// Returns the 0xFF marker, the text's byte count as an Int32 and the ASCII text itself,
        /// five bytes more than the text in all.
        /// </summary>
        public byte[] GetDBCloseHeader()
        {
            DBCloseHeader closeHeader = new DBCloseHeader();

            return closeHeader.Serialize();
        }

        /// <summary>
        /// Returns five bytes: the 0x81 marker, then an Int32 length of zero.
        /// </summary>
        public byte[] GetFMSHeader()
        {
            FMSHeader fMSHeader = new FMSHeader();

            return fMSHeader.Serialize();
        }

        #region "Private classes"

        /// <summary>
        /// Identification block: two fixed ASCII strings and a creator byte follow the marker and
        /// the length field.
        /// </summary>
        private class DBIdentificationHeader
        {
            #region "Private Data"

            private byte     m_BlockIndent;
            private int      m_BlockLength;
            private byte     []m_VersinString;
            private byte     []m_VersionCounter;
            private byte     m_Creator;

            private byte[]   m_Buffer;
            private int      m_Size;
            #endregion

            #region "Constructor"

            public DBIdentificationHeader()
            {
                this.m_BlockIndent  = 0x00;

                this.m_VersinString   = System.Text.ASCIIEncoding.ASCII.GetBytes("@@DB_TYP CP5412A2 V1.0 DEUTSCH DOS");
                this.m_VersionCounter = System.Text.ASCIIEncoding.ASCII.GetBytes("@(#1)CP5412A2.rul     V 1.24 26.04.00");

                this.m_Creator = 0x00;

                // SizeOf must be read only after both strings are set, because Size reads their
                // lengths and the first result is cached; the block length is the two strings plus
                // the creator byte.
                this.m_BlockLength  = this.SizeOf;

                // One byte for the marker and four for the Int32 length come on top of the block
                // length, so Serialize fills this buffer exactly.
                this.m_Buffer = new byte[this.m_BlockLength + 1 + 4];

            }
            #endregion

            #region "Properties"
            internal int SizeOf
            {
                get
                {
                    // Zero means not yet computed, so the size is worked out once and reused
                    // afterwards.
                    if ( this.m_Size == 0 )
                    {
                        this.m_Size = this.Size();
                    }
                    return this.m_Size;
                }
            }
            #endregion

            #region "Methods"

            /// <summary>
            /// Writes the fields in order into the buffer made by the constructor and returns that
            /// same array, so a second call on one instance rewrites the same bytes.
            /// </summary>
            internal byte[] Serialize()
            {
                byte[]  apintdata   = null;
                int     apnintmove  = 0;

                this.m_Buffer[apnintmove++] = this.m_BlockIndent;
                // BitConverter yields four bytes for the Int32, in the machine's byte order.
                apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = this.m_VersinString;
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = this.m_VersionCounter;
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                this.m_Buffer[apnintmove++] = this.m_Creator;

                return this.m_Buffer;
            }

            #endregion

            #region "Private Methods"

            private int Size()
            {
                return this.m_VersinString.Length + this.m_VersionCounter.Length + 1;
            }

            #endregion
        }

		/// <summary>
		/// Block whose Int32 length is always zero, so nothing follows the marker and length.
		/// </summary>
		private class FMSHeader
		{
			#region "Private Data"

			private byte	m_BlockIndent;
			private int		m_BlockLength;
			private int		m_Size;
			private byte[]	m_Buffer;

			#endregion

			#region "Constructor"

			public FMSHeader()
			{
				this.m_BlockIndent	= 0x81;
				this.m_BlockLength	= 0x00;
				// SizeOf is 1 + 4 = 5 bytes, just the marker and the length.
				this.m_Buffer		= new byte[this.SizeOf];
			}
			#endregion

			#region "Properties"
			internal int SizeOf
			{
				get
				{
					if ( this.m_Size == 0 )
					{
						this.m_Size = this.Size();
					}
					return this.m_Size;
				}
			}
			#endregion

			#region "Methods"

			internal byte[] Serialize()
			{
				byte[]  apintdata   = null;
				int     apnintmove  = 0;

				this.m_Buffer[apnintmove++] = this.m_BlockIndent;
				apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
				System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
				apnintmove += apintdata.Length;

				return this.m_Buffer;
			}

			#endregion

			#region "Private Methods"

			private int Size()
			{
				return sizeof(Byte) + sizeof(Int32);
			}

			#endregion

		}

		/// <summary>
		/// Closing block whose length field holds the byte count of the ASCII text that follows it.
		/// </summary>
		private class DBCloseHeader
		{
			#region "Private Data"

			private byte    m_BlockIndent;
			private int     m_BlockLength;
			private byte    []m_Copyright;
			private int     m_Size;
			private byte    []m_Buffer;
			#endregion

			#region "Constructor"

			public DBCloseHeader()
			{
				this.m_BlockIndent      = 0xFF;
				this.m_Copyright = System.Text.ASCIIEncoding.ASCII.GetBytes("Copyright (C) Siemens AG 1994 All Rights Reserved");
				// The length can only be taken after the text is encoded; it excludes the marker
				// and the length field themselves.
				this.m_BlockLength      = m_Copyright.Length;

				this.m_Buffer = new byte[this.SizeOf];
			}
			#endregion

			#region "Properties"
			internal int SizeOf
			{
				get
				{
					if ( this.m_Size == 0 )
					{
						this.m_Size = this.Size();
					}
					return this.m_Size;
				}
			}
			#endregion

			#region "Methods"

			internal byte[] Serialize()
			{
				byte[]  apintdata   = null;
				int     apnintmove  = 0;

				this.m_Buffer[apnintmove++] = this.m_BlockIndent;
				apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
				System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
				apnintmove += apintdata.Length;

				apintdata = this.m_Copyright;
				System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);
				apnintmove += apintdata.Length;

				return this.m_Buffer;
			}

			#endregion

			#region "Private Methods"

			private int Size()
			{
				// Marker, Int32 length and text, that is, the text's byte count plus five.
				return sizeof(Byte) + sizeof(Int32) + this.m_Copyright.Length;
			}

			#endregion
		}
		#endregion
	}
}
