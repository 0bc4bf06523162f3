using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.GenericUtil;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Sink interface for CodeGen instantiation (Immediate Long Table version)
    /// </summary>
    internal class SymbolInformationIltSink : ISymbolInformationSink
    {
        #region Fields

        private readonly IImmediateLongTable m_ImmediateLongTable;
        private bool m_isLittle;
        private UInt32 m_SymbolOffset;
        private UInt32 m_SymbolInformationReferenceOffset;
        private UInt32 m_SymbolInformationNodeOffset;
        private UInt32 m_SymbolInformationStructOffset;
        private UInt32 m_SymbolInformationStructLength;

        #endregion Fields

        #region Internal properties

        internal UInt32 SymbolOffset
        {
            get
            {
                return m_SymbolOffset;
            }
        }

        internal UInt32 RefOffset
        {
            get
            {
                return m_SymbolInformationReferenceOffset;
            }
        }

        internal UInt32 SymbolInformationNodeOffset
        {
            get
            {
                return m_SymbolInformationNodeOffset;
            }
        }

        internal UInt32 SymbolInformationStructOffset
        {
            get
            {
                return m_SymbolInformationStructOffset;
            }
        }

        internal UInt32 SymbolInformationStructLength
        {
            get
            {
                return m_SymbolInformationStructLength;
            }
        }

        #endregion Internal properties

        #region CTor

        internal SymbolInformationIltSink()
            : base()
        {
        }

        /// <summary>
        /// ILT constructor
        /// </summary>
        internal SymbolInformationIltSink( IImmediateLongTable ilt, bool isLittle )
        {
            m_ImmediateLongTable = ilt;
            m_isLittle = isLittle;
        }

        #endregion CTor

        #region ISymbolInformationSink Members

        public void WriteCalleeName( string calleeName )
        {
            // absolute block call names not supported
        }

        /// <summary>
        /// Add returns the table position in 8-byte units, so it is scaled to a byte offset
        /// (position 3 gives 24). The second argument is the element kind passed to the table: 2
        /// for strings, 4 for the binary blocks below.
        /// </summary>
        public UInt32 WriteSymbol( string symbol, List<UInt32> referencedNodeList )
        {
            //Offset is in words -> we need bytes. ILT writes long (8 byte with an additional two bytes)
            m_SymbolOffset = 8 * m_ImmediateLongTable.Add( GetWStringBytes( symbol, m_isLittle ), (byte)2 );
            return m_SymbolOffset;
        }

        /// <summary>
        /// When writeIlt is false nothing is written and 0 is returned, so callers should read 0 as
        /// "no reference block".
        /// </summary>
        public UInt32 WriteSymbolInformationReference( List<SymbolInformationReference> symbolInformationReferenceList, bool writeIlt, bool display )
        {
            m_SymbolInformationReferenceOffset = 0;
            if( writeIlt )
            {
                //Offset is in words -> we need bytes. ILT writes long (8 byte with an additional two bytes)
                m_SymbolInformationReferenceOffset = 8 * m_ImmediateLongTable.Add( GetSymbolInfoReferenceFromList( symbolInformationReferenceList, m_isLittle ), (byte)4 );
                // Only the first list entry gets the table offset, in bytes, because the whole
                // list is written as one contiguous block starting there. This needs at least one
                // element.
                symbolInformationReferenceList.ElementAt( 0 ).OwnOffset = (Int32)m_SymbolInformationReferenceOffset;
            }
            return m_SymbolInformationReferenceOffset;
        }

        /// <summary>
        /// All nodes go into one block. The returned byte offset points at the first node, and each
        /// later node follows at a fixed stride.
        /// </summary>
        public UInt32 WriteSymbolInformationNode( List<SymbolInformationNode> symbolInformationNodeList )
        {
            //Offset is in words -> we need bytes. ILT writes long (8 byte with an additional two bytes)
            m_SymbolInformationNodeOffset = 8 * m_ImmediateLongTable.Add( GetSymbolInfoNodeFromList( symbolInformationNodeList, m_isLittle ), (byte)4 );
            return m_SymbolInformationNodeOffset;
        }

        /// <summary>
        /// The struct length is recorded as a side effect of building the bytes, so
        /// GetSymbolInformationStructLength is only meaningful after this call.
        /// </summary>
        public UInt32 WriteSymbolInformation( UInt32 version, UInt32 nestingDepth, VARef vaRef )
        {
            //Offset is in words -> we need bytes. ILT writes long (8 byte with an additional two bytes)
            m_SymbolInformationStructOffset = 8 * m_ImmediateLongTable.Add( GetSymbolInformationStruct( version, nestingDepth, vaRef, m_isLittle ), (byte)4 );
            return m_SymbolInformationStructOffset;
        }

        /// <summary>
        /// Returns 0 until WriteSymbolInformation has run once.
        /// </summary>
        public UInt32 GetSymbolInformationStructLength()
        {
            return SymbolInformationStructLength;
        }

        #endregion ISymbolInformationSink Members

        #region Helper methods

        /// <summary>
        /// Each node is written as SymbolOffset, RefCount, RefOffset, ValuesCount, ValuesOffset,
        /// each field in the target byte order. An empty list yields null rather than an empty
        /// array.
        /// </summary>
        public byte[] GetSymbolInfoNodeFromList( List<SymbolInformationNode> symbolInformationNodeList, bool isLittle )
        {
            if( symbolInformationNodeList.Count == 0 )
                return null;
            // The first node seeds the array and the loop appends the rest, so field order must
            // match between both statements.
            byte[] retArray = GetBytes( symbolInformationNodeList[0].SymbolOffset, isLittle ).Concat( GetBytes( symbolInformationNodeList[0].RefCount, isLittle ) ).Concat( GetBytes( symbolInformationNodeList[0].RefOffset, isLittle ) ).Concat(
                GetBytes( symbolInformationNodeList[0].ValuesCount, isLittle ) ).Concat( GetBytes( symbolInformationNodeList[0].ValuesOffset, isLittle ) ).ToArray();
            for( int i = 1; i < symbolInformationNodeList.Count; i++ )
            {
                retArray = retArray.Concat( GetBytes( symbolInformationNodeList[i].SymbolOffset, isLittle ) ).Concat( GetBytes( symbolInformationNodeList[i].RefCount, isLittle ) ).Concat( GetBytes( symbolInformationNodeList[i].RefOffset, isLittle ) ).Concat(
                GetBytes( symbolInformationNodeList[i].ValuesCount, isLittle ) ).Concat( GetBytes( symbolInformationNodeList[i].ValuesOffset, isLittle ) ).ToArray();
            }

            return retArray;
        }

        /// <summary>
        /// The layout is version, nesting depth, RID, then area plus one zero pad byte, DB number,
        /// offset and length. The pad keeps the fields after Area aligned as in the target format.
        /// </summary>
        public byte[] GetSymbolInformationStruct( UInt32 version, UInt32 nestingDepth, VARef vaRef, bool isLittle )
        {
            byte[] retArray = GetBytes( version, isLittle )
                .Concat( GetBytes( nestingDepth, isLittle ) )
                .Concat( GetBytes( vaRef.RID, isLittle ) )
                .Concat( new byte[] { vaRef.Area, 0 } )
                .Concat( GetBytes( vaRef.DBNumber, isLittle ) )
                .Concat( GetBytes( vaRef.Offset, isLittle ) )
                .Concat( GetBytes( vaRef.Length, isLittle ) ).ToArray();
            // Stored so the interface can report the struct size without rebuilding it.
            this.m_SymbolInformationStructLength = (uint)retArray.Length;

            return retArray;
        }

        /// <summary>
        /// Get the bytes of the ILT-formatted representation of a string
        /// </summary>
        /// <param name="pattern">Input string</param>
        /// <param name="targetIsLittle">Target endianness</param>
        /// <returns>Bytes of string</returns>
        /// <remarks>To reduce code duplication, this method calls <see cref="GetWStringBytes(string, bool, int)"/>.</remarks>
        public byte[] GetWStringBytes( String pattern, bool targetIsLittle )
        {
            // Allocates exactly the string length, so the maximum and actual length are equal and
            // no padding is added.
            return GetWStringBytes( pattern, targetIsLittle, pattern.Length );
        }

        /// <summary>
        /// Get data from list with symbol information references
        /// </summary>
        /// <param name="symbolInformationReferenceList"></param>
        /// <param name="isLittle"></param>
        /// <returns></returns>
        private byte[] GetSymbolInfoReferenceFromList( List<SymbolInformationReference> symbolInformationReferenceList, bool isLittle )
        {
            if( symbolInformationReferenceList.Count == 0 )
                return null;
            byte[] retArray = GetBytes( symbolInformationReferenceList[0].ReferencedNode, isLittle ).Concat( GetBytes( symbolInformationReferenceList[0].InsertPosition, isLittle ) ).Concat(
                GetBytes( symbolInformationReferenceList[0].ReplaceLength, isLittle ) ).ToArray();
            for( int i = 1; i < symbolInformationReferenceList.Count; i++ )
            {
                retArray = retArray.Concat( GetBytes( symbolInformationReferenceList[i].ReferencedNode, isLittle ) ).Concat( GetBytes( symbolInformationReferenceList[i].InsertPosition, isLittle ) ).Concat(
                GetBytes( symbolInformationReferenceList[i].ReplaceLength, isLittle ) ).ToArray();
            }

            return retArray;
        }

        /// <summary>
        /// Get the bytes of the ILT-formatted representation of a string with a static offset.
        /// The first 4 bytes are the meta-data bytes for ILT, the rest are the actual data.
        /// All data and meta data bytes are 2-byte ordered
        /// </summary>
        /// <param name="pattern">Input string</param>
        /// <param name="targetIsLittle">Target endianness</param>
        /// <param name="lengthToAllocateAndPad">Additional bytes to allocate for, e.g. right after 2+2 meta-data bytes</param>
        /// <returns>Bytes of structure</returns>
        private byte[] GetWStringBytes( String pattern, bool targetIsLittle, int lengthToAllocateAndPad )
        {
            // Layout is a 2-byte maximum length, a 2-byte actual length, then UTF-16 characters.
            // For example, "AB" on a little-endian target gives 8 bytes: 02 00 02 00 41 00 42 00.
            var memory = new byte[4 + ( lengthToAllocateAndPad * 2 )];

            // if the length of the string is longer than lengthToAllocateAndPad, this method would not be save.
            // Only use the length of the string, but allocate/copy as indicated. To be sure to avoid an exception
            // caused by this method, trick with the minimum of length of the string and lengthToAllocateAndPad.

            int minLenToCheck = ( lengthToAllocateAndPad < pattern.Length ) ? lengthToAllocateAndPad : pattern.Length;

            if( targetIsLittle )
            {
                // The characters are written starting at index 4, after the header, in the same
                // byte order as the header.
                Encoding.Unicode.GetBytes( pattern, 0, minLenToCheck, memory, 4 );
                // Both lengths count characters, not bytes, and are truncated to 16 bits.
                memory[0] = (byte)lengthToAllocateAndPad;
                memory[1] = (byte)( lengthToAllocateAndPad >> 8 );
                memory[2] = (byte)( minLenToCheck );
                memory[3] = (byte)( minLenToCheck >> 8 );
            }
            else
            {
                Encoding.BigEndianUnicode.GetBytes( pattern, 0, minLenToCheck, memory, 4 );
                memory[0] = (byte)( lengthToAllocateAndPad >> 8 );
                memory[1] = (byte)lengthToAllocateAndPad;
                memory[2] = (byte)( minLenToCheck >> 8 );
                memory[3] = (byte)( minLenToCheck );
            }
            return memory;
        }

        /// <summary>
        /// Return characters in the specific endianness
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetIsLittle"></param>
        /// <returns></returns>
        private byte[] GetBytes( UInt32 value, bool targetIsLittle )
        {
            var data = BitConverter.GetBytes( value );

            // Bytes are reversed only when the host order differs from the target order, so the
            // output does not depend on the machine running the compiler.
            if( BitConverter.IsLittleEndian != targetIsLittle )
                Array.Reverse( data );

            return data;
        }

        /// <summary>
        /// Return characters in the specific endianness
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetIsLittle"></param>
        /// <returns></returns>
        private byte[] GetBytes( UInt16 value, bool targetIsLittle )
        {
            var data = BitConverter.GetBytes( value );

            if( BitConverter.IsLittleEndian != targetIsLittle )
                Array.Reverse( data );

            return data;
        }

        #endregion Helper methods
    }
}
