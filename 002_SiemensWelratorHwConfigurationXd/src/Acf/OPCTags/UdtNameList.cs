using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
	/// <summary>
	/// Keeps UDT names in insertion order; the position of a name is the UDT number written into
	/// the archive.
	/// </summary>
	internal class UdtNameList
	{
		readonly IList<KeyValuePair<string, uint>> m_UdtList;
        
		public UdtNameList()
		{
			m_UdtList = new List<KeyValuePair<string, uint>>();
		}

		/// <summary>
		/// Duplicate names return the existing index and keep the first RID. Names are compared
		/// with ==, so the match is ordinal and case-sensitive.
		/// </summary>
		public ushort Add(string udtName, uint rid)
		{
			var index = Contains(udtName);
			if (index == -1) // Did not find the Udt, so add it into the list.
			{
				m_UdtList.Add(new KeyValuePair<string, uint>(udtName, rid));
				index = Contains(udtName);  // Update the index
			}
			return (ushort)index;
		}

		public int Contains (string udtName)
		{
            int index = -1;
            if (m_UdtList != null)
            {
                foreach (KeyValuePair<string, uint> actUdt in m_UdtList)
                {
                    if (actUdt.Key == udtName)
                    {
                        index = m_UdtList.IndexOf(actUdt);
                        break;
                    }
                }
            }
			return index;
		}

		/// <summary>  Creates a CArachive Code Bock with all Udts-Names which are used within this ACF-file
		/// 'CArchive Code Block'
		/// 
		/// Format of the List = ......
		/// - Number of Udt:  'UINT16'
		/// - Udt:  	num* ('UDT-RID' 'SymLen' 'UDT-Tagname')
		///								UDT-RID UINT32
		///								Synlen  UINT16
		///								UDT-Tagname	
		///</summary>
		public void CreateUdtNameListBlock(BinaryWriter binaryWriter)
		{
			// Block start including version number
			long startPosCArchive = binaryWriter.BaseStream.Position;
			// Block header is version byte, subversion byte, then a UInt16 holding the block
			// length. The length counts from the version byte, so it includes these two bytes and
			// the length field itself.
			UtilityClass.SerializeCArchiveByte(binaryWriter, 1); // CArchive 1 Byte Version
			UtilityClass.SerializeCArchiveByte(binaryWriter, 0); // CArchive 1 Byte SubVersion

			long startPosAfterLen = binaryWriter.BaseStream.Position;
        
			// Placeholder that is overwritten below, so the stream must be seekable.
			UtilityClass.SerializeCArchiveUInt16(binaryWriter, 0); // Save the length of the whole block for later, when we know it

			// Convert.ToUInt16 throws OverflowException above 65535 instead of truncating.
			ushort udtCount = Convert.ToUInt16(m_UdtList.Count);  // Number of Udt Names
			UtilityClass.SerializeCArchiveUInt16(binaryWriter, udtCount);

			// Now store all Udt-Names
			for (int index = 0; index < udtCount; index++)
			{  // UdtTag: UDT-RID ; SymLen ; "UDT-Tagname"
				UtilityClass.SerializeCArchiveUInt32(binaryWriter, m_UdtList[index].Value); // RID
				byte[] actUdtName = Encoding.UTF8.GetBytes(m_UdtList[index].Key); // actUdtName
				// Counts UTF-8 bytes, not characters, and excludes the pad byte.
				ushort udtLen = Convert.ToUInt16(actUdtName.Length);  // Len of the Udt
				UtilityClass.SerializeCArchiveUInt16(binaryWriter, udtLen);
				for (int i=0; i < udtLen; i++) 
				{
					UtilityClass.SerializeCArchiveByte(binaryWriter, actUdtName[i]);   // Udt-Name
				}
				// Each name is padded to an even byte count. One UDT named "ABC" gives
				// 2+2+2+4+2+3+1 = 16 as the block length.
				if (udtLen % 2 != 0) // StartaddressAm WordGrenze ausrichten
				{
					UtilityClass.SerializeCArchiveByte(binaryWriter, 0);
				}
			}

			long savePos = binaryWriter.BaseStream.Position;
			ushort arrayLen = Convert.ToUInt16(savePos - startPosCArchive);
			// Back to fill in the length of the whole block
			binaryWriter.BaseStream.Position = startPosAfterLen;
			UtilityClass.SerializeCArchiveUInt16(binaryWriter, arrayLen);
		
			// Restores the end position so later blocks follow this one.
			binaryWriter.BaseStream.Position = savePos;  // Back to continue writing
		}
	}
}
