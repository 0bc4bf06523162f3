/*
 * Writes the version 2 XDB layout into BinaryStream. Its overrides produce a station header with
 * fixed-size name, project, author and comment fields, container headers, SDB index headers and
 * entries, and the SDB records. GetSizeOfXdbSdbsHeader provides the per-record header size that
 * GenerateXdbSdb and GenerateIndexEntry both add to the section lengths, which keeps the index
 * offsets consistent with the records. XdbManagerEncrypted also uses GetComment to fill its
 * authenticated metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
	public class XdbManagerVer2 : XdbManager
	{
		public XdbManagerVer2(IConfigBase pcStation, IConfigObjectCollection relevantModules, ISystemDataFeedback feedBackService)
			: base(pcStation, relevantModules, feedBackService)
		{
		}

		/// <summary>
		/// Generates the Xdb Header
		/// </summary>
		/// <returns></returns>
		protected override bool GenerateXdbHeader()
		{
			// Each string is truncated to its fixed array and its length stored in a byte. ASCII
			// encoding writes characters outside 0–127 as '?'. Example: a 40-character station
			// name with a 24-byte StationName array stores length 24 and the first 24 characters.
			XdbHeaderVer2 header = new XdbHeaderVer2();
			header.XdbHeaderLength = Convert.ToUInt16(header.SizeOf);
			// The header declares one container per entry in Modules.
			header.ContainerCount = Convert.ToUInt16(Modules.Count);
			String name = GetStationName(PcStation);
			header.StationNameLength = (byte)((name.Length > header.StationName.Length) ? header.StationName.Length : name.Length);
			Encoding.ASCII.GetBytes(name, 0, header.StationNameLength, header.StationName, header.StationName.GetLowerBound(0));
			name = GetProjectName(PcStation);
			header.ProjectNameLength = (byte)((name.Length > header.ProjectName.Length) ? header.ProjectName.Length : name.Length);
			Encoding.ASCII.GetBytes(name, 0, header.ProjectNameLength, header.ProjectName, header.ProjectName.GetLowerBound(0));

			// Bug 363809 Access the author device-neutral
			AttributeAccessCode residbagdev = new AttributeAccessCode();
			name = PcStation.AttributeAccess.GetAnyAttribute<string>("Author", residbagdev, string.Empty);
			header.AuthorNameLength = (byte)((name.Length > header.AuthorName.Length) ? header.AuthorName.Length : name.Length);
			Encoding.ASCII.GetBytes(name, 0, header.AuthorNameLength, header.AuthorName, header.AuthorName.GetLowerBound(0));
			name = GetComment(PcStation);
			// The comment is capped at 255, the largest value its byte-sized length can hold,
			// rather than at the Comment array length.
			header.CommentLength = (byte)((name.Length > 255) ? 255 : name.Length);
			Encoding.ASCII.GetBytes(name, 0, header.CommentLength, header.Comment, header.Comment.GetLowerBound(0));
			header.DumpData(BinaryStream);
			return true;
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
			// Unlike version 1, the container length is just header size plus sdbsSize, because
			// version 2 records keep Section1 whole. VmdID carries the module position.
			ContainerHeaderVer2 containerHeader = new ContainerHeaderVer2();

			containerHeader.ContainerID = (byte)containerId;

			int containerHeaderSize = containerHeader.SizeOf;
			containerHeader.ContainerLength = Convert.ToUInt32(containerHeaderSize + sdbsSize);
			containerHeader.VmdID = Convert.ToByte(module.GetPositionNumber());

			containerHeader.DumpData(BinaryStream);
			return containerHeaderSize;
		}

		/// <summary>
		/// Calculate SDB Index Header and Entry Size.
		/// </summary>
		/// <param name="sizeOfSdbIndexHeader"></param>
		/// <param name="sizeOfSdbIndexEntry"></param>
		protected override void GetSizeOfSdbIndexHeader(out int sizeOfSdbIndexHeader, out int sizeOfSdbIndexEntry)
		{
			SdbIndexEntries indexEntries = new SdbIndexEntries();
			SdbIndexHeader indexHeader = new SdbIndexHeader();

			sizeOfSdbIndexHeader = indexHeader.SizeOf;
			sizeOfSdbIndexEntry = indexEntries.SizeOf;
		}

        /// <summary>
        /// Gets size of XDB SDB Header
        /// </summary>
        /// <returns></returns>
        protected override int GetSizeOfXdbSdbsHeader()
        {
			XdbSdbVer2 ddbsdb = new XdbSdbVer2();
            // Per-record header size, made up of the AG header plus the AG extension header.
            return ddbsdb.SizeOfAgExtHeader + ddbsdb.SizeOfAgHeader;

        }

		/// <summary>
		/// Generates the Index Header.
		/// </summary>
		/// <param name="sdbCount"></param>
		/// <param name="sizeOfSdbIndex"></param>
		/// <returns></returns>
		protected override bool GenerateIndexHeader(int sdbCount, int sizeOfSdbIndex)
		{
			SdbIndexHeader indexHeader = new SdbIndexHeader();
			indexHeader.IndexLength = Convert.ToUInt32(sizeOfSdbIndex);
			indexHeader.NumOfEntries = Convert.ToUInt32(sdbCount);
			indexHeader.DumpData(BinaryStream);
			return true;
		}

		/// <summary>
		/// A single XdbSdbVer2 is refilled for each SDB and dumped in collection order. A null
		/// collection returns false, while an empty one writes nothing and returns true.
		/// </summary>
		protected override bool GenerateXdbSdb(IConfigBase module, IList<ISystemDataBlock> sdbCollection)
		{
			if (sdbCollection == null)
			{
				return false;
			}

			XdbSdbVer2 XddaSdb = new XdbSdbVer2();

			foreach (ISystemDataBlock item in sdbCollection)
			{
				XddaSdb.SystemVersion = item.SystemVersion;
				XddaSdb.Attribute = item.Attribute;
				XddaSdb.ProgrammingLanguage = Convert.ToByte(item.Language);
				XddaSdb.BlockType = Convert.ToByte(item.BlockType);
				XddaSdb.BlockNumber = Convert.ToUInt16(item.Number);
				XddaSdb.SdbLength = Convert.ToUInt32(this.GetSizeOfXdbSdbsHeader() + item.LengthSection1 + item.LengthSection2 + item.LengthSection3);
				XddaSdb.Password = item.Password;
				XddaSdb.TimeStamp1 = item.Timestamp1;
				XddaSdb.TimeStamp2 = item.Timestamp2;
				XddaSdb.LengthOfSection1 = Convert.ToUInt16(item.LengthSection1);
				XddaSdb.LengthOfSection2 = Convert.ToUInt16(item.LengthSection2);
				if (item.LengthSection3 <= UInt16.MaxValue)
				{
					XddaSdb.LengthOfSection3 = Convert.ToUInt16(item.LengthSection3);
				}			
				XddaSdb.LengthOfDynamicData = item.LengthLocalData;
				XddaSdb.Section1 = item.Section1;
				XddaSdb.Section2 = new byte[0];
				XddaSdb.Section3 = item.Section3;
				XddaSdb.ProducerName = item.ProducerName;
				XddaSdb.BlockFamilyName = item.BlockFamilyName;
				XddaSdb.BlockName = item.BlockName;
				XddaSdb.Version = item.Version;
				XddaSdb.Checksum = item.Checksum;
				XddaSdb.CpuType = item.CpuType;

				// Blocks longer than 65535 bytes set bit 0x80 in SystemVersion and spread
				// LengthSection3 + 8 over the two 16-bit length fields: the high half goes to
				// LengthOfSection2 and the low half to LengthOfSection3. Example: 70000 + 8 =
				// 70008 = 0x11178, which gives LengthOfSection2 1 and LengthOfSection3 0x1178
				// (4472). When the sum stays below 65536, LengthOfSection2 becomes 0 and
				// LengthOfSection3 is the plain LengthSection3.
				if (item.TotalLength > UInt16.MaxValue)
				{
					XddaSdb.SystemVersion |= 0x80;

					// Section3 required the Section2 length, 2 bytes for 1024 scaling factor and 6 bytes for the reserved
					// the following has been done to minimize the side effects on BlockHandling and STORE.
					uint calculatedUi32 = (item.LengthSection3 + 8) >> 16;
					XddaSdb.LengthOfSection2 = Convert.ToUInt16(calculatedUi32);
					if (item.LengthSection3 + 8 >= 65536) {
						calculatedUi32 = (item.LengthSection3 + 8) & 0xFFFF;
					}
					else {
						calculatedUi32 = item.LengthSection3;
					}
					XddaSdb.LengthOfSection3 = Convert.ToUInt16(calculatedUi32);
				}

				XddaSdb.DumpData(BinaryStream);
			}

			return true;
		}

        /// <summary>
        /// Writes one index entry per SDB in collection order, with offsets counted from the
        /// container start. Example: a 16-byte container header, a 40-byte index and SDB lengths of
        /// 100 and 60 give offsets 56 and 156. Each length uses the same formula as SdbLength in
        /// GenerateXdbSdb, so for the same collection the entries point at the records written
        /// there. A null collection writes nothing and returns true.
        /// </summary>
        protected override bool GenerateIndexEntry(IList<ISystemDataBlock> sdbCollection, int sizeOfContainerHeader, int sizeofSdbIndex)
        {
            if (sdbCollection == null)
            {
                return true;
            }

            SdbIndexEntries indexEntries = new SdbIndexEntries();

            UInt32 crtOffset = Convert.ToUInt32(sizeOfContainerHeader + sizeofSdbIndex);
            foreach (ISystemDataBlock item in sdbCollection)
            {
                indexEntries.SdbNumber = Convert.ToUInt16(item.Number);
                indexEntries.SdbContent = GetSdbContent(item);
                indexEntries.SdbOffset = crtOffset;
                indexEntries.SdbLength = Convert.ToUInt32(item.LengthSection1 + item.LengthSection2 + item.LengthSection3 + GetSizeOfXdbSdbsHeader());
                crtOffset += indexEntries.SdbLength;
                indexEntries.DumpData(BinaryStream);
            }

            return true;
        }

        private ushort GetSdbContent(ISystemDataBlock sdb)
        {
            // SDBs numbered 1000 and above report the content code from their extended header;
            // lower ones get 0xFFFF.
            if (sdb.Number >= 1000)
                return sdb.GetExtendedHeader().SdbContent;
            return 0xFFFF;
        }

        /// <summary>
        /// Returns an empty string when the device has no project; otherwise it returns the name
        /// with slashes escaped. The station name from GetStationName is not escaped.
        /// </summary>
        private string GetProjectName(IConfigBase device)
        {
            IConfigObject project = device.GetProject();
            AttributeAccessCode residbagdev = new AttributeAccessCode();
            string name = (project == null) ? string.Empty : project.AttributeAccess.GetAnyAttribute<string>("Name", residbagdev, string.Empty);
            return RemoveIllegalCharacters(name);
        }

        private string GetStationName(IConfigBase device)
        {
            AttributeAccessCode residbagdev = new AttributeAccessCode();
            return device.AttributeAccess.GetAnyAttribute<string>("Name", residbagdev, string.Empty);
        }

        /// <summary>
        /// Returns the comment text in the context's default language. It returns an empty string
        /// when there is no comment attribute or no text in that language.
        /// </summary>
        internal static string GetComment(IConfigBase device)
        {
            string returnValue = string.Empty;
            AttributeAccessCode residbagdev = new AttributeAccessCode();
            CoreTextAttribute coreTextAttribute = device.AttributeAccess.GetAnyAttribute<CoreTextAttribute>("Comment", residbagdev, null);
            if (coreTextAttribute != null)
            {
                if (coreTextAttribute[device.CoreObject.Context.DefaultLanguage] != null)
                {
                    returnValue = coreTextAttribute[device.CoreObject.Context.DefaultLanguage];
                }
            }

            return returnValue;
        }

        private string RemoveIllegalCharacters(string name)
        {
            // Example: "A/B\C" becomes "A(057)B(134)C".
            string returnValue = name;
            //Replace "/" with (057)
            returnValue = returnValue.Replace("/", "(057)");
            // Replace "\" with (134)
            returnValue = returnValue.Replace("\\", "(134)");
            return returnValue;
        }


    }
}
