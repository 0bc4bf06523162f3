using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Connections.Block.Base;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Connections.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Common methods/class for Serialization (e.g. CArchive supported methods)
    /// </summary>
    public static class UtilityClass 
    {
        /// <summary> Characters that are invalid in OPC UA symbol names: “.” and "[” and “]” </summary>
        internal static char[] OpcuaForbiddenChars = new char[] { '.', '[', ']' };

		/// <summary>
		/// Lock object for Assert, so output from concurrent failures reaches each listener one
		/// message at a time.
		/// </summary>
		internal readonly static object m_CriticalSection = new object();

		private const string s_TagService = "Siemens.Automation.DomainServices.TagService";
		private const string s_TagType = "Siemens.Automation.DomainModel.EAMTZTagData";
		private const string s_S7ConnectionTypeName = "S7ConnectionPoint";
        private const string s_DataBlockImplementation = "DataBlockData";

		/// <summary>
		/// Shared read cursor for every Deserialize method. Each read starts at Idx and advances
		/// it, so reads must follow the written order. Call ResetIndex before reading a new buffer.
		/// </summary>
		internal static int Idx { get; set; } 

		// Serialize functions for CArchive support
		/// <summary> Serialize Array of chars (unicode). 
		/// CArchive supporting serialization, serializes a C-String as a Array of Bytes </summary>
		public static void SerializeCArchiveStringAsArray(BinaryWriter binaryWriter, string sourceStr)
		{
			if (binaryWriter == null)
				return;
			if (sourceStr == null)
				return;

			// The count is the character count. Code page 1252 writes one byte per character, so
			// it matches the number of bytes that follow.
			SerializeCArchiveCount(binaryWriter, sourceStr.Length);
			Encoding encoder = System.Text.Encoding.GetEncoding(1252); // LATIN1
			binaryWriter.Write(encoder.GetBytes (sourceStr));
		}

		/// <summary> Serialize a String. A CString will be serialzed like this:
		/// - first byte: length of the string
		/// - if length is larger than 254 bytes, the first byte will be 255 then, and the
		///		the next WORD will be the length of the string 
		/// - if length is larger than 64K the first byte will be 255, then another 0xFFFF WORD
		///		and the the next DWORD will be the length of the string
		/// - rest of bytes, coding is ASCII (so 1252 codepage is also ok)</summary>
		public static void SerializeCArchiveString(BinaryWriter binaryWriter, string sourceStr)
		{
			if(binaryWriter == null) 
				return;
			if(sourceStr == null)
				return;

			int len = sourceStr.Length;
			// 255 itself takes the WORD form, because the reader treats a first byte of 0xFF as
			// the marker. A length of 300 is written as FF 2C 01.
			if (len < 255)
				binaryWriter.Write((byte)len);
			else if(len < 65535)
			{ // Write 0xff as the count byte and the real length as the next WORD
				binaryWriter.Write((byte)0xff); 
				binaryWriter.Write((UInt16)len); 
			}
			else
			{
				binaryWriter.Write((byte)0xff);  // 0xff
				// 65535 itself takes the DWORD form, because the reader treats a WORD of 0xFFFF as
				// a second marker.
				binaryWriter.Write(BitConverter.GetBytes((UInt16)65535));  // 0xffff
				binaryWriter.Write(len); 
			}
			
			Encoding encoder = System.Text.Encoding.GetEncoding(1252);
			binaryWriter.Write(encoder.GetBytes (sourceStr));
		}

		/// <summary> Serialize CArchive - INT16  </summary>
		public static void SerializeCArchiveInt16(BinaryWriter binaryWriter, Int16 sourceVal)
		{
			if(binaryWriter == null)
				return;

			binaryWriter.Write(BitConverter.GetBytes(sourceVal));
		}

		/// <summary> Serialize CArchive - INT32  </summary>
		public static void SerializeCArchiveInt32(BinaryWriter binaryWriter, Int32 sourceVal)
		{
			if(binaryWriter == null)
                return;

			binaryWriter.Write(BitConverter.GetBytes(sourceVal));
		}

		/// <summary> Serialize CArchive - INT64  </summary>
		public static void SerializeCArchiveInt64(BinaryWriter binaryWriter, Int64 sourceVal)
		{
			if(binaryWriter == null)
				return;

			binaryWriter.Write(BitConverter.GetBytes(sourceVal));
		}

		/// <summary> Serialize CArchive - UINT16  </summary>
		public static void SerializeCArchiveUInt16(BinaryWriter binaryWriter, UInt16 sourceVal)
		{
			if(binaryWriter == null)
				return;

			binaryWriter.Write(BitConverter.GetBytes(sourceVal));
		}

		/// <summary> Serialize CArchive - UINT32 </summary>
		public static void SerializeCArchiveUInt32(BinaryWriter binaryWriter, UInt32 sourceVal)
		{
			if(binaryWriter == null)
				return;

			binaryWriter.Write(BitConverter.GetBytes(sourceVal));
		}
		/// <summary> Serialize CArchive - Byte  </summary>
		public static void SerializeCArchiveByte(BinaryWriter binaryWriter, byte sourceVal)
		{
			if (binaryWriter == null)
				return;

			binaryWriter.Write(sourceVal);
		}

		/// <summary> Serialize CArchive - count for count byte </summary>
		public static void SerializeCArchiveCount(BinaryWriter binaryWriter, int sourceVal)
		{
			if(binaryWriter == null)
				return;
			// Below 65535 only a UInt16 is written. Otherwise FFFF is followed by a UInt32, so
			// 70000 becomes FF FF 70 11 01 00. BitConverter uses machine byte order, which is
			// little-endian on the usual Windows targets.
			if(sourceVal < 65535)
				binaryWriter.Write(BitConverter.GetBytes((UInt16)sourceVal));
			else
			{
				binaryWriter.Write(BitConverter.GetBytes((UInt16)65535));
				binaryWriter.Write(BitConverter.GetBytes((UInt32)sourceVal));
			}

		}

		/// <summary> Serialize CArchive - CDWordArray  </summary>
		public static void SerializeCDWordArray(BinaryWriter binaryWriter, UInt32[] sourceArr)
		{
			if(binaryWriter == null)
				return;
			if(sourceArr == null)
				return;

			SerializeCArchiveCount(binaryWriter, sourceArr.Length); // Count

			int count  = sourceArr.Length;
			for(int i = 0; i < count; i++)
			{
				SerializeCArchiveUInt32(binaryWriter, sourceArr[i]);
			}
		}

		/// <summary> Deserialize Utf8 strings  </summary>
		public static void DeserializeCArchiveStringUtf8(ref string destStr, byte[] sourceArray)
		{
			// A null source leaves both destStr and Idx unchanged.
			if (sourceArray == null)
				return;

			// The prefix counts UTF-8 bytes, and the same 0xFF/0xFFFF escapes as
			// SerializeCArchiveString apply.
			int len = sourceArray[Idx]; 
			Idx++;
			if (len == 0xff) // 1. length-check >= 0xf => 2Byte length
			{
				len = BitConverter.ToUInt16 (sourceArray, Idx);
				Idx += 2; 
				if (len == 0xffff) // 2. length-check >= 0xffff => 4Byte length
				{
					len = BitConverter.ToInt32 (sourceArray, Idx);
					Idx += 4;
				}
			}

			var utf8 = Encoding.UTF8;
			var str = utf8.GetString(sourceArray, Idx, len);
            destStr = str;

			Idx += len;
		}

		/// <summary> Deserialize CArchive strings  </summary>
		public static void DeserializeCArchiveString(ref string destStr, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			int len = sourceArray[Idx]; 
			Idx++;
			if (len == 0xff) // 1. length-check >= 0xf => 2Byte length
			{
				len = BitConverter.ToUInt16 (sourceArray, Idx);
				Idx += 2; 
				if (len == 0xffff) // 2. length-check >= 0xffff => 4Byte length
				{
					len = BitConverter.ToInt32 (sourceArray, Idx);
					Idx += 4;
				}
			}

			// Decodes exactly len bytes as code page 1252, one character per byte.
			var latin = Encoding.GetEncoding (1252); // Latin1
			string str = latin.GetString (sourceArray, Idx, len);
			destStr = str;
			Idx += len;
		}

		/// <summary> Deserialize CArchive  INT16 </summary>
		public static void DeserializeCArchiveInt16(ref Int16 destInt, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			destInt = BitConverter.ToInt16(sourceArray, Idx);
			Idx += 2;
		}

		/// <summary> Deserialize CArchive INT32 </summary>
		public static void DeserializeCArchiveInt32(ref Int32 destInt, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			destInt = BitConverter.ToInt32(sourceArray, Idx);
			Idx += 4;
		}

		/// <summary> Deserialize CArchive INT64 </summary>
		public static void DeserializeCArchiveInt64(ref Int64 destInt, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			destInt = BitConverter.ToInt64(sourceArray, Idx);
			Idx += 8;
		}

		/// <summary> Deserialize CArchive UINT16 </summary>
		public static void DeserializeCArchiveUInt16(ref UInt16 destInt, byte[] sourceArray)
		{

			if (sourceArray == null)
				return;

			destInt = BitConverter.ToUInt16(sourceArray, Idx);
			Idx += 2;
		}

		/// <summary> Deserialize CArchive UINT32 </summary>
		public static void DeserializeCArchiveUInt32(ref UInt32 destInt, byte[] sourceArray)
		{

			if (sourceArray == null)
				return;

			destInt = BitConverter.ToUInt32(sourceArray, Idx);
			Idx += 4;
		}

		/// <summary> Deserialize CArchive byte </summary>
		public static void DeserializeCArchiveByte(ref byte destByte, byte[] sourceArray)
		{

			if (sourceArray == null)
				return;

			destByte = sourceArray[Idx];
			Idx++;
		}

		/// <summary> Deserialize CArchive Array countbyte as Int16 </summary>
		public static void DeserializeCArchiveCount(ref int countInt, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			if (BitConverter.ToUInt16 (sourceArray, Idx) < 0xffff) // 0xffff is the signal for DWORD size
				{
					countInt = BitConverter.ToUInt16 (sourceArray, Idx);
					Idx += 2;
				}
			else // 0xffffffff
				{
					countInt = BitConverter.ToInt16 (sourceArray, Idx);
					countInt = BitConverter.ToInt32 (sourceArray, Idx + 2);
					Idx += 4 + 2;
				}
			}

		/// <summary>  Deserialize CArchive strings as Array   </summary>
		public static void DeserializeCArchiveStringAsArray(ref string arrString, byte[] sourceArray)
		{
			if (sourceArray == null)
				return;

			int len = 0;
			DeserializeCArchiveCount(ref len, sourceArray);

			Encoding encoder = Encoding.GetEncoding(1252);
			arrString = encoder.GetString(sourceArray, Idx, len);
			Idx += len;

		}

		/// <summary> Deserialize CArchive DOUBLE </summary>
		public static void DeSerializeCArchiveDouble(ref double destDouble, byte[] sourceArray)
		{
			destDouble = BitConverter.ToDouble(sourceArray, Idx);
			Idx += 8;
		}


		/// <summary> Deserialize CArchive  CDWordArray </summary>
		public static void DeserializeCDWordArray(out UInt32[] dwordArray, byte[] sourceArray)
		{
			// Returns an empty array rather than null, so callers can iterate without a check.
			if (sourceArray == null) 
			{
				dwordArray = new UInt32[0];
				return;
			}

			int count = 0;
			DeserializeCArchiveCount(ref count, sourceArray);
			dwordArray = new UInt32[count];
			for(int i = 0; i < count; i++)
				DeserializeCArchiveUInt32(ref dwordArray[i], sourceArray);

		}

		internal static IConfigObjectCollection GetTargetCpus(IConfigBase opcServer)
		{
			return GetTargetCpus (opcServer, null);
		}

		/// <summary>
		/// Collects the CPUs that the server reaches over S7 connections. A member of a redundant
		/// pair is replaced by its leading partner, so the pair appears once.
		/// </summary>
		internal static IConfigObjectCollection GetTargetCpus(IConfigBase opcServer, IMethodData methodData)
		{
			var facade = opcServer.HwcnBasicsFacade;
			var connService = GeneralUtilities.GetConnectionService(opcServer);
			var targetCpus = facade.CreateConfigObjectCollection();
			var conns = connService.ConnLinkModel.GetConnsFromTarget(opcServer, facade.HwcnMetaService.GetConfigObjectTypeInfo(s_S7ConnectionTypeName)); // from OPCServer => PLC
			var attributeAccessCode = new AttributeAccessCode();
			foreach (IConfigBase conn in conns)
			{
				// The attribute defaults to false when absent, so such a connection counts as not
				// using a Y address.
				var yConnection = conn.AttributeAccess.GetAnyAttribute<bool>("ConnS7YAddress", attributeAccessCode.GetNew(), false);
				var remoteCpu = connService.ConnLinkModel.GetRemoteTarget (conn);
				// Connections whose far end is another server are skipped.
				if (remoteCpu != null && !Subtype.IsOpcServer (remoteCpu))
				{
					var leadingCpu = GetLeadingRedundantCpu(remoteCpu) ?? remoteCpu;
					if (!targetCpus.Contains(leadingCpu)) // 1 CPU can have mult (Y) conns from the OpcServer 
					{
						targetCpus.Add (leadingCpu);
						// Checked only when the CPU is first added. The warning is logged when the
						// first connection found to a redundant system has no Y address. Without
						// methodData nothing is logged.
						if (methodData != null && !yConnection)
						{
							if (IsRedundantSystem(remoteCpu))
							{
								var consistencyMethodData = methodData as ICheckConsistencyMethodData;
								consistencyMethodData.Log(opcServer, "XdbFeedbackServiceId", "CC_WARNING_H_SYSTEM_NO_Y_CONN_USED");
								consistencyMethodData.SetReturnCode(opcServer, ActionReturnCode.Failure);
							}
						}
					}
				}
			}
			return targetCpus;
		}

		/// <summary> Gets the remote targets (PLC or Hco) of this OpcServer </summary>
		private static IConfigObjectCollection GetTargetToRemoteConns(IConfigBase target)
		{
			// Returns connection objects, not devices. Remote connections are linked directly. For
			// direct connections the partner connection is reached through Conn2Conn.
			var conns = target.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(s_S7ConnectionTypeName);
			var remoteTargets = target.LinkAccess.GetLinkedObjects((int)ConnectionPointData.InRelations.Target2RemoteConns, conns);
			foreach (IConfigObject direct in target.LinkAccess.GetLinkedObjects((int)ConnectionPointData.InRelations.Target2Conns, conns))// Direct Conns: Target -> Conn -> Conn2 -> RemoteTarget
				remoteTargets.Add(direct.LinkAccess.GetLinkedObject((int)ConnectionPointData.Conn2Conn));
			return remoteTargets;
		}

		/// <summary>
		/// Returns null for a null PLC. Connections of the redundant partner are included, so a
		/// server linked to either CPU is found. Each server is listed once.
		/// </summary>
		internal static IConfigObjectCollection GetOpcServersFromTargetCpu(IConfigBase remotePlc)
		{
			if (remotePlc == null)
				return null;
			var connService = GeneralUtilities.GetConnectionService(remotePlc);
			var opcServers = remotePlc.HwcnBasicsFacade.CreateConfigObjectCollection();
			var conns = GetTargetToRemoteConns(remotePlc);
			var redundantCpu = GetRedundantCpu(remotePlc);
			if (redundantCpu != null)
				foreach (IConfigBase conn in GetTargetToRemoteConns(redundantCpu))
					conns.Add(conn);
			foreach (IConfigBase remoteTarget in conns)
			{
				var localTarget = connService.ConnLinkModel.GetLocalTarget (remoteTarget);
				if (localTarget != null && Subtype.IsOpcServer (localTarget))
				{
					if (!opcServers.Contains (localTarget))
						opcServers.Add (localTarget);
				}
			}
			return opcServers;
		}

		private static bool IsRedundantSystem(IConfigBase configObject)
		{
			return GetLeadingRedundantCpu(configObject) != null || GetRedundantCpu(configObject) != null;
		}

		internal static IConfigBase GetLeadingRedundantCpu(IConfigBase configObject)
		{
			return configObject.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.LeadingRedundantPartner);
		}

		private static IConfigBase GetRedundantCpu(IConfigBase configObject)
		{
			return configObject.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.RedundantPartner);
		}

		/// <summary>
		/// opcServer is used only to reach the facade. If the tag service cannot be loaded, the
		/// result is an empty list.
		/// </summary>
		internal static IList GetAllDataBlocksForPlc(ICoreObject plc, IConfigObject opcServer)
		{
			if (plc == null)
				throw new ArgumentNullException("plc");
			var configObject = opcServer.ConfigObject;
			var facade = configObject.HwcnBasicsFacade;
			IList bldPdbs = new List<IBLTag>();
			var tagService = facade.WorkingContext.DlcManager.Load(s_TagService, true) as ITagService;
			if (tagService != null)
			{
				foreach (var tag in tagService.FindControllerTargetTags(plc, null))		// all tags
				{
					if (tag != null)
					{
						var bldPdb = tag as IBLTag;
						if (bldPdb != null)	// tag is business logic object                                                        
						{
							var coreObject = ((IBusinessLogicObject)bldPdb).CoreObject;
							// The type name is compared case-insensitively against the data block
							// implementation name.
							if (coreObject != null && string.Compare(coreObject.GetObjectType().Name, s_DataBlockImplementation, StringComparison.OrdinalIgnoreCase) == 0)
								bldPdbs.Add(bldPdb);
						}
					}
				}
			}
            return bldPdbs;
		}

		internal static IList GetAllTagsForPLC(ICoreObject plc, IConfigObject opcServer)
		{
			if (plc == null)
				throw new ArgumentNullException("plc");
			var configObject = opcServer.ConfigObject;
			var facade = configObject.HwcnBasicsFacade;
			var tagService = facade.WorkingContext.DlcManager.Load(s_TagService, true) as ITagService;
			// Stays an empty list when the tag service is missing; otherwise the service's own
			// list is returned.
			IList tags = new List<object>();
			if (tagService != null)
			{
				var objectTypeInfo = plc.Context.Meta.GetObjectType(s_TagType);
				tags = tagService.FindControllerTargetTags(plc, objectTypeInfo);
			}
			return tags;
		}

		/// <summary> Definition for allowed chars for user tag names </summary>
		internal static bool IsTagNameValid(string tagName)
		{
			// Requires at least one character, drawn only from the listed ASCII set, which
			// includes space. '.' is not allowed. A null name makes Regex.IsMatch throw
			// ArgumentNullException.
			const string pattern = @"^[-0-9A-Za-z_^!#$%&'/()<>=?~+*,:|@\[\]\{\}"" ]+$";
			var reg = new System.Text.RegularExpressions.Regex(pattern); 
			return reg.IsMatch(tagName);
		}

		/// <summary> Definition for allowed chars for user tag names for OPC UA</summary>
		internal static bool IsTagNameValidOpcUa(string tagName)
		{
			// Same set as IsTagNameValid minus '[' and ']'.
			const string pattern = @"^[-0-9A-Za-z_^!#$%&'/()<>=?~+*,:|@\{\}"" ]+$";
			var reg = new System.Text.RegularExpressions.Regex(pattern);
			return reg.IsMatch(tagName);
		}

		/// <summary> Return true if 'toCheck' contains one of the chars in 'forbiddenCharacters'.  </summary>
		internal static bool HasForbiddenCharacters(string toCheck, char[] forbiddenCharacters)
		{
			bool result = false;

			// Every forbidden character is checked even after a match. The result is the same as
			// stopping at the first one.
			foreach (char actChar in forbiddenCharacters)
			{
				if (toCheck.IndexOf(actChar) >= 0)
					result = true;
			}
			return result;	
		}

		/// <summary>  Resets the index used during deserialisation back to zero  </summary>
		public static void ResetIndex()
		{
			Idx = 0;
		}

		/// <summary> translates MIL/PE datatype to IEC datatype </summary>
		internal static byte PeInternalMappingToScCiSdbMapping(byte peDataType)
		{
			// Swaps codes 31 and 37 and passes all others through. The swap is its own inverse, so
			// both directions use the same table.
			switch (peDataType)
			{
					case 31 : // BP error.
						return 37;
					case 37 : // BP error.
						return 31;
					default :
						return peDataType;
			}
		}

		/// <summary> translates MIL/PE datatype to IEC datatype </summary>
		internal static byte ScCiSdbMappingToPeInternalMapping(byte scCiDataType)
		{
			switch (scCiDataType)
			{
					case 31 : // BP error.
						return 37;
					case 37 : // BP error.
						return 31;
					default :
						return scCiDataType;
			}
		}


		internal static IList GetTagCollection(IConfigBase cpu)
		{
			return cpu.GetTagService().FindControllerTargetTags(cpu.CoreObject).ToList();
		}

        /// <summary>
        /// Uses Common Object Id bytes of global dbs take as settings data and maps those settings to existing structure items within the given db core object.
        /// </summary>
        /// <param name="parentDbCoreObject">parent db ICoreObject from which we try to map every individual NewOpcTagSettings using common object id bytes</param>
        /// <param name="tagSettingsDictionary">Collection of NewOpcTagSettings as value and parent db ICoreObject as key</param>
        /// <returns></returns>
        internal static Dictionary<IStructureItem, BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings> CreateCOIDSettingsDictionary(ICoreObject parentDbCoreObject, Dictionary<ICoreObject, List<BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings>> tagSettingsDictionary)
        {
            Dictionary<IStructureItem, BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings> result = new Dictionary<IStructureItem, BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings>();
            List<BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings> tagSettings;
            // A DB with no entry, or null arguments, yields an empty dictionary.
            if (tagSettingsDictionary != null && parentDbCoreObject != null && tagSettingsDictionary.TryGetValue(parentDbCoreObject, out tagSettings))
            {
                foreach (var item in tagSettings)
                {
                    byte[] commonObjectId = item.CommonObjectIdentifier;
                    
                    var parentItem = new StructureItemWrapper(parentDbCoreObject);
                    var childItem = parentItem.FindMemberByCommonObjectId(commonObjectId, parentDbCoreObject);
                    
                    if (childItem != null)
                    {
                        // Add throws ArgumentException if two settings resolve to the same
                        // structure item.
                        result.Add(childItem.StructureItem, item);
                    } 
                    else
                    {
                        //Store settings for the top level item
                        if (commonObjectId.Length == 1)
                        {
                            result.Add(parentItem.StructureItem, item);    
                        }
                    }
                    
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings class. Returns settings in the context of given db structure item.
        /// </summary>
        public static BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings GetDBTagSettings(StructureItemWrapper structureItem, Dictionary<IStructureItem, BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings> coidSettingsDictionary)
        {
            BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog.NewOpcTagSettings result = null;
            if (coidSettingsDictionary != null && structureItem != null)
                coidSettingsDictionary.TryGetValue(structureItem.StructureItem, out result);

            return result;
        }

        /// <summary>
        /// Returns the linked ICoreObjects within given relationId as a List of ICoreObjects
        /// </summary>
        public static IList<ICoreObject> GetLinkedObjectList(this ICoreObject core, RelationId relId, GetLinkedObjectsFlags flags = GetLinkedObjectsFlags.AsProposed)
        {
            if (core == null)
                return null;

            // Items are copied into a list before the collection is disposed, so the result stays
            // usable afterwards.
            using (var coll = core.GetLinkedObjects(relId, flags))
            {
	            IList<ICoreObject> list = new List<ICoreObject>(coll.Count);
	            foreach (ICoreObject tmpItem in coll)
	                list.Add (tmpItem);
	            return list;
            }
        }

        /// <summary>
        /// Returns the linked ICoreObjects within given relationId as a List of ICoreObjects
        /// </summary>
        public static IList<ICoreObject> GetLinkedObjectList (this ICoreObject core, string relId, GetLinkedObjectsFlags flags = GetLinkedObjectsFlags.AsProposed)
		{
			if (core == null)
				return null;
			
			using (var coll = core.GetLinkedObjects (relId, flags))
			{
				IList<ICoreObject> list = new List<ICoreObject>(coll.Count);
				foreach (ICoreObject tmpItem in coll)
					list.Add (tmpItem);
				return list;
			}
		}

		/// <summary>
		/// Conditional removes the call, including evaluation of its arguments, from builds without
		/// DEBUG.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Assert(bool condition, string message)
		{
			lock (m_CriticalSection)
			{
				if (condition) return;
				foreach (TraceListener listener in Debug.Listeners)
                {
                    listener.Fail (message);
					if (Debug.AutoFlush)
						listener.Flush();
				}
			}
		}

		[Conditional("DEBUG")]
		public static void Fail(string message)
		{
		}

		[Conditional("DEBUG")]
		public static void Assert(bool condition, string message, string detailMessage)
		{
			lock (m_CriticalSection)
			{
				if (condition) return;
				foreach (TraceListener listener in Debug.Listeners)
                {
                    listener.Fail (message, detailMessage);
					if (Debug.AutoFlush)
						listener.Flush();
				}
			}
		}

		[Conditional("DEBUG")]
		public static void Fail(string message, string detailedMessage)
		{
		}

		private class ByteArrayComparer : IEqualityComparer<byte[]>
		{
			/// <summary>
			/// Arrays are equal when they have the same length and the same bytes in order.
			/// </summary>
			public bool Equals(byte[] a1, byte[] a2)
			{
				if (a1 == null || a2 == null)
				{
					if (a1 == null)
					{
						if (a2 == null)
						{
							return true;
						}
						if (a2.Length == 1 && a2[0] == 0)
						{
							return true;
						}
						return false;
					}
					if (a1.Length == 1 && a1[0] == 0)
					{
						return true;
					}
					return false;
				}
				if (a1.Length != a2.Length)
				{
					return false;
				}
				for (int i = 0; i < a1.Length; i++)
				{
					if (a1[i] != a2[i])
					{
						return false;
					}
				}
				return true;
			}

			public int GetHashCode(byte[] obj)
			{
				if (obj == null || obj.Length == 0)
				{
					return 0;
				}
				StringBuilder tmp = new StringBuilder();
				for (int i = 0; i < obj.Length; i++)
				{
					tmp.Append(obj[i]);
					tmp.Append(",");
				}
				return tmp.ToString().GetHashCode();
			}
		}
	}
}
