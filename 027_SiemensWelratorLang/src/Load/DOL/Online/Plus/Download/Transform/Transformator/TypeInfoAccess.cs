/*
 * Builds a PLC object's type info bytes by joining three parts in a fixed order: technology and
 * subtype, system folder, compatibility version. Each part opens with a two-byte part ID and a
 * two-byte length from BitConverter, in machine byte order, followed by its payload. The parts are
 * 8, 5 and 8 bytes long, so the result is 21 bytes, and any payload field that is skipped stays
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
	internal class TypeInfoAccess
	{
		/// <summary>
		/// A null object throws ArgumentNullException; the list order below is the byte order of
		/// the result.
		/// </summary>
		internal byte[] GetFrom(IIECPLObject iecplObject)
		{
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}

			// Get all part of TypeInfo data
			List<byte[]> typeInfoParts = new List<byte[]>
			{
				GetTypeInfoPartDataBlockTechnologyAndSubType(iecplObject),
				GetTypeInfoPartSystemFolder(iecplObject),
				GetTypeInfoPartCompatibilityVersion(iecplObject)
			};

			// Env new ready byte array
			int length = typeInfoParts.Sum(typeInfoPart => typeInfoPart.Length);
			byte[] typeInfoData = new byte[length];

			// Fill data into bytearray
			int startPos = 0;
			// The parts land at offsets 0, 8 and 13.
			foreach (byte[] typeInfoPart in typeInfoParts)
			{
				typeInfoPart.CopyTo(typeInfoData, startPos);
				startPos += typeInfoPart.Length;
			}

			return typeInfoData;
		}

		private static byte[] GetTypeInfoPartDataBlockTechnologyAndSubType(IIECPLObject iecplObject)
		{
			int offset = 0;
			// Bytes 0–1 hold ID 1, bytes 2–3 the length 8, bytes 4–5 the data block technology,
			// and bytes 6–7 the subtype postfix ID.
			byte[] typeInfoPart = new byte[8];

			// Add TypeID
			byte[] typeID = BitConverter.GetBytes((ushort)1);
			typeID.CopyTo(typeInfoPart, offset);
			offset += typeID.Length;

			// Add length of part
			byte[] lengthOfPart = BitConverter.GetBytes((ushort)8);
			lengthOfPart.CopyTo(typeInfoPart, offset);
			offset += lengthOfPart.Length;

			// Add DB technology type
			DataBlockTechnology dbTechnology = InstanceDBUtil.GetDataBlockTechnology(iecplObject);
			// If InstanceDBUtil gives the default technology, the data block's source object is
			// asked instead; if that also yields the default, 0 is written.
			byte[] dbTechnologyBytes = dbTechnology == default(DataBlockTechnology)
				? BitConverter.GetBytes((ushort)GetDataBlockTechnology(iecplObject))
				: BitConverter.GetBytes((ushort)dbTechnology);
			dbTechnologyBytes.CopyTo(typeInfoPart, offset);
			offset += dbTechnologyBytes.Length;

			// Add subType or further identification if exists for language
			ICompilerDescriptionService languageService = iecplObject.GetLanguageService<ICompilerDescriptionService>();
			// Without this service, bytes 6–7 keep the zero they were allocated with.
			if (languageService == null)
			{
				return typeInfoPart;
			}

			byte[] subType = BitConverter.GetBytes((ushort)languageService.GetBlockTypePostfixId(iecplObject.Subtype));
			subType.CopyTo(typeInfoPart, offset);

			return typeInfoPart;
		}

		private static DataBlockTechnology GetDataBlockTechnology(IIECPLObject iecplObject)
		{
			// Objects that are not data blocks have no source object, so the default technology is
			// returned.
			if (!(iecplObject is IDataBlock dataBlock))
			{
				return default(DataBlockTechnology);
			}

			IIECPLObject source = dataBlock.SourceObject;
			DataBlockTechnology dbTechnology = source.GetDBTypeForTypeInstance(true);

			return dbTechnology;
		}

		private static byte[] GetTypeInfoPartSystemFolder(IIECPLObject iecplObject)
		{
			int offset = 0;
			// Bytes 0–1 hold ID 2, bytes 2–3 the length 5, and byte 4 the folder ID.
			byte[] typeInfoPart = new byte[5];

			// Add TypeID
			byte[] typeID = BitConverter.GetBytes((ushort)2);
			typeID.CopyTo(typeInfoPart, offset);
			offset += typeID.Length;

			// Add length of part
			byte[] lengthOfPart = BitConverter.GetBytes((ushort)5);
			lengthOfPart.CopyTo(typeInfoPart, offset);
			offset += lengthOfPart.Length;

			// Get folder id
			IIECPLSystemfolderService systemFolderService = iecplObject.DlcLocater().GetCommonService<IIECPLSystemfolderService>();
			// Without a core object, or a service implementing IIECPLSystemfolderIdentifier, the
			// folder byte stays 0.
			if (iecplObject.CoreObject == null || !(systemFolderService is IIECPLSystemfolderIdentifier systemFolderIdentifier))
			{
				return typeInfoPart;
			}

			// Walk up the parents until a folder id is found
			ICoreObject coreObject = iecplObject.CoreObject.GetParent();
			byte folderId;
			// The search starts at the parent, not the object itself, and stops at the first
			// non-zero folder ID or at the root, whose ID is used even when it is 0.
			while ((folderId = systemFolderIdentifier.GetFolderId(coreObject, false)) == 0 && coreObject.GetParent() != null)
			{
				coreObject = coreObject.GetParent();
			}

			// Add folder id to typeInfoPart
			typeInfoPart[offset] = folderId;

			return typeInfoPart;
		}

		private static byte[] GetTypeInfoPartCompatibilityVersion(IIECPLObject iecplObject)
		{
			int offset = 0;
			byte[] typeInfoPart = new byte[8];

			// Add TypeID
			byte[] typeID = BitConverter.GetBytes((ushort)3);
			typeID.CopyTo(typeInfoPart, offset);
			offset += typeID.Length;

			// Add length of part
			byte[] lengthOfPart = BitConverter.GetBytes((ushort)8);
			lengthOfPart.CopyTo(typeInfoPart, offset);

			// Get version of project
			Version version = iecplObject.PLC.CompatibilityVersion.ToVersion();

			// offset becomes 4 before indexing, then 5, 6 and 7. Each version component is cut to
			// its low byte, so in an unchecked context an unset component of -1 becomes 255.
			typeInfoPart[offset += lengthOfPart.Length] = (byte)version.Major;
			typeInfoPart[offset += 1] = (byte)version.Minor;
			typeInfoPart[offset += 1] = (byte)version.Build;
			typeInfoPart[offset += 1] = (byte)version.Revision;

			return typeInfoPart;
		}
	}
}
