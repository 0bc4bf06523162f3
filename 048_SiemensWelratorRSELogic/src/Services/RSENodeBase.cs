/*
 * Wraps a diagnosis-graph NodeBase in a read-only facade that exposes the node's identity,
 * addressing, alarm, text-list and controller range data through IRSENodeBase. The node
 * constructor builds the geo-address, node-parameter and child wrappers once, recursing so that a
 * whole subtree is wrapped, and copies the three controller range lists. Most other properties
 * read the wrapped node on every access and fall back to fixed defaults such as 0, -1, null or 1
 * when part of the node is missing. Only the DnnId setter and AddInstanceParameter write back to
 * the node. GetLineData flattens the properties into one semicolon-separated line, with helpers
 * that render child ids, range lists and virtual addresses as bracketed lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Utilities;
using System.Collections.ObjectModel;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.SystemDiagnosis.GraphDescription;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Logic.Hardware;
using Siemens.Automation.RSE.AwlCodeGen;
using Siemens.Welrator.Rse.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Wrapper object for the entry point type SubModuleBase of the Graph. To search for objects SubModuleBase readonly view on all data
    /// </summary>
    internal class RSENodeBase : IRSENodeBase
    {
        #region PrivateMembers
        /// <summary>
        /// The wrapped graph node. It is null after the string constructor or a null argument, and
        /// then every property returns its default and every writer does nothing.
        /// </summary>
        private readonly NodeBase m_node;

        /// <summary>
        /// Built once in the node constructor. It stays null when the node has no geo address; in
        /// GetLineData, string concatenation then turns it into an empty field.
        /// </summary>
        private readonly IRSEGeoAddress m_RSEGeoAddress;

        /// <summary>
        /// Wrapper over the node's parameters, built once. It is null when the node has none, and
        /// GetLineData reads ObjectId through it.
        /// </summary>
        private readonly IRSENodeParameters m_RSENodeParameters;

        /// <summary>
        /// Child wrappers created at construction. This is a copy, so children added to the node
        /// later do not appear here. It is null, not empty, when the node has no child list or an
        /// empty one.
        /// </summary>
        private readonly IReadOnlyCollection<IRSENodeBase> m_ChildNodes;

        /// <summary>
        /// Min/max pairs copied from ControllerCharacteristics.OBList at construction. It is null
        /// when any link of that chain is missing, and empty when the list exists but has no
        /// entries.
        /// </summary>
        private readonly IReadOnlyCollection<RSERangeEntry> m_OBListRangeEntries;

        /// <summary>
        /// Same copy as the OB list, taken from ControllerCharacteristics.SFCList.
        /// </summary>
        private readonly IReadOnlyCollection<RSERangeEntry> m_SFCListRangeEntries;

        /// <summary>
        /// Same copy as the OB list, taken from ControllerCharacteristics.ExecutionOB3x.
        /// </summary>
        private readonly IReadOnlyCollection<RSERangeEntry> m_ExecutionOB3xRangeEntries;

        /// <summary>
        /// Data line given to the string constructor.
        /// </summary>
        private string line;

        #endregion

        #region PublicMethods
        /// <summary>
        /// creates wrapper object for the creation of XML container
        /// </summary>
        /// <param name="node">Node for which associated base node is required</param>
        public RSENodeBase(NodeBase node)
        {
            // m_node must be assigned before the helper calls below, because CreateChildNodes and
            // the three range getters read the field rather than the argument.
            this.m_node = node;
            if (m_node != null)
            {
                if (m_node.GeoAddress != null)
                {
                    // The geo address is wrapped once here, so GeoAddress returns the same wrapper
                    // object on every call.
                    m_RSEGeoAddress = new RSEGeoAddress(m_node.GeoAddress);
                }
                else
                {
                    m_RSEGeoAddress = null;
                }
                if (m_node.NodeParameters != null)
                {
                    m_RSENodeParameters = new RSENodeParameters(m_node.NodeParameters);
                }
                else
                {
                    m_RSENodeParameters = null;
                }
                // Each child's constructor calls CreateChildNodes again for that child, so
                // building the root wraps every descendant before this constructor returns.
                m_ChildNodes = CreateChildNodes();
                // Each range list is copied into new RSERangeEntry objects now, so the range
                // properties are stable snapshots while the other properties read the node live.
                m_OBListRangeEntries = GetOBListRangeEntries();
                m_SFCListRangeEntries = GetSFCListRangeEntries();
                m_ExecutionOB3xRangeEntries = GetExecutionOB3xRangeEntries();
            }
            else
            {
                // Without a node nothing can be wrapped, so all wrappers and lists stay null and
                // the Line helpers print "null" for them.
                m_RSEGeoAddress = null;
                m_RSENodeParameters = null;
                m_ChildNodes = null;
                m_OBListRangeEntries = null;
                m_SFCListRangeEntries = null;
                m_ExecutionOB3xRangeEntries = null;
            }
        }

        /// <summary>
        /// creates wrapper object for the creation of XML container
        /// </summary>
        /// <param name="line">data line for which associated core object is required</param>
        public RSENodeBase(string line)
        {
            // Only the text is kept. m_node and every wrapper field stay null, so each property
            // returns its no-node default.
            this.line = line;
        }


        #endregion

        /// <summary>
        /// Converts each non-null RangeEntry of ExecutionOB3x into an RSERangeEntry with the same
        /// MinValue and MaxValue, skipping null entries. It returns null if the node, its
        /// ControllerCharacteristics, ExecutionOB3x or its RangeEntries is null. An existing but
        /// empty source gives an empty collection, which GetExecutionOB3xRangeEntriesLine prints as
        /// "[]" rather than "null".
        /// </summary>
        private IReadOnlyCollection<RSERangeEntry> GetExecutionOB3xRangeEntries()
        {

            Collection<RSERangeEntry> tempRSERangeEntries = null;

            if ((m_node != null) && (m_node.ControllerCharacteristics != null) &&
                (m_node.ControllerCharacteristics.ExecutionOB3x != null) &&
                (m_node.ControllerCharacteristics.ExecutionOB3x.RangeEntries != null))
            {
                tempRSERangeEntries = new Collection<RSERangeEntry>();
                RSERangeEntry tempRSERangeEntriy;
                foreach (RangeEntry tempRangeEntry in this.m_node.ControllerCharacteristics.ExecutionOB3x.RangeEntries)
                {
                    if (tempRangeEntry != null)
                    {
                        tempRSERangeEntriy = new RSERangeEntry(tempRangeEntry.MinValue, tempRangeEntry.MaxValue);
                        tempRSERangeEntries.Add(tempRSERangeEntriy);
                    }
                }
            }

            return tempRSERangeEntries;
        }

        /// <summary>
        /// Same conversion as GetExecutionOB3xRangeEntries, reading SFCList: null for a missing
        /// chain, an empty collection for an empty list, and null entries skipped.
        /// </summary>
        private IReadOnlyCollection<RSERangeEntry> GetSFCListRangeEntries()
        {

            Collection<RSERangeEntry> tempRSERangeEntries = null;

            if ((m_node != null) && (m_node.ControllerCharacteristics != null) &&
                (m_node.ControllerCharacteristics.SFCList != null) &&
                (m_node.ControllerCharacteristics.SFCList.RangeEntries != null))
            {
                tempRSERangeEntries = new Collection<RSERangeEntry>();
                RSERangeEntry tempRSERangeEntriy;
                foreach (RangeEntry tempRangeEntry in this.m_node.ControllerCharacteristics.SFCList.RangeEntries)
                {
                    if (tempRangeEntry != null)
                    {
                        tempRSERangeEntriy = new RSERangeEntry(tempRangeEntry.MinValue, tempRangeEntry.MaxValue);
                        tempRSERangeEntries.Add(tempRSERangeEntriy);
                    }
                }
            }

            return tempRSERangeEntries;
        }

        /// <summary>
        /// Same conversion, reading OBList. IsOBListNotNull only checks OBList itself, so it can be
        /// true while this returns null because RangeEntries is missing.
        /// </summary>
        private IReadOnlyCollection<RSERangeEntry> GetOBListRangeEntries()
        {
            Collection<RSERangeEntry> tempRSERangeEntries = null;

            if ((m_node != null) && (m_node.ControllerCharacteristics != null) &&
                (m_node.ControllerCharacteristics.OBList != null) &&
                (m_node.ControllerCharacteristics.OBList.RangeEntries != null))
            {
                tempRSERangeEntries = new Collection<RSERangeEntry>();
                RSERangeEntry tempRSERangeEntriy;
                foreach (RangeEntry tempRangeEntry in this.m_node.ControllerCharacteristics.OBList.RangeEntries)
                {
                    if (tempRangeEntry != null)
                    {
                        tempRSERangeEntriy = new RSERangeEntry(tempRangeEntry.MinValue, tempRangeEntry.MaxValue);
                        tempRSERangeEntries.Add(tempRSERangeEntriy);
                    }
                }
            }

            return tempRSERangeEntries;
        }

        /// <summary>
        /// Wraps every non-null child in a new RSENodeBase, skipping null children, so the result
        /// can be shorter than the source. The Count &gt; 0 test makes an empty child list give
        /// null instead of an empty collection.
        /// </summary>
        private IReadOnlyCollection<IRSENodeBase> CreateChildNodes()
        {
            Collection<IRSENodeBase> tempCollection = null;

            if ((m_node != null) && (m_node.ChildNodes != null) && (m_node.ChildNodes.Count > 0))
            {
                tempCollection = new Collection<IRSENodeBase>();
                RSENodeBase tempRseNodeBase;
                foreach (NodeBase tempNode in m_node.ChildNodes)
                {
                    if (tempNode != null)
                    {
                        tempRseNodeBase = new RSENodeBase(tempNode);
                        tempCollection.Add(tempRseNodeBase);
                    }
                }
            }

            return tempCollection;
        }


        #region Public Properties
        /// <summary>
        /// Get the geo address wrapper
        /// </summary>
        public IRSEGeoAddress GeoAddress
        {
            get
            {
                return m_RSEGeoAddress;
            }
        }

        /// <summary>
        /// Get node paramater wrapper
        /// </summary>
        public IRSENodeParameters NodeParameters
        {
            get
            {
                return m_RSENodeParameters;
            }
        }
        /// <summary>
        /// Gets the wrapped child nodes of this node
        /// </summary>
        public IReadOnlyCollection<IRSENodeBase> ChildNodes
        {
            get
            {
                // Returns the wrapper collection built at construction. The list itself does not
                // change, but each child wrapper still reads its own node live, for example DnnId.
                return m_ChildNodes;
            }
        }
        /// <summary>
        /// Gets List of RangeEntries for min, max length of all valid Obs within this node (eg. submodule)
        /// </summary>
        public IReadOnlyCollection<RSERangeEntry> OBListRangeEntries
        {
            get
            {
                return m_OBListRangeEntries;
            }
        }
        /// <summary>
        /// Gets List of RangeEntries for min, max length of all valid SFCs within this node (eg. submodule)
        /// </summary>
        public IReadOnlyCollection<RSERangeEntry> SFCListRangeEntries
        {
            get
            {
                return m_SFCListRangeEntries;
            }
        }
        /// <summary>
        /// Gets List of RangeEntries for min, max length of all valid execution OB3x within this node (eg. submodule)
        /// </summary>
        public IReadOnlyCollection<RSERangeEntry> ExecutionOB3xRangeEntries
        {
            get
            {
                return m_ExecutionOB3xRangeEntries;
            }
        }
        /// <summary>
        /// Checks if OB is set or not - relevant for synchronization
        /// </summary>
        public bool IsOBListNotNull
        {
            get
            {
                bool retVal = false;
                // True as soon as an OBList object exists, whatever its RangeEntries hold, so an
                // empty OB list still counts as set.
                if ((m_node != null) && (m_node.ControllerCharacteristics != null) && (m_node.ControllerCharacteristics.OBList != null))
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Takes the Id from the core object node
        /// </summary>
        public UInt16 DnnId
        {
            get
            {
                // 0 when there is no node. The setter below silently does nothing in that case.
                UInt16 retVal = 0;
                if (m_node != null)
                {
                    retVal = m_node.DnnId;
                }

                return retVal;
            }
            set
            {
                if (m_node != null)
                {
                    // Writes through to the wrapped node, so the new id is seen by every wrapper
                    // of the same node and by a parent's GetChildNodesLine, which reads child ids
                    // live.
                    m_node.DnnId = value;
                }
            }
        }
        /// <summary>
        /// Takes the ShortName from the core object Identifier
        /// </summary>
        public string IdentDataShortName
        {
            get
            {
                // Stays null when the node or its IdentData is missing, unlike ErrorTextListName,
                // which defaults to an empty string.
                string retVal = null;
                if ((m_node != null) && (m_node.IdentData != null))
                {
                    retVal = m_node.IdentData.ShortName;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Takes the OrderId from the core object Identifier
        /// </summary>
        public string IdentDataOrderId
        {
            get
            {
                string retVal = null;
                if ((m_node != null) && (m_node.IdentData != null))
                {
                    retVal = m_node.IdentData.OrderId;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Takes the Name from the core object Identifier
        /// </summary>
        public string Name
        {
            get
            {
                string retVal = null;
                if (m_node != null)
                {
                    retVal = m_node.Name;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Takes the MaxChannelDiagnostics from the core object IdentData
        /// </summary>
        public byte IdentDataMaxChannelDiagnostics
        {
            get
            {
                byte retVal = 0;
                if ((m_node != null) && (m_node.IdentData != null))
                {
                    retVal = m_node.IdentData.MaxChannelDiagnostics;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Signal type of module
        /// </summary>
        public RSESignalType SignalType
        {
            get
            {
                // NoneSet is returned when the node or its LogicalAddressInfo is missing. The four
                // channel counts below use 0 for the same case.
                RSESignalType retVal = RSESignalType.NoneSet;
                if ((m_node != null) && (m_node.LogicalAddressInfo != null))
                {
                    retVal = m_node.LogicalAddressInfo.SignalType;
                }

                return retVal;
            }
        }
        /// <summary>
        /// CountInputChannelsAnalog of module
        /// </summary>
        public UInt16 CountInputChannelsAnalog
        {
            get
            {
                UInt16 retVal = 0;
                if ((m_node != null) && (m_node.LogicalAddressInfo != null))
                {
                    retVal = m_node.LogicalAddressInfo.CountInputChannelsAnalog;
                }

                return retVal;
            }
        }
        /// <summary>
        /// CountOutputChannelsAnalog of module
        /// </summary>
        public UInt16 CountOutputChannelsAnalog
        {
            get
            {
                UInt16 retVal = 0;
                if ((m_node != null) && (m_node.LogicalAddressInfo != null))
                {
                    retVal = m_node.LogicalAddressInfo.CountOutputChannelsAnalog;
                }

                return retVal;
            }
        }
        /// <summary>
        /// CountInputChannelsDigital of module
        /// </summary>
        public UInt16 CountInputChannelsDigital
        {
            get
            {
                UInt16 retVal = 0;
                if ((m_node != null) && (m_node.LogicalAddressInfo != null))
                {
                    retVal = m_node.LogicalAddressInfo.CountInputChannelsDigital;
                }

                return retVal;
            }
        }
        /// <summary>
        /// CountOutputChannelsDigital of module
        /// </summary>
        public UInt16 CountOutputChannelsDigital
        {
            get
            {
                UInt16 retVal = 0;
                if ((m_node != null) && (m_node.LogicalAddressInfo != null))
                {
                    retVal = m_node.LogicalAddressInfo.CountOutputChannelsDigital;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Get address info, which contains the logical address of a module
        /// </summary>
        public ILogicalAddress LogicalAddress
        {
            get
            {
                ILogicalAddress retLogicalAddress = null;
                // Only the first two logical addresses are considered, and any further entries are
                // ignored. With two entries the lower base address wins: bases 10 and 4 give the
                // second. Each call creates new RSELogicalAddress wrappers.
                if ((m_node != null) && (m_node.LogicalAddressList != null) && (m_node.LogicalAddressList.LogicalAddresses != null) && (m_node.LogicalAddressList.LogicalAddresses.Count > 0))
                {
                    ILogicalAddress firstLogicalAddress = new RSELogicalAddress(m_node.LogicalAddressList.LogicalAddresses[0]);
                    if (m_node.LogicalAddressList.LogicalAddresses.Count > 1)
                    {
                        ILogicalAddress secondLogicalAddress = new RSELogicalAddress(m_node.LogicalAddressList.LogicalAddresses[1]);
                        // Ties between equal base addresses are settled inside
                        // GetLowestLogicalAddress by IO type.
                        retLogicalAddress = GetLowestLogicalAddress(firstLogicalAddress, secondLogicalAddress);
                    }
                    else if (firstLogicalAddress != null)
                    {
                        retLogicalAddress = firstLogicalAddress;
                    }
                }
                return retLogicalAddress;
            }
        }
        /// <summary>
        /// Gets the Logical Address as int
        /// </summary>
        public int LogicalAddress0
        {
            get
            {
                // Uses the first logical address whatever its IO type, and -1 when there is none.
                // This differs from LogicalAddress, which compares the first two entries.
                LogicalAddress LogicalAddress0 = null;
                int retAddress = -1;
                if ((m_node != null) && (m_node.LogicalAddressList != null) && (m_node.LogicalAddressList.LogicalAddresses != null) && (m_node.LogicalAddressList.LogicalAddresses.Count > 0))
                {
                    LogicalAddress0 = m_node.LogicalAddressList.LogicalAddresses[0];
                }
                if (LogicalAddress0 != null)
                {
                    // BaseAddress is cast to int, so -1 only means "none" if no real base address
                    // maps to -1.
                    retAddress = (int)LogicalAddress0.BaseAddress;
                }
                return retAddress;
            }
        }
        /// <summary>
        /// Gets value of physical address of the DP node element
        /// </summary>
        public int PBPhysicalAddress
        {
            get
            {
                int retAddress = -1;
                if (m_node != null)
                {
                    // The loop does not break, so when several entries are DP_Module the last
                    // one's address is returned. It is -1 when none matches.
                    foreach (PhysicalAddress tempPhysicalAddress in m_node.PhysicalAddress)
                    {
                        if (tempPhysicalAddress.NodeType == PhysicalAddressNodeType.DP_Module)
                        {
                            retAddress = (int)tempPhysicalAddress.Address;
                        }
                    }

                }
                return retAddress;
            }
        }

        /// <summary>
        /// Gets value if this module node is a submodule of a DP device (NodeType.DP_Module). 
        /// </summary>
        public bool IsDpSubModule
        {
            get
            {
                bool retBool = false;
                if (m_node != null)
                {
                    // Uses the same DP_Module test as PBPhysicalAddress but stops at the first
                    // match, so it is true exactly when PBPhysicalAddress finds an entry.
                    foreach (PhysicalAddress tempPhysicalAddress in m_node.PhysicalAddress)
                    {
                        if (tempPhysicalAddress.NodeType == PhysicalAddressNodeType.DP_Module)
                        {
                            retBool = true;
                            break;
                        }
                    }

                }
                return retBool;
            }
        }

        /// <summary>
        /// Gets value for AsiAddress (Physical Address)
        /// </summary>
        public int AsiAddress
        {
            get
            {
                int retAsiAddress = -1;
                if (m_node != null)
                {
                    if (m_node.PhysicalAddress != null)
                    {
                        // Only the first physical address is used, whatever its node type. An
                        // empty sequence leaves -1.
                        PhysicalAddress FirstPhysicalAddress = m_node.PhysicalAddress.FirstOrDefault();
                        if (FirstPhysicalAddress != null)
                        {
                            retAsiAddress = (int)FirstPhysicalAddress.Address;
                            // Maps raw address n to 2n+1, and to 2n+2 below for the second FD. For
                            // example, address 5 gives 11, or 12 when AddressInfo equals
                            // ASI_Second_FD.
                            retAsiAddress = (retAsiAddress * 2) + 1;
                            // This is an equality test, not a bit test, so any other bits set in
                            // AddressInfo stop the extra +1.
                            if (FirstPhysicalAddress.AddressInfo == (ulong)PhysicalAddressUsageMode.ASI_Second_FD)
                            {
                                retAsiAddress += 1;
                            }
                        }
                    }
                }

                return retAsiAddress;
            }
        }
        /// <summary>
        /// Returns the errortextlist-id as int, if -1 = no value found
        /// </summary>
        public int ErrorTextListId
        {
            get
            {
                int retValue = -1;
                if (m_node != null)
                {
                    // The loop has no break, so the id comes from the last non-null TextListInfo,
                    // while ErrorTextListName takes the first one. With a single entry both come
                    // from the same entry.
                    foreach (TextListInfo tempTextListInfo in m_node.TextListInfo)
                    {
                        if (tempTextListInfo != null)
                        {
                            retValue = tempTextListInfo.ErrorTextListId;
                        }
                    }
                }
                return retValue;
            }
        }


        /// <summary>
        /// Returns the errortextlist name, empty if no value found
        /// </summary>
        public string ErrorTextListName
        {
            get
            {
                // Defaults to an empty string rather than null, so concatenations and
                // NodeBaseInfo.GetString callers receive a non-null value.
                string retValue = "";
                if (m_node != null)
                {
                    foreach (TextListInfo tempTextListInfo in m_node.TextListInfo)
                    {
                        if (tempTextListInfo != null)
                        {
                            retValue = tempTextListInfo.ErrorTextListName;
                            break;
                        }
                    }
                }
                return retValue;
            }
        }

        /// <summary>
        /// Gets device info behind node
        /// </summary>
        public RSEDeviceItemTypes DeviceItemTypes
        {
            get
            {
                RSEDeviceItemTypes nodeType = RSEDeviceItemTypes.Unknown;
                if ((m_node != null) && (m_node.NodeParameters != null))
                {
                    // The numeric DeviceItemType is cast directly. A value with no matching
                    // RSEDeviceItemTypes member is still returned as that number.
                    nodeType = (RSEDeviceItemTypes)m_node.NodeParameters.DeviceItemType;
                }

                return nodeType;
            }
        }

        /// <summary>
        /// Returns true if the node has the diagnostic keyword for flat PNIO channel errors
        /// </summary>
        public bool IsSDiagPNIOChannelErrorsFlat
        {
            get
            {
                bool retIsSDiagPNIOChannelErrorsFlat = false;
                if ((m_node != null) && (m_node.NodeParameters != null))
                {
                    ReadOnlyCollection<DiagnosticKeyword> tempKeywordCollection = m_node.NodeParameters.DiagnosticKeyword;
                    {
                        foreach (DiagnosticKeyword tempDiagnosticKeyword in tempKeywordCollection)
                        {
                            // Only the flat PNIO channel-error keyword counts, and the first hit
                            // ends the search.
                            if (tempDiagnosticKeyword.KeywordId == (ushort)KeywordIDs.ID_NAMUR_SDIAG_PNIO_CHANNELERRORS_FLAT)
                            {
                                retIsSDiagPNIOChannelErrorsFlat = true;
                                break;
                            }
                        }
                    }
                }
                return retIsSDiagPNIOChannelErrorsFlat;
            }
        }

        /// <summary>
        /// Returns the normal textlist-id as int,
        /// default value is 1
        /// </summary>
        public int NormalTextListId
        {
            get
            {
                // 0 marks "not found yet". GetTextListIDFromKeyWordID also returns 0 for keywords
                // that do not map to a text list.
                int retNormalTextListId = 0;
                ReadOnlyCollection<DiagnosticKeyword> tempKeywordCollection = null;
                if ((m_node != null) && (m_node.NodeParameters != null))
                {
                    tempKeywordCollection = m_node.NodeParameters.DiagnosticKeyword;
                    if (tempKeywordCollection != null)
                    {
                        foreach (DiagnosticKeyword tempDiagnosticKeyword in tempKeywordCollection)
                        {
                            if (tempDiagnosticKeyword != null)
                            {
                                ushort KeyWordId = tempDiagnosticKeyword.KeywordId;
                                // Once a keyword has mapped to a nonzero id, later keywords are
                                // ignored, so the first mapping keyword decides. For example,
                                // keywords [NAMUR channel errors, DT_ADC_FUSE, DT_NORMAL] give 0,
                                // then 2, then skip, so the result is 2.
                                if (retNormalTextListId == 0)
                                {
                                    retNormalTextListId = GetTextListIDFromKeyWordID(KeyWordId);
                                }
                            }
                        }
                    }
                }
                // Falls back to 1 when no keyword maps, including when there is no node, no
                // NodeParameters or no keyword list.
                if (retNormalTextListId == 0)
                {
                    retNormalTextListId = 1;
                }
                return retNormalTextListId;
            }
        }
        /// <summary>
        /// Returns the value for version of the device from the Identifier part, default is 1
        /// </summary>
        public Int64 Version
        {
            get
            {
                Int64 Version = 1;
                if (m_node != null)
                {
                    UInt32 SoftwareRevision;
                    IdentData tempIdentData = m_node.IdentData;
                    if (tempIdentData != null)
                    {
                        SoftwareRevision = tempIdentData.SoftwareRevision;
                        // The revision is decoded only when the mask is exactly 0x0003. Any other
                        // mask keeps the default of 1.
                        if (tempIdentData.SoftwareRevisionMask == 0x0003)
                        {
                            // Takes bits 16 to 23 of the revision: 0x00020300 gives 2.
                            Version = ((SoftwareRevision & 0xff0000) >> 16);
                        }
                    }
                }
                return Version;
            }
        }

        /// <summary>
        /// Returns the value for subversion of the device from the Identifier part, default is 0
        /// </summary>
        public Int64 SubVersion
        {
            get
            {
                // The default is 0 here, while Version defaults to 1.
                Int64 SubVersion = 0;
                if (m_node != null)
                {
                    UInt32 SoftwareRevision;
                    IdentData tempIdentData = m_node.IdentData;
                    if(tempIdentData!=null)
                    {
                        {
                            SoftwareRevision = tempIdentData.SoftwareRevision;
                            if (tempIdentData.SoftwareRevisionMask == 0x0003)
                            {
                                // Takes bits 8 to 15: 0x00020300 gives 3.
                                SubVersion = (SoftwareRevision & 0x00ff00) >> 8;
                            }
                        }
                    }
                }
                return SubVersion;
            }
        }

        /// <summary>
        /// Returns the alarmmode of a module
        /// </summary>
        public SlaveAlarmModes AlarmModes
        {
            get
            {
                SlaveAlarmModes alarmMode = SlaveAlarmModes.NONE;

                // The alarm bits come from the first child physical address found by
                // PhysicalAddressAddressInfo. When no child has one, that property returns
                // PULL_PLUG_ALARM, so the result here is PULLPLUG.
                UInt64 addressInfo = PhysicalAddressAddressInfo;

                if ((addressInfo & (ulong)PhysicalAddressUsageMode.PROCESS_ALARM) != 0)
                {
                    alarmMode |= SlaveAlarmModes.PROCESS;
                }
                if ((addressInfo & (ulong)PhysicalAddressUsageMode.DIAGNOSTIC_ALARM) != 0)
                {
                    // One diagnostic-alarm bit turns on both the diagnostic and the
                    // channel-diagnostic flags.
                    alarmMode |= SlaveAlarmModes.DIAGNOSTIC | SlaveAlarmModes.CHANNELDIAGNOSTIC;

                }
                if ((addressInfo & (ulong)PhysicalAddressUsageMode.PULL_PLUG_ALARM) != 0)
                {
                    alarmMode |= SlaveAlarmModes.PULLPLUG;
                }

                return alarmMode;
            }
        }
        /// <summary>
        /// Returns IEnumeration with IVirtualAddress objects
        /// </summary>
        public IEnumerator<IVirtualAddress> VirtualCollection
        {
            get
            {
                IEnumerator<IVirtualAddress> enumerator = null;
                // Builds a fresh list on every call from the first VirtualAdresssList among the
                // instance parameters, and ignores any later ones. It returns null when there is
                // no node, no instance parameters or no such list. The enumerator starts before
                // the first element.
                if ((m_node != null) && (m_node.InstanceParameters != null))
                {
                    foreach (InstanceParameter tempInstanceParameter in m_node.InstanceParameters)
                    {
                        // Instance parameters of other kinds give null from the "as" cast and are
                        // skipped.
                        VirtualAdresssList tempVirtualAdresssList = tempInstanceParameter as VirtualAdresssList;
                        if (tempVirtualAdresssList != null)
                        {
                            ReadOnlyCollection<VirtualAddress> tempVirtualAddressCollection = tempVirtualAdresssList.VirtualAddresses;
                            Collection<IVirtualAddress> tempIVirtualAddressCollection = new Collection<IVirtualAddress>();
                            foreach (VirtualAddress tempVirtualAddress in tempVirtualAddressCollection)
                            {
                                if (tempVirtualAddress != null)
                                {
                                    // Null virtual addresses are left out, so every element the
                                    // enumerator yields is non-null. GetVirtualCollectionLine
                                    // relies on that to stop its loop.
                                    tempIVirtualAddressCollection.Add(new RSEVirtualAddress(tempVirtualAddress));
                                }
                            }

                            enumerator = tempIVirtualAddressCollection.GetEnumerator();
                            enumerator.Reset();
                            break;
                        }
                    }
                }

                return enumerator;
            }
        }
        #endregion


        /// <summary>
        /// A ModuleType consist of externals (Address Info from Physical Addresses) AND internals (Address Info from Physical Addresses). 
        /// The external information is stored in the AddressInfo within the PhysicalAddress of the parent of the node
        /// Thus, if node has no grand children, it is a parent node and the function Can be used
        /// </summary>
        public UInt64 PhysicalAddressAddressInfo
        {
            get
            {
                // PULL_PLUG_ALARM is returned when there is no node, no child list, or no child
                // with any physical address. AlarmModes turns this into PULLPLUG.
                UInt64 addressInfo = (UInt64)PhysicalAddressUsageMode.PULL_PLUG_ALARM;
                if (m_node != null)
                {
                    if (m_node.ChildNodes != null)
                    {
                        {
                            // The first child that has a physical address decides. Each
                            // child's PhysicalAddress is enumerated without a null check.
                            bool found = false;
                            foreach (NodeBase tNode in m_node.ChildNodes)
                            {
                                {
                                    // Taking only the first element of each child's
                                    // PhysicalAddress sequence means a child with several
                                    // addresses contributes just its first AddressInfo.
                                    foreach (PhysicalAddress tPhysicalAddress in tNode.PhysicalAddress)
                                    {
                                        addressInfo = tPhysicalAddress.AddressInfo;
                                        found = true;
                                        break;  //get first element only
                                    }
                                }
                                // The inner break only leaves the inner loop, so the found flag is
                                // what stops the outer loop at the first child that has an
                                // address.
                                if (found)
                                {
                                    break;
                                }
                            }
                        }

                    }
                }
                return addressInfo;
            }
        }


        /// <summary>
        /// Gets the textlistid from KeywordID
        /// </summary>
        /// <param name="iKeyWordID">KeyWordID</param>
        private static int GetTextListIDFromKeyWordID(int iKeyWordID)
        {
            // 0 means "no text list". NormalTextListId treats it as "keep scanning" and maps a
            // final 0 to 1.
            int textListID = 0;
            switch (iKeyWordID)
            {
                case (int)KeywordIDs.ID_DT_TEST:
                case (int)KeywordIDs.ID_DT_USERFREE:
                case (int)KeywordIDs.ID_DT_NORMAL:
                case (int)KeywordIDs.ID_DT_WIRE_BREAK:
                case (int)KeywordIDs.ID_DT_SHORT_CIRCUIT:
                case (int)KeywordIDs.ID_DT_UNDERFLOW:
                case (int)KeywordIDs.ID_DT_OVERFLOW:
                case (int)KeywordIDs.ID_DT_ALL_ADC_LTKORREKTUR:
                case (int)KeywordIDs.ID_DT_FGU_STACKOVERFLOW:
                    // All diagnostic-type keywords in this group share text list 3.
                    textListID = 3;
                    break;
                case (int)KeywordIDs.ID_DT_ADC_FUSE:
                    // Only the ADC fuse keyword maps to text list 2.
                    textListID = 2;
                    break;
                case (int)KeywordIDs.ID_ADC_REFERENCEVOLTAGE:
                case (int)KeywordIDs.ID_ADC_UT_EXCESS:
                case (int)KeywordIDs.ID_ADC_WEIGHTING:
                    // The ADC reference, excess and weighting keywords map to text list 6.
                    textListID = 6;
                    break;
                // The NAMUR keywords are listed but leave 0, which has the same effect as an
                // unlisted id.
                case (int)KeywordIDs.ID_NAMUR_SDIAG_CHANNELERRORS:
                    break;

                case (int)KeywordIDs.ID_NAMUR_SDIAG_CHANNELERRORS_FLAT:
                    break;
            }
            return textListID;
        }

        /// <summary>
        /// Returns the logical base address for a hardware device element
        /// </summary>
        /// <param name="ioType">The IOType of the logical address, eg. Input</param>
        public int LogicalAddressWith(RSEIOType ioType)
        {
            // The loop has no break, so the last entry with a matching IO type wins, and -1 means
            // no match. RSEIOType is cast to IOType by numeric value, so the two enums must use
            // the same values.
            int retAddress = -1;
            if ((m_node != null) && (m_node.LogicalAddressList != null) && (m_node.LogicalAddressList.LogicalAddresses != null))
            {
                foreach (LogicalAddress tempAddress in m_node.LogicalAddressList.LogicalAddresses)
                {
                    if (tempAddress.IOType == (IOType)ioType)
                    {
                        retAddress = (int)tempAddress.BaseAddress;
                    }
                }
            }
            return retAddress;
        }
        private ILogicalAddress GetLowestLogicalAddress(ILogicalAddress logicalAddress1, ILogicalAddress logicalAddress2)
        {

            // Null is returned if either argument is null.
            ILogicalAddress retLowestLogicalAddress = null;
            if (logicalAddress1 != null && logicalAddress2 != null)
            {
                // Both base addresses are cast to int before comparing.
                int firstLogicalAddress = (int)logicalAddress1.BaseAddress;
                int secondLogicalAddress = (int)logicalAddress2.BaseAddress;
                if (firstLogicalAddress < secondLogicalAddress)
                {
                    retLowestLogicalAddress = logicalAddress1;
                }
                else if (secondLogicalAddress < firstLogicalAddress)
                {
                    retLowestLogicalAddress = logicalAddress2;
                }
                else
                {
                    // On equal base addresses, the first wins only if it is Input; otherwise the
                    // second wins without its type being checked. Both at base 8 with the first
                    // Output gives the second.
                    if (logicalAddress1.IOType == RSEIOType.Input)
                    {
                        retLowestLogicalAddress = logicalAddress1;
                    }
                    else
                    {
                        retLowestLogicalAddress = logicalAddress2;
                    }
                }
            }

            return retLowestLogicalAddress;

        }

        /// <summary>
        /// Takes the hash operands from the first ManufacturerSpecificTextlistInfo type parameter
        /// that has a HashEntry. iA, iB and iN stay -1 when there is no node or no such entry. The
        /// additional text list id is passed through unchanged.
        /// </summary>
        public ABN GetABN(int iAdditonalTextListId)
        {
            int iA = -1;
            int iB = -1;
            int iN = -1;

            if ((m_node != null))
            {
                foreach (TypeParameter tempTypeParameter in m_node.TypeParameters)
                {
                    // Type parameters of other kinds give null from the "as" cast and are skipped.
                    ManufacturerSpecificTextlistInfo manufacturerSpecificTextlistInfo = tempTypeParameter as ManufacturerSpecificTextlistInfo;
                    if (manufacturerSpecificTextlistInfo != null)
                    {
                        HashEntry hashEntry = manufacturerSpecificTextlistInfo.HashEntry;
                        if (hashEntry != null)
                        {
                            iA = hashEntry.HashOperandA;
                            iB = hashEntry.HashOperandB;
                            iN = hashEntry.HashOperandN;
                            // Stops at the first hash entry, so later manufacturer text-list infos
                            // are ignored.
                            break;
                        }
                    }

                }
            }

            return new ABN(iAdditonalTextListId, iA, iB, iN);
        }

        /// <summary>
        /// Changes the wrapped node. The argument is cast to InstanceParameter, so any other type
        /// throws InvalidCastException. Nothing happens when there is no node.
        /// </summary>
        public void AddInstanceParameter(object instanceParameter)
        {
            if (m_node != null)
            {
                m_node.AddInstanceParameter((InstanceParameter)instanceParameter);
            }
        }

        /// <summary>
        /// A Line consists of several elements. It is used for test purposes
        /// </summary>
        public string GetLineData()
        {
            // The bracketed sub-lists are built before the main string so each helper's "null" or
            // "[...]" text can be inserted as one field.
            string childNodesLine = GetChildNodesLine();
            string executionOB3xRangeEntriesLine = GetExecutionOB3xRangeEntriesLine();
            string sFCListRangeEntriesLine = GetSFCListRangeEntriesLine();
            string OBListRangeEntriesLine = GetOBListRangeEntriesLine();
            string VirtualCollectionLine = GetVirtualCollectionLine();

            string objectId = this.NodeParameters.ObjectId;
            string logicalAddressString;
            ABN abn;

            // LogicalAddress is evaluated twice here, each time building new wrappers. The literal
            // "null" marks a node without logical addresses.
            if (this.LogicalAddress != null)
            {
                logicalAddressString = this.LogicalAddress.ToString();
            }
            else
            {
                logicalAddressString = "null";
            }

            // -1 is passed as the additional text list id, and only the hash operands are written
            // out.
            abn = this.GetABN(-1);

            // The field order is fixed, with a leading and a trailing semicolon around the fields.
            // Text values go through NodeBaseInfo.GetString, while GeoAddress is concatenated
            // directly, so a null wrapper becomes an empty field.
            string retString = ";"+ this.DnnId.ToString() + ";" + NodeBaseInfo.GetString(this.Name) + ";" + NodeBaseInfo.GetString(this.IdentDataShortName) + ";" +
                this.Version.ToString() + ";" + this.SubVersion.ToString() + ";" + NodeBaseInfo.GetString(this.DeviceItemTypes.ToString()) + ";" +
                this.GeoAddress + ";" + this.AsiAddress.ToString() + ";" + this.PBPhysicalAddress.ToString() + ";" +
                this.CountInputChannelsDigital.ToString() + ";" + this.CountOutputChannelsDigital.ToString() + ";" + this.CountInputChannelsAnalog.ToString() + ";" + this.CountOutputChannelsAnalog.ToString() + ";" +
                childNodesLine + ";" + this.ErrorTextListId.ToString() + ";" + NodeBaseInfo.GetString(this.ErrorTextListName) + ";" +
                this.NormalTextListId.ToString() + ";" + this.IdentDataMaxChannelDiagnostics.ToString() +
                ";" + NodeBaseInfo.GetString(this.IdentDataOrderId) + ";" + this.IsDpSubModule.ToString() + ";" + this.IsOBListNotNull.ToString() + ";" + this.IsSDiagPNIOChannelErrorsFlat.ToString() + ";" +
                this.SignalType.ToString() + ";" + this.LogicalAddress0.ToString() + ";" + objectId + ";" + logicalAddressString + ";" + this.PhysicalAddressAddressInfo.ToString() +
                ";" +  executionOB3xRangeEntriesLine + ";" + sFCListRangeEntriesLine + ";" + OBListRangeEntriesLine + ";" + VirtualCollectionLine + ";" + abn.iA.ToString() + ";" + abn.iB.ToString() + ";" + abn.iN.ToString() + ";";

            return retString;
        }

        private string GetVirtualCollectionLine()
        {
            string retString;

            bool firstItem = true;
            // The property is read once, because every read builds a new list and enumerator.
            IEnumerator<IVirtualAddress> virtualAddress = VirtualCollection;
            if (virtualAddress != null)
            {
                retString = "[";
                // MoveNext's result is not checked. The loop stops at the first null Current,
                // which is how the end of the list is detected here, because VirtualCollection
                // holds no null items.
                while(true)
                {
                    virtualAddress.MoveNext();
                    IVirtualAddress tempVirtualAddress = virtualAddress.Current;
                    if(tempVirtualAddress!=null)
                    {
                        if (!firstItem)
                        {
                            retString += ",";
                        }
                        firstItem = false;
                        retString += tempVirtualAddress.ToString();
                    }
                    else
                    {
                        break;
                    }
                }

                retString += "]";
            }
            else
            {
                retString = "null";
            }

            return retString;
        }

        /// <summary>
        /// Writes "null" for a missing list and "[]" for an empty one. Otherwise it writes min:max
        /// pairs joined by commas, for example "[1:3,5:9]".
        /// </summary>
        private string GetOBListRangeEntriesLine()
        {
            string retString;
            bool firstItem = true;
            if (OBListRangeEntries != null)
            {
                retString = "[";
                foreach (RSERangeEntry tempRSERangeEntry in OBListRangeEntries)
                {
                    if (tempRSERangeEntry != null)
                    {
                        if (!firstItem)
                        {
                            retString += ",";
                        }
                        firstItem = false;
                        retString += tempRSERangeEntry.MinValue.ToString() + ":" + tempRSERangeEntry.MaxValue.ToString();
                    }
                    else
                    {
                        retString += "null";
                    }
                }
                retString += "]";
            }
            else
            {
                retString = "null";
            }

            return retString;
        }

        /// <summary>
        /// Same rendering as the OB list, for the SFC range entries.
        /// </summary>
        private string GetSFCListRangeEntriesLine()
        {
            string retString;
            bool firstItem = true;
            if (SFCListRangeEntries != null)
            {
                retString = "[";
                foreach (RSERangeEntry tempRSERangeEntry in SFCListRangeEntries)
                {
                    if (tempRSERangeEntry != null)
                    {
                        if (!firstItem)
                        {
                            retString += ",";
                        }
                        firstItem = false;
                        retString += tempRSERangeEntry.MinValue.ToString() + ":" + tempRSERangeEntry.MaxValue.ToString();
                    }
                    else
                    {
                        retString += "null";
                    }
                }
                retString += "]";
            }
            else
            {
                retString = "null";
            }

            return retString;
        }

        /// <summary>
        /// Same rendering as the OB list, for the execution OB3x range entries.
        /// </summary>
        private string GetExecutionOB3xRangeEntriesLine()
        {
            string retString;
            bool firstItem = true;
            if(ExecutionOB3xRangeEntries != null)
            {
                retString = "[";
                foreach (RSERangeEntry tempRSERangeEntry in ExecutionOB3xRangeEntries)
                {
                    if (tempRSERangeEntry != null)
                    {
                        if (!firstItem)
                        {
                            retString += ",";
                        }
                        firstItem = false;
                        retString += tempRSERangeEntry.MinValue.ToString() + ":" + tempRSERangeEntry.MaxValue.ToString();
                    }
                    else
                    {
                        retString += "null";
                    }
                }
                retString += "]";
            }
            else
            {
                retString = "null";
            }

            return retString;
        }

        /// <summary>
        /// Lists the children's ids, read live from each child node, for example "[3,7]". It writes
        /// "null" when the node had no children at construction.
        /// </summary>
        private string GetChildNodesLine()
        {
            string retString;
            bool firstItem = true;
            if (ChildNodes != null)
            {
                retString = "[";
                foreach (IRSENodeBase tempRSENodeBase in ChildNodes)
                {
                    if (tempRSENodeBase != null)
                    {
                        if (!firstItem)
                        {
                            retString += ",";
                        }
                        firstItem = false;
                        retString += tempRSENodeBase.DnnId.ToString();
                    }
                    else
                    {
                        retString += "null";
                    }
                }
                retString += "]";
            }
            else
            {
                retString = "null";
            }

            return retString;
        }

        public override string ToString()
        {
            string retVal;
            if (m_node != null)
            {
                // DnnId is 0 without a node, so that case prints "DnnID:0, Node:null".
                retVal = "DnnID:" + DnnId.ToString() + ", Node:" + m_node.ToString();
            }
            else
            {
                retVal = "DnnID:" + DnnId.ToString() + ", Node:null";
            }
            return retVal;
        }
    }
}
