/*
 * Writes the version 1 XDB layout straight to BinaryStream as container headers followed by SDB
 * records. For SDBs numbered 1000 and above, GenerateXdbSdb drops the leading parameter block.
 * GenerateContainerHeader subtracts the same parameter block lengths, so the container length
 * matches the bytes actually written. SDBs below 1000 keep their whole Section1; their id, content
 * code and reference come from Section1's second byte and the module position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
	/// <summary>
	/// Implements the class for generatating XDB Data for Ver1
	/// S7 Programm XML DataBase
	/// </summary>
	public class XdbManagerVer1 : XdbManager
	{ 
		public XdbManagerVer1(IConfigBase pcStation, IConfigObjectCollection relevantModules, ISystemDataFeedback feedBackService)
			: base(pcStation, relevantModules, feedBackService)
		{
		}

		/// <summary>
		/// Gets size of XDB SDB Header
		/// </summary>
		/// <returns></returns>
		protected override int GetSizeOfXdbSdbsHeader()
		{
			XdbSdbVer1 XddaSdb = new XdbSdbVer1();
			return XddaSdb.HeaderSize;
		}

		/// <summary>
		/// Generate Container Header
		/// </summary>
		/// <param name="module">Module</param>		
		/// <param name="sdbsSize">Size of Sdbs Data</param>	
		/// <param name="containerId">Container Id</param>	
		/// <returns>Size of the Container Header</returns>
		protected override int GenerateContainerHeader(IConfigBase module, long sdbsSize, int containerId)
		{
			ContainerHeaderVer1 containerHeader = new ContainerHeaderVer1();
			containerHeader.ContainerID = (byte)(containerId);
			int sizeOfContainerHeader = containerHeader.SizeOf;
			containerHeader.ContainerLength = Convert.ToUInt32(sizeOfContainerHeader + sdbsSize);

			// Subtract the parameter blocks of Sdbs numbered 1000 and above
			IList<ISystemDataBlock> ListSdbCollection = CreateSdbCollection(module);
			// sdbsSize still includes the parameter blocks that GenerateXdbSdb leaves out. For
			// example, with sdbsSize 300 and two SDBs numbered 1000+ whose parameter blocks are 20
			// and 30 bytes, the length becomes header size + 250.
			if (ListSdbCollection.Count > 0)
			{
				UInt32 parametersSize = 0;
				foreach (ISystemDataBlock item in from item in ListSdbCollection.Cast<ISystemDataBlock>()
												  where item.Number >= 1000
												  select item)
				{
					ISystemDataBlockExtendedHeader extendedHeader = item.GetExtendedHeader();
					parametersSize += extendedHeader.ParameterBlockLength;
				}

				containerHeader.ContainerLength -= parametersSize;
			}

			containerHeader.DumpData(BinaryStream);
			return sizeOfContainerHeader;
		}

		protected override bool GenerateXdbSdb(IConfigBase module, IList<ISystemDataBlock> sdbCollection)
		{
			if (sdbCollection == null ||
				sdbCollection.Count == 0)
			{
				return false;
			}

			// Sorting in descending number order puts all SDBs numbered 1000 and above before the
			// lower ones. A null or empty collection writes nothing and returns false.
			foreach (ISystemDataBlock item in from item in sdbCollection.Cast<ISystemDataBlock>()
											  orderby item.Number descending
											  select item)
			{
				// Copy Partially SDB Infomation
				if (item.Number >= 1000)
				{
					XdbSdb1XXX sdb = new XdbSdb1XXX();
					sdb.HeaderLength = Convert.ToUInt16(sdb.HeaderSize);

					ISystemDataBlockExtendedHeader extendedHeader = item.GetExtendedHeader();
					// Example: a 120-byte Section1 with a 20-byte parameter block yields a
					// 100-byte Section1 and an SdbLength of HeaderSize + 100. Convert.ToUInt16
					// throws OverflowException when the sum exceeds 65535.
					sdb.SdbLength = Convert.ToUInt16(item.Section1.Length + sdb.HeaderSize - extendedHeader.ParameterBlockLength);

					sdb.SdbNumber = Convert.ToUInt16(item.Number);
					// ModuleType is stored with its two bytes swapped.
					sdb.ModuleType = ReverseBytes(extendedHeader.ModuleType);
					sdb.SdbContent = extendedHeader.SdbContent;
					sdb.Reference = Convert.ToByte(module.GetPositionNumber());
					sdb.Section1 = new byte[item.Section1.Length - extendedHeader.ParameterBlockLength];
					Array.Copy(item.Section1, extendedHeader.ParameterBlockLength, sdb.Section1, 0, item.Section1.Length - extendedHeader.ParameterBlockLength);

					sdb.DumpData(BinaryStream);
				}
				else
				{
					XdbSdb0XXX sdb = new XdbSdb0XXX();
					sdb.HeaderLength = Convert.ToUInt16(sdb.HeaderSize);
					sdb.SdbNumber = Convert.ToUInt16(item.Number);

					int moduleCode = module.GetS7TypeCode();
					sdb.ModuleType = ReverseBytes(Convert.ToUInt16(moduleCode));

					// The second byte of Section1 picks the id and content code: 1 gives 5/3073,
					// 33 gives 6/3074, and anything else gives 255/65535. Section1 must therefore
					// hold at least two bytes.
					switch (GetParaIdfromSection1(item.Section1))
					{
						case 1:
							sdb.Id = 5;
							sdb.SdbContent = 3073;
							break;
						case 33:
							sdb.Id = 6;
							sdb.SdbContent = 3074;
							break;
						default:
							sdb.Id = 255;
							sdb.SdbContent = 65535;
							break;
					}

					// Here the reference is the module position plus 16; the 1000+ branch uses the
					// position unchanged.
					sdb.Reference = Convert.ToByte(module.GetPositionNumber() + 16);
					sdb.SdbLength = Convert.ToUInt16(item.Section1.Length + sdb.HeaderSize);

					// SdbLength counts the parameter-block header only for ids other than 255,
					// while Length always includes it.
					if (sdb.Id != 255)
					{
						sdb.SdbLength += Convert.ToUInt16(sdb.PblkHeaderSize);
					}

					sdb.Length = Convert.ToUInt16(sdb.PblkHeaderSize + item.Section1.Length);
					sdb.Section1 = item.Section1;
					sdb.DumpData(BinaryStream);
				}
			}

			return true;

		}

        private byte GetParaIdfromSection1(byte[] section1)
        {
            return section1[1];
        }

		/// <summary>
		/// Swaps the two bytes; for example, 0x1234 becomes 0x3412.
		/// </summary>
		private static UInt16 ReverseBytes(UInt16 value)
		{
			return (UInt16)(((value & 0xFFU) << 8) |
					((value & 0xFF00U) >> 8));
		}

	}
}
