/*
 * Applies configuration data that was uploaded from a device, as byte blobs, to the engineering
 * model: the sync domain and IRT sync role of a PN interface, and the settings of a port module.
 * Each public entry point takes one dataset, reads it through a BlobCreator by moving its Index to
 * fixed offsets, and walks the typed sub-blocks that the dataset contains. For each known block
 * type it writes port attributes or calls a block-specific helper. The helpers expect the
 * creator's Index to sit at the start of their block header, and they move forward from there.
 * Port interconnection data is not linked directly; it is stored in a session cache and then
 * handed to the UploadPortInterconnections method.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.DPFunctions;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
   /// <summary>
   /// Stateless helpers. The only state they share is the model objects passed in and the session
   /// cache used by the 0x020A block.
   /// </summary>
   internal static class UploadUtility
   {
      /// <summary>
      /// internal identifier in Irt bits
      /// </summary>
      private const uint s_PnIrtSignalDelayMonitoringSyncMode = 0x00000001;

      /// <summary>
      /// internal identifier in Irt bits
      /// </summary>
      private const uint s_RtSyncMode = 0x00000002;

      /// <summary>
      /// Reads the PdSyncDataStructEntry argument. If the interface has no sync domain yet, it
      /// looks up a domain on the subnet with the decoded name, creates one if none is found, and
      /// links the interface submodule to that domain. It then maps the uploaded sync role to a
      /// PnIrtSyncRole value. A master role is registered through the sync-domain ACF; any other
      /// role is written to the IO controller or IO device. methodData.ReturnValue is set to the
      /// same value that is returned.
      /// </summary>
      internal static bool RestoreSyncDomainAttributesFromPdSyncDataStruct(IMethodData methodData,
            IConfigBase interfaceSubmodule, IConfigBase syncDomain, PnInterfaceType interfaceType)
      {
         // Starts as false so that every early return leaves a failure result in methodData,
         // except the one for a missing sync-domain ACF, which also returns false.
         methodData.ReturnValue = false;

         byte[] data = methodData.Arguments["PdSyncDataStructEntry"] as byte[];
         if (data == null)
         {
            return false;
         }
         PDSyncDataStruct pdSyncDataStruct = new PDSyncDataStruct(data);

         ICoreObject targetCoreObject;
         PnIrtSyncRole irtRoleDescBasedOnStructRole;

         if (syncDomain == null)
         {
            #region no sync domain present -> create one ...
            // Gets the subnet from the interface node that owns the submodule. A sync domain can
            // only be found or created there.
            IConfigBase subnetBase = (IConfigBase)NavigationUtilities.GetSubnet(
               NavigationUtilities.GetNode(interfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface));
            if (subnetBase == null)
            {
               // we now assume that we have a subnet without any ctrl/device
               return false;
            }

            // The stored domain name is in encoded station-name form. It is decoded here so that
            // it can be compared with the plain Name attribute of the existing domains.
            string syncDomainName = pdSyncDataStruct.SyncDomainName;
            string stationName = string.Empty;
            PnNameOfStationConverter.DecodePnNameOfStation(syncDomainName, out stationName);
            syncDomainName = stationName;
            int subnetLinkInterSyncDomain = (int)SubnetData.Domains;

            #region the sync domain exists
            using (IConfigLinkCollection domainCollection = subnetBase.AcfManager.LinkAccess
               .GetLinkCollection(subnetLinkInterSyncDomain))
            {
               // The first domain whose Name attribute equals the decoded name wins. A domain
               // without the attribute is read as the empty string.
               foreach (IConfigBase domain in domainCollection)
               {
                  if (domain.AttributeAccess.GetAnyAttribute(CommonStrings.AttrName,
                     new AttributeAccessCode(), string.Empty) == syncDomainName)
                  {
                     syncDomain = domain;
                     break;
                  }
               }
            }
            #endregion

            #region the specified syncDomain is not present -> create it
            if (syncDomain == null)
            {
               IHwcnBasicsFacade facade = interfaceSubmodule.HwcnBasicsFacade;
               IActionManager actionMgr = facade.CreateCreateActionManager();
               IConfigObjectTypeInfo typeInfo = null;
               // The type info is looked up by the persist name of the sync-domain type, with a
               // version of all -1 components.
               string persistName = PnDomainType.SyncDomain.ToString();
               Automation.Basics.DlcVersion visibilityVersion = new Automation.Basics.DlcVersion(-1, -1, -1, -1);
               typeInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(persistName, visibilityVersion);

               ICreateActionData data0 = facade.CreateCreateActionData();
               data0.Init(facade.FeedbackService.DefaultContext);
               // The new domain is created under the subnet and inherits the transient flag of the
               // interface submodule's core object.
               IActionDataItem item0 = data0.AddItem(typeInfo, subnetBase, interfaceSubmodule.CoreObject.IsTransient);
               // if there are other bitschubbser added -> position = 0 always
               item0.CustomArguments.Add(CommonStrings.ArgPositionNumber, 0);
               actionMgr.Execute(data0);

               // If creation fails, syncDomain stays null here and the linking step below
               // dereferences it.
               if (data0.ReturnCode == ActionReturnCode.Success)
               {
                  syncDomain = data0.FirstItem.Target;
                  // The new domain gets the decoded name, so a later upload with the same name
                  // finds this domain in the loop above.
                  syncDomain.AttributeAccess.SetAnyAttribute(CommonStrings.AttrName, syncDomainName);
                  syncDomain.AttributeAccess.AddAnyAttribute(CommonStrings.AttrPnIsDefaultDomain, null, false,false, true);                  
               }
            }
            #endregion

            #region link it with the interface submodule
            int domainLinkInterfaceSubmodules = (int)DomainData.InterfaceSubmodules;
            using (IConfigLinkCollection linkedInterfaceSubmodules = syncDomain.AcfManager.LinkAccess
               .GetLinkCollection(domainLinkInterfaceSubmodules))
            {
               // The Contains check keeps the link collection free of duplicates when the same
               // interface is uploaded again.
               if (!linkedInterfaceSubmodules.Contains(interfaceSubmodule))
               {
                  linkedInterfaceSubmodules.Add(interfaceSubmodule);
               }
            }
            #endregion

            #endregion
         }

         targetCoreObject = null;
         // A controller interface targets its IO controller and any other interface type targets
         // its IO device. The role attribute in the non-master branch is written to this object.
         if (interfaceType == PnInterfaceType.Ctrl)
         {
            targetCoreObject = NavigationUtilities.GetIOController(interfaceSubmodule.CoreObject);
         }
         else
         {
            targetCoreObject = NavigationUtilities.GetIODevice(interfaceSubmodule.CoreObject, null);
         }

         if (targetCoreObject == null)
         {
            // For an upload proxy submodule, the IO device is tried once more as the fallback
            // target.
            if (Subtype.IsUploadProxy(interfaceSubmodule))
            {
               targetCoreObject = NavigationUtilities.GetIODevice(interfaceSubmodule.CoreObject, null);
            }
            if (targetCoreObject == null)
            {
               methodData.ReturnValue = false;
               return false;
            }
         }

         #region sync role
         // Only SyncRole 0x2 yields an IRT role. Within it, a PTCPMasterPriority1 of exactly 0x2
         // means slave and any other value means master. For example, SyncRole 0x2 with priority
         // 0x1 gives IrtMaster, and SyncRole 0x1 gives None whatever the priority is.
         if (0x2 == pdSyncDataStruct.SyncRole)
         {
            if (pdSyncDataStruct.PTCPMasterPriority1 == 0x2)
            {
               irtRoleDescBasedOnStructRole = PnIrtSyncRole.IrtSlave;
            }
            else
            {
               irtRoleDescBasedOnStructRole = PnIrtSyncRole.IrtMaster;
            }
         }
         else
         {
            irtRoleDescBasedOnStructRole = PnIrtSyncRole.None;
         }

		   // Master roles are not written as an attribute. They go through the sync-domain ACF,
		   // which assigns the interface as sync master for the given interface type.
		   if (irtRoleDescBasedOnStructRole == PnIrtSyncRole.Master ||
			   irtRoleDescBasedOnStructRole == PnIrtSyncRole.IrtMaster)
         {
            // According to the edited master devices from columns to lines see [HWCONFIG-2627] for details
            IAcfSyncDomain syncDomainAcf = syncDomain.ConfigObject
               .AcfManager.GetAcfByName(CommonStrings.AcfSyncDomain) as IAcfSyncDomain;
            if (syncDomainAcf == null)
            {
               return false;
            }
            syncDomainAcf.AssignAsSyncMaster(interfaceSubmodule, interfaceType);
         }
         else
         {
            // The role is stored as a byte, using the underlying enum value of PnIrtSyncRole.
            interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(targetCoreObject)
               .AttributeAccess.SetAnyAttribute(CommonStrings.AttrPnIrtSyncRole,
               Convert.ToByte(irtRoleDescBasedOnStructRole));
         }
         #endregion

         methodData.ReturnValue = true;
         return true;
      }

      /// <summary>
      /// Parses a PDPortDataAdjust dataset and turns each recognised sub-block into a port
      /// attribute. It always returns true.
      /// </summary>
      internal static bool SetPDPortDataAdjust(byte[] datasetBlob, IConfigObject portModule, bool isIntelFormat)
      {
         ushort datasetSize = 0;
         BlobCreator blobCreator = new BlobCreator(datasetBlob);
         // Only the volume type at offset 4 is read in the requested byte order. Everything after
         // it is read big-endian.
         blobCreator.BigEndian = !isIntelFormat;

         blobCreator.Index = 4;
         ushort volumeType = (ushort)blobCreator.DeSerializeShort();
         blobCreator.BigEndian = true;

         // When the volume type is 0x802F, the length field is at offset 10 and the first
         // sub-block starts at offset 20. Otherwise the length is at offset 2 and blocks start at
         // 12. datasetSize serves as the read cursor for blocks, not as a size.
         if (volumeType == 0x802F)
         {
            datasetSize = 20;
            blobCreator.Index = 10;
         }
         else
         {
            datasetSize = 12;
            blobCreator.Index = 2;
         }

         ushort datasetLength = (ushort)blobCreator.DeSerializeShort();

         // DataSetContentLength and following data header
         ushort endOfDataSetIndex = (ushort)(blobCreator.Index + datasetLength);

         // Each iteration reads a 2-byte type and a 2-byte length at the cursor. The cursor then
         // advances by length + 4, which skips the type and length fields. For example, a block at
         // 12 with length 8 moves the cursor to 24.
         for (; datasetSize < endOfDataSetIndex;)
         {
            blobCreator.Index = datasetSize;
            ushort type = (ushort)blobCreator.DeSerializeShort();
            ushort length = (ushort)blobCreator.DeSerializeShort();

            switch (type)
            {
               case 0x0210: // skip
                  break;

               case 0x0209: // DomainBoundary
                  // Block presence alone sets the flag; the block's content is not read.
                  portModule.AttributeAccess.SetAnyAttribute<uint>(
                     CommonStrings.AttrPnIrtPortSyncDomainBoundary, 0x00000001);
                  break;

               case 0x020E:// auto negotation not loaded -> use the following attributes

                  // The index is past type and length here, at header offset 4. Skipping 4 more
                  // puts it at header offset 8, where the duplex value sits.
                  blobCreator.Index += 4; // jump over the header - 8 + 4 = 12
                  ushort lineDuplex = (ushort)blobCreator.DeSerializeShort();

                  portModule.AttributeAccess.SetAnyAttribute<uint>(
                     CommonStrings.AttrPnEthernetMediumDuplex, lineDuplex);
                  portModule.AttributeAccess.SetAnyAttribute<bool>(
                     CommonStrings.AttrPnPortAutoNegotiation, false);

                  break;

               case 0x021B: // Deactivated
                  portModule.AttributeAccess.SetAnyAttribute<bool>(
                     CommonStrings.AttrPnPortDeactivated,
                     true);
                  break;

               case 0x0224: // PnPTPBoundary
                  portModule.AttributeAccess.SetAnyAttribute<uint>(
                     CommonStrings.AttrPnPTPBoundary,
                     0x00000001);
                  break;

               case 0x0225: // PnDCPBoundary
                  portModule.AttributeAccess.SetAnyAttribute<uint>(
                     CommonStrings.AttrPnDCPBoundary,
                     0x00000001);
                  break;

               case 0x0226:
                  portModule.AttributeAccess.SetAnyAttribute<bool>(
                     CommonStrings.AttrPnIrtGenerateAdjustPreambleLengthV14,
                     true);
                  break;
            }
            // Unknown block types fall through the switch and are skipped by this same advance. A
            // length of 0 still moves the cursor forward by 4, so the loop always ends.
            datasetSize = (ushort)(datasetSize + length + 0x4);
         }

         return true;
      }

      /// <summary>
      /// Reads a peer-check block and stores the peer's station name, the peer port number and an
      /// optional third value in the upload session cache. It is keyed by the port's core-object
      /// Id, so that the UploadPortInterconnections method can read it. The creator must point at
      /// the block's type field on entry.
      /// </summary>
      internal static void SetPDPortDataCheck_020A(IConfigObject port, BlobCreator creator)
      {
            // Skips the 2-byte type and the 2-byte length (the type has already been read by the
            // caller) minus one byte, so the next byte read is the length of the following text
            // field.
            creator.Index = creator.Index + 3;

            //  first byte
            int loopLength = (int)creator.DeSerializeByte();

            // if loop length is 0 -> nothing to do
            // all possible InterconnectionBlocks are not loaded on purpose
            // you shouldn't see them in the HWCN editor
            if (0 == loopLength)
                return;

            // use the different formats in the blob
            // 1. Format a) only peering station name is saved b) we have an interconnection to the device under upload
            string[] commaSeparatedCheck020AAttributes =
                System.Text.Encoding.Default.GetString(
                    creator.DeSerializeByteArrayOfKnownSize(loopLength),
                    0, loopLength).Split(new char[] { (char)0x2d });

            if (commaSeparatedCheck020AAttributes.Length < 2 || commaSeparatedCheck020AAttributes.Length > 3)
                throw new ConfigException("The block PDPortDataCheck (0x020A) has an invalid format!"); // unexpected format

            int peerPortNumber = Convert.ToInt16(commaSeparatedCheck020AAttributes[1]);

            // the next byte defines the loop length of the peering station name
            int stationNameLoopLength = (int)creator.DeSerializeByte();
            string peeringDeviceName;

            // the next stationNameLoopLength Bytes are the station name of the peering partner
            PnNameOfStationConverter.DecodePnNameOfStation(System.Text.Encoding.Default.GetString(
                creator.DeSerializeByteArrayOfKnownSize(stationNameLoopLength),
                0, stationNameLoopLength), out peeringDeviceName);

            // now we have the device name of the peering partner
            ISessionCache sessionCache = port.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(
                                                    "Siemens.Simatic.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
            // If the session cache service cannot be loaded, nothing is stored, and the caller
            // still triggers UploadPortInterconnections.
            if (null == sessionCache)
                return;

            string cacheType = "HwcnUploadSessionData";
            string cacheItemName = string.Format(CultureInfo.InvariantCulture, "UploadPortInterconnection_{0}", port.ConfigObject.CoreObject.Id);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // save format
            sb.AppendFormat(CultureInfo.InvariantCulture,
               "{0}\0{1}",
               peeringDeviceName, peerPortNumber);

            if (3 == commaSeparatedCheck020AAttributes.Length)
            {
               int decidingPeeringPartnerType = Convert.ToInt32(commaSeparatedCheck020AAttributes[2]);
               sb.AppendFormat(CultureInfo.InvariantCulture, "\0{0}", decidingPeeringPartnerType);
            }

            // The cache type is activated on first use, so the item can be stored even if no
            // earlier block in this session has done so.
            if (!sessionCache.IsCacheActive(cacheType))
                sessionCache.ActivateCache(cacheType);


            sessionCache.SetItem<string>(cacheType, cacheItemName, sb.ToString());
         return;

      }

      /// <summary>
      /// Converts a measured line delay into the signal delay and line length of both link
      /// partners. This only happens when the port has exactly one port-to-port link; otherwise the
      /// block is ignored.
      /// </summary>
      internal static void SetPDPortDataCheck_020B(IConfigObject portModule, BlobCreator creator)
      {
         // Skips the type, length and the 2 bytes that follow them, landing on the 4-byte delay
         // value.
         creator.Index = creator.Index + 4;
         uint lineDelay = (uint)creator.DeSerializeInt();
         int relation = (int)DeviceItemData.PortToPorts;
         using (IConfigLinkCollection links = portModule.AcfManager.LinkAccess.GetLinkCollection(relation))
         {
            if (links.Count == 1)
            {
               int rxDelay = portModule.AttributeAccess
                  .GetAnyAttribute(CommonStrings.AttrPnIrtPortRxDelay, new AttributeAccessCode(), 0);
               int partnerTxDelay = 0;
               int constantDelay = 50;

               #region Calculation must be the same as in PNBTL (CalculatePnIrtLineDelayValue) and PNEditor (PnIrtPortLineDelayAcf:Initialize)
               partnerTxDelay = links[0].AttributeAccess.GetAnyAttribute(CommonStrings.AttrPnIrtPortTxDelay,
                  new AttributeAccessCode(), 0);

               // Subtracts the partner's TX delay, this port's RX delay and a constant 50. For
               // example, a raw 200 with TX 30 and RX 20 gives 100. The same value is written to
               // both ports.
               lineDelay = lineDelay - (uint)(partnerTxDelay + rxDelay + constantDelay);

               portModule.AttributeAccess.SetAnyAttribute(CommonStrings.AttrPnIrtSignalDelayTime, lineDelay);
               links[0].AttributeAccess.SetAnyAttribute(CommonStrings.AttrPnIrtSignalDelayTime, lineDelay);

               bool isUserDefined = false;
               // A user-defined line-delay selection forces the line length to 0 below, as does an
               // empty MDD lookup for the line-length attribute with this value.
               if (portModule.ConfigObject.AttributeAccess.GetAnyAttribute(CommonStrings.AttrPnIrtLineDelaySelection,
                  new AttributeAccessCode(), 0u) == (uint)PnIrtLineDelaySelection.UserDefined)
               {
                  isUserDefined = true;
               }

               // If no max line length attribute exists (due to different device descriptions that are compatible to PROFINET V2.1
               // => Avoid wrong uploading and wrong default values for subnet!
               if (string.IsNullOrEmpty(PnAttributeUtility.GetCompositeAttributeStringFromMDD(portModule.ConfigObject, 
                  CommonStrings.AttrPnIrtLineLength, lineDelay))
                  || isUserDefined)
               {
                  lineDelay = 0;
               }

               // Line length is written to both ends of the link so that the two ports stay
               // consistent.
               portModule.AttributeAccess.SetAnyAttribute(CommonStrings.AttrPnIrtLineLength, lineDelay);
               links[0].AttributeAccess.SetAnyAttribute(CommonStrings.AttrPnIrtLineLength, lineDelay);
               #endregion
            }
         }
      }

      /// <summary>
      /// Writes the uploaded duplex setting to the port. For interfaces that SdbUtility reports as
      /// PDEV V1.1, the value is first checked against the device description's enumerated values
      /// and replaced by its default if it is not among them.
      /// </summary>
      internal static void SetPDPortDataCheck_020C(IConfigObject portModule, BlobCreator creator)
      {
         uint currentMediumDuplex = 0;

         // The index moves past type and length to the 2-byte duplex value.
         creator.Index = creator.Index + 0x2;
         ushort lineDuplex = (ushort)creator.DeSerializeShort();

         #region check possible values for V1.1 modules
         if (SdbUtility.IsPdev1_1(NavigationUtilities.GetInterfaceOfPort(portModule)))
         {
            bool found = false;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ICompositeAttribute enumeratedAttributes = portModule.AttributeAccess
               .GetAnyAttribute<ICompositeAttribute>(string.Format(CultureInfo.InvariantCulture, "Xdd:{0}/Enumerated",
               CommonStrings.AttrPnEthernetMediumDuplex), accessCode.GetNew(), null);

            // If the enumeration attribute is missing, found stays false, so the description
            // default is used.
            if (accessCode.IsOkay)
            {
               ushort value;
               foreach (ICompositeAttribute enumerateRange in enumeratedAttributes.Children)
               {
                  if (UInt16.TryParse(enumerateRange.Value, out value))
                  {
                     // Children whose value does not parse as a 16-bit number are ignored. A
                     // single match is enough.
                     found = found || (value == lineDuplex);
                  }
               }
            }

            if (!found)
            {
               // If the description has no default, 0x08 is used.
               lineDuplex = (ushort)portModule.AttributeAccess.GetAnyAttribute<ulong>
                  ("Xdd:" + CommonStrings.AttrPnEthernetMediumDuplex + "/DEFAULT_VALUE", accessCode.GetNew(), 0x08);
            }
         }
         #endregion

         //This value will be cleared later by the filter services to get the cleared (auto negotiation) value
         currentMediumDuplex = lineDuplex;

         portModule.AttributeAccess.SetAnyAttribute<uint>(CommonStrings.AttrPnEthernetMediumDuplex,
            currentMediumDuplex);

         return;
      }

      /// <summary>
      /// Stores the link-state diagnosis value from the block directly as a uint.
      /// SetPDPortDataCheck_021E later reads this attribute as a bool.
      /// </summary>
      private static void SetPDPortDataCheck_021C(IConfigObject portModule, BlobCreator creator)
      {
         creator.Index = creator.Index + 0x2;
         ushort lineStatus = (ushort)creator.DeSerializeShort();
         portModule.AttributeAccess.SetAnyAttribute<uint>(
                  CommonStrings.AttrPnLinkStateDiagnosis, lineStatus);
         return;
      }

      /// <summary>
      /// Runs only when the link-state diagnosis attribute reads true. Its value is read at the
      /// block's data word: 1 or anything above 2 counts as activated, while 0 and 2 do not. Only
      /// the deactivated case is written, as false; an activated value leaves the attribute
      /// untouched.
      /// </summary>
      private static void SetPDPortDataCheck_021E(IConfigObject portModule, BlobCreator creator)
      {
         AttributeAccessCode code = new AttributeAccessCode();
         if (portModule.AttributeAccess.GetAnyAttribute(CommonStrings.AttrPnLinkStateDiagnosis, code.GetNew(), false))
         {
            creator.Index = creator.Index + 0x2;
            uint monitoring = (uint)creator.DeSerializeShort();

            bool isMonActivated = (monitoring == s_PnIrtSignalDelayMonitoringSyncMode) || (monitoring > s_RtSyncMode );

            if (!isMonActivated)
            {
               portModule.AttributeAccess.SetAnyAttribute<bool>(
                                 CommonStrings.AttrPnIrtSignalDelayMonitoringActivated, isMonActivated);
            }
         }
      }

      /// <summary>
      /// Parses a PDPortDataCheck dataset and dispatches each sub-block to its helper. Handling of
      /// the 0x021E block is postponed until after the loop. That way it sees the link-state
      /// attribute written by a 0x021C block, whichever of the two comes first in the blob. It
      /// always returns true.
      /// </summary>
      internal static bool SetPDPortDataCheck(byte[] datasetBlob, IConfigObject portModule, bool isIntelFormat)
      {
         BlobCreator creator = new BlobCreator(datasetBlob);
         creator.BigEndian = !isIntelFormat;
         creator.BigEndian = true;
         // Blocks start at offset 12 and the content length sits at offset 2, as in the short
         // layout of SetPDPortDataAdjust.
         ushort datasetSize = 12;

         // skip to length section
         creator.Index = 2;

         ushort datasetLength = (ushort)creator.DeSerializeShort();

         ushort endOfDataSetIndex = (ushort)(creator.Index + datasetLength);

         int? lineStatusBufferOffset = null;
         for (; datasetSize < endOfDataSetIndex;)
         {
            // The cursor is reset at each block, so helpers may leave the creator's Index anywhere
            // without affecting the next block.
            creator.Index = datasetSize;
            ushort btype = (ushort)creator.DeSerializeShort();
            ushort blength = (ushort)creator.DeSerializeShort();

            switch (btype)
            {
               case 0x021D: // skip alarmAckCycle
                  break;
               case 0x021F: // skip sfp things , see PNNET-1238
                  break;
               case 0x020A: // interfaceName "IPSi-PeeringDeviceName" "Port-003"
                  // The interconnection data is cached first, and then UploadPortInterconnections
                  // is called once for each 0x020A block.
                  SetPDPortDataCheck_020A(portModule, creator);
                  IMethodData methodDataUploadPortInterconnections = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                  methodDataUploadPortInterconnections.Name = "UploadPortInterconnections";
                  portModule.BaseActions.CallMethod(methodDataUploadPortInterconnections);
                  break;

               case 0x020B: //pnIrtPortTxDelay , PROFINET V1.2: LineDelayInBit
                  SetPDPortDataCheck_020B(portModule, creator);
                  break;

               case 0x020C: // medium duplex
                  SetPDPortDataCheck_020C(portModule, creator);
                  break;
               case 0x021C: // LinkState Diagnostics
                  SetPDPortDataCheck_021C(portModule, creator);
                  break;
               case 0x021E: // Monitoring IRT Port
                  // Only the offset of the block is remembered. If several 0x021E blocks appear,
                  // the last one wins.
                  lineStatusBufferOffset = creator.Index;
                  break;
            }
            datasetSize = (ushort)(datasetSize + blength + 0x4);
         }

         // The deferred monitoring block is applied only when the named feature flag is enabled.
         if (Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Irt-Port-SignalDelayMonitoringActivated"))
         {
            if (lineStatusBufferOffset != null)
            {
               creator.Index = (int)lineStatusBufferOffset;
               SetPDPortDataCheck_021E(portModule, creator);
            }
         }

         return true;
      }

      /// <summary>
      /// Reads the fibre-optic block 0x0222 from a blob of at least 16 bytes and stores its two
      /// 32-bit words as one 64-bit mask. It returns false when the blob is shorter or the block
      /// type does not match.
      /// </summary>
      internal static bool SetPDPortFODataAdjust(byte[] datasetBlob, IConfigObject portModule)
      {
         if (datasetBlob.Length < 16)
         {
            return false;
         }

         BlobCreator blobCreator = new BlobCreator(datasetBlob);
         blobCreator.BigEndian = true;

         // A 16-byte blob holds the block at offset 0. A longer blob has it at offset 8, and the
         // first 8 bytes are not read.
         if (datasetBlob.Length == 16)
         {
            // Only one record data object (IDO slot 1)						
            blobCreator.Index = 0;
         }
         else
         {
            // Two record data objects (IDO slot < 0), we ignore the first one
            blobCreator.Index = 8;
         }

         if ((ushort)blobCreator.DeSerializeShort() == 0x0222)
         {
            // After the 2-byte type, the index skips 6 more bytes, to the block's offset 8, where
            // the two mask words start.
            blobCreator.Index = blobCreator.Index + 6;

            ulong upperMask = (ulong)blobCreator.DeSerializeInt();
            // The lower word goes through uint so that a negative int is not sign-extended into
            // the upper half. For example, upper 0x1 and lower 0x2 give 0x100000002.
            ulong lowerMask = (ulong)(uint)blobCreator.DeSerializeInt();

            ulong virtualPortIdentificationMask = (upperMask << 32) + lowerMask;

            portModule.AttributeAccess.SetAnyAttribute<ulong>(
               CommonStrings.AttrPnFiberOptic, virtualPortIdentificationMask);
            return true;
         }

         return false;
      }

      /// <summary>
      /// Reads the SFP monitoring block 0x022E with the same 16-byte and offset-8 layout rule as
      /// the fibre-optic block. It writes only the monitoring attributes that the port actually
      /// has.
      /// </summary>
      internal static bool SetPDPortSFPDataCheck(byte[] datasetBlob, IConfigObject portModule)
      {
         if (datasetBlob.Length < 16)
         {
            return false;
         }

         BlobCreator blobCreator = new BlobCreator(datasetBlob);
         blobCreator.BigEndian = true;

         if (datasetBlob.Length == 16)
         {
            // Only one record data object (IDO slot 1)						
            blobCreator.Index = 0;
         }
         else
         {
            // Two record data objects (IDO slot < 0), we ignore the first one
            blobCreator.Index = 8;
         }

         if ((ushort)blobCreator.DeSerializeShort() == 0x022E)
         {
            blobCreator.Index = blobCreator.Index + 6;

            // Overall monitoring counts as on only when the first word equals exactly 0x0F.
            bool overallSfpMonitoring = (blobCreator.DeSerializeInt() == 0x0F);

            if (Utility.CheckAttributeExistence(portModule.ConfigObject, CommonStrings.AttrPnPortSFPThresholdMonActive))
            {
               portModule.AttributeAccess.SetAnyAttribute<bool>(
                  CommonStrings.AttrPnPortSFPThresholdMonActive, overallSfpMonitoring);
            }

            // Bit 0 of the second word selects TX-fault monitoring and bit 1 selects RX-loss
            // monitoring. For example, a value of 3 turns both on and 2 turns on RX only.
            int individualSfpMonitoring = blobCreator.DeSerializeInt();
            bool sfpTx = ((individualSfpMonitoring & 0x01) != 0);
            if (Utility.CheckAttributeExistence(portModule.ConfigObject, CommonStrings.AttrPnPortSFPTxFaultMonActive))
            {
               portModule.AttributeAccess.SetAnyAttribute<bool>(
                  CommonStrings.AttrPnPortSFPTxFaultMonActive, sfpTx);
            }

            bool sfpRx = ((individualSfpMonitoring & 0x02) != 0);
            if (Utility.CheckAttributeExistence(portModule.ConfigObject, CommonStrings.AttrPnPortSFPRxLossMonActive))
            {
               portModule.AttributeAccess.SetAnyAttribute<bool>(
                  CommonStrings.AttrPnPortSFPRxLossMonActive, sfpRx);
            }

            return true;
         }

         return false;
      }
   }
}
