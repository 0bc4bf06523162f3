/*
 * Models one node of a hardware tree built on an IRSENodeBase, linking it to a parent, its
 * children, a top-level host node and, once known, an associated component. A node is created
 * empty or copied from another NodeBaseInfo. Init then attaches the node base, takes the
 * peripheral and hierarchy level from its geo address and hooks the node under its parent. Slot,
 * SubSlot, Id and GeoAddress read through the attached node base and return -1, an empty id or
 * null when it is absent. GetLineData flattens the node into one semicolon-separated line with
 * masked text, and Init appends that line to a fixed export file when the static export flag is
 * on.
 */
using System;
using System.Resources;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Hardware
{
    /// <summary>
    /// A Node is an abstraction for physical components or component parts in a peripheral device.
    /// Nodes differ in terms of the structural levels or Nodes to which they belong.
    /// The Node can contain a group of Nodes or can be a Node itself.
    /// Furthermore, a module is a possible parameter assignment unit (PU)
    /// </summary>
    public class NodeBaseInfo : INodeBaseInfo
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public NodeBaseInfo()
        {
            // A fresh node gets a new UniqueId and -1 for both SubstAddress and ParentDnnId. The
            // copy constructors also use -1 for ParentDnnId when the parent has no node base.
            m_ObjectId = null;
            m_Children = new List<INodeBaseInfo>();
            m_UniqueId = Guid.NewGuid();
            m_HierarchyLevel = HierarchyLevel.Undefined;
            m_Peripherie = Peripherie.Undefined;
            m_IsIE = false;
            m_SubstAddress = -1;
            m_ParentDnnId = -1;
            m_ExpectedAdapterType = AdapterType.Undefined;
        }

        public NodeBaseInfo(INodeBaseInfo iNodeBaseInfo)
        {
            if (iNodeBaseInfo == null)
                throw new ArgumentNullException("iNodeBaseInfo");

            // Other INodeBaseInfo implementations are rejected with the same
            // ArgumentNullException, because the copy reads private fields of the source.
            if (!(iNodeBaseInfo is NodeBaseInfo))
                throw new ArgumentNullException("iNodeBaseInfo");


            NodeBaseInfo nodeBase = (iNodeBaseInfo as NodeBaseInfo);

            m_ObjectId = nodeBase.m_ObjectId;
            // The children list is shared by reference, not copied, so children added through the
            // copy also appear in the original. Both nodes also keep the same UniqueId.
            m_Children = nodeBase.m_Children;
            m_UniqueId = nodeBase.m_UniqueId;
            m_HierarchyLevel = nodeBase.m_HierarchyLevel;
            m_Peripherie = nodeBase.m_Peripherie;
            m_IsIE = nodeBase.m_IsIE;
            m_SubstAddress = nodeBase.m_SubstAddress;

            m_DeviceItemType = nodeBase.m_DeviceItemType;
            m_Parent = nodeBase.m_Parent;
            // ParentDnnId is computed again from the parent's node base instead of being copied,
            // and it falls back to -1.
            if (m_Parent != null && m_Parent.NodeBase != null)
                m_ParentDnnId = m_Parent.NodeBase.DnnId;
            else
                m_ParentDnnId = -1;
            m_Subtype = nodeBase.m_Subtype;
            m_NodeBase = nodeBase.m_NodeBase;
            m_ToplevelNode = nodeBase.m_ToplevelNode;
            // The copy starts without a component, so AssociatedComponent, which takes only one
            // non-null value, can still be set for it.
            m_AssociactedComponent = null;

            m_xBehind300erCP = nodeBase.m_xBehind300erCP;
            m_ExpectedAdapterType = nodeBase.ExpectedAdapterType;
        }

        /// <summary>
        /// This makes the same copy as the single-argument constructor, except that the subtype
        /// comes from subType.
        /// </summary>
        public NodeBaseInfo(INodeBaseInfo iNodeBaseInfo, ISubtype subType)
        {
            if (iNodeBaseInfo == null)
                throw new ArgumentNullException("iNodeBaseInfo");

            if (!(iNodeBaseInfo is NodeBaseInfo))
                throw new ArgumentNullException("iNodeBaseInfo");


            NodeBaseInfo nodeBase = iNodeBaseInfo as NodeBaseInfo;

            m_ObjectId = nodeBase.m_ObjectId;
            m_Children = nodeBase.m_Children;
            m_UniqueId = nodeBase.m_UniqueId;
            m_HierarchyLevel = nodeBase.m_HierarchyLevel;
            m_Peripherie = nodeBase.m_Peripherie;
            m_IsIE = nodeBase.m_IsIE;
            m_SubstAddress = nodeBase.m_SubstAddress;

            m_DeviceItemType = nodeBase.m_DeviceItemType;
            m_Parent = nodeBase.m_Parent;
            if (m_Parent != null && m_Parent.NodeBase != null)
                m_ParentDnnId = m_Parent.NodeBase.DnnId;
            else
                m_ParentDnnId = -1;
            m_Subtype = subType;
            m_NodeBase = nodeBase.NodeBase;
            m_ToplevelNode = nodeBase.m_ToplevelNode;
            m_AssociactedComponent = null;

            m_xBehind300erCP = nodeBase.m_xBehind300erCP;
            m_ExpectedAdapterType = nodeBase.ExpectedAdapterType;
        }

        public AdapterType ExpectedAdapterType
        {
            set
            {
                m_ExpectedAdapterType = value;
            }
            get
            {
                return m_ExpectedAdapterType;
            }
        }

        /// <summary>
        /// Init NodeInfo
        /// </summary>
        public void Init(IRSENodeBase diagNode, INodeBaseInfo hostNodeBase, INodeBaseInfo parentNode)
        {
            // The two-argument Init runs first, so the node base is attached, and any export line
            // is built, before Parent is assigned here.
            Init(diagNode, hostNodeBase);
            Parent = parentNode;
            // When the parent has no node base, ParentDnnId keeps its earlier value.
            if (parentNode != null && parentNode.NodeBase != null)
                m_ParentDnnId = parentNode.NodeBase.DnnId;
            // The node adds itself to the parent's children without a duplicate check, so calling
            // Init twice with the same parent lists it twice.
            if (parentNode != null)
                parentNode.Children.Add(this);
        }

        public IRSEDeviceItemType DeviceItemType
        {
            get
            {
                return m_DeviceItemType;
            }
            set
            {
                m_DeviceItemType = value;
            }
        }

        public ISubtype Subtype
        {
            get
            {
                return m_Subtype;
            }
            set
            {
                m_Subtype = value;
            }
        }

        public bool IsIE
        {
            set { m_IsIE = value; }
            get { return m_IsIE; }
        }

        /// <summary>
        /// The object id is read lazily and cached. Before Init the node base is null, so
        /// GetObjectId throws ArgumentNullException. A null ObjectId is not cached and is read
        /// again on the next access.
        /// </summary>
        public string Id
        {
            get
            {
                if (m_ObjectId == null)
                {
                    m_ObjectId = GetObjectId(m_NodeBase);
                }
                return m_ObjectId;
            }
        }

        public Guid UniqueId
        {
            get
            {
                return m_UniqueId;
            }
        }

        public INodeBaseInfo Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }
        /// <summary>
        /// This is the live list, not a copy: callers add and remove children through it, as Init
        /// does on parent nodes.
        /// </summary>
        public List<INodeBaseInfo> Children
        {
            get
            {
                return m_Children;
            }
        }

        /// <summary>
        /// Returns -1 when no node base or no geo address is attached; SubSlot follows the same
        /// rule.
        /// </summary>
        public int Slot
        {
            get
            {
                int result = -1;
                if (m_NodeBase != null && m_NodeBase.GeoAddress != null)
                {
                    result = m_NodeBase.GeoAddress.SlotId;
                }
                return result;
            }
        }

        public int SubSlot
        {
            get
            {
                int result = -1;
                if (m_NodeBase != null && m_NodeBase.GeoAddress != null)
                {
                    result = m_NodeBase.GeoAddress.SubSlotId;
                }
                return result;
            }
        }

        public bool Behind300erCP
        {
            set { m_xBehind300erCP = value; }
            get { return m_xBehind300erCP; }
        }

        public int SubstAddress
        {
            set { m_SubstAddress = value; }
            get { return m_SubstAddress; }
        }

        public HierarchyLevel HierarchyLevel
        {
            set { m_HierarchyLevel = value; }
            get { return m_HierarchyLevel; }
        }

        public Peripherie Peripherie
        {
            set { m_Peripherie = value; }
            get { return m_Peripherie; }
        }

        /// <summary>
        /// Returns the top-level node handed to Init or to SetToplevelNode.
        /// </summary>
        public INodeBaseInfo HostNodeInfo
        {
            get
            {
                return m_ToplevelNode;
            }
        }

        public IRSENodeBase NodeBase
        {
            get
            {
                return m_NodeBase;
            }
        }

        /// <summary>
        /// Returns an empty string when the node has no parameters, and Id then caches it like any
        /// other value.
        /// </summary>
        public static string GetObjectId(IRSENodeBase nodeBase)
        {
            if (nodeBase == null)
                throw new ArgumentNullException("nodeBase");

            string id;
            if (nodeBase.NodeParameters != null)
                id = nodeBase.NodeParameters.ObjectId;
            else
                id = "";

            return id;
        }

        /// <summary>
        /// A null node gives null instead of an exception.
        /// </summary>
        public static INodeBaseInfo GetParent(INodeBaseInfo componentInfo)
        {
            INodeBaseInfo result = null;
            if (componentInfo != null)
            {
                result = componentInfo.Parent;
            }
            return result;
        }

        /// <summary>
        /// A not typed representation of this object
        /// </summary>
        public IComponent AssociatedComponent
        {
            get { return m_AssociactedComponent; }
            // A value may be set while the current one is still null. Once a non-null component is
            // stored, any further set throws.
            internal set
            {
                if (m_AssociactedComponent != null)
                    throw new InvalidOperationException("AssociatedComponent allready set.");

                m_AssociactedComponent = value;
            }
        }

        /// <summary>
        /// Returns null when no node base is attached or it has no geo address, and Init then skips
        /// copying Peripherie and HierarchyLevel.
        /// </summary>
        public IRSEGeoAddress GeoAddress
        {
            get
            {
                IRSEGeoAddress address;
                if (NodeBase != null && NodeBase.GeoAddress != null)
                    address = NodeBase.GeoAddress;
                else
                    address = null;

                return address;
            }
        }

        public string GetSdb3400TlvParameters()
        {
            return m_Sdb3400TlvParameters;
        }

        /// <summary>
        /// Produces text shaped as "id; type'; subtype'; ". It goes through Id, so before Init it
        /// throws just as Id does.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append(Id);
            str.Append("; ");

            str.Append(DeviceItemType);
            str.Append("'; ");

            str.Append(Subtype);
            str.Append("'; ");
            return str.ToString();
        }

        #region private methods

        /// <summary>
        /// A null node base throws. Without a geo address, Peripherie and HierarchyLevel keep their
        /// previous values, which are Undefined for a fresh node.
        /// </summary>
        public void Init(IRSENodeBase nodeBase, INodeBaseInfo toplevelNode)
        {
            if (nodeBase == null)
            {
                throw new ArgumentNullException("nodeBase");
            }
            m_NodeBase = nodeBase;
            m_ToplevelNode = toplevelNode;

            IRSEGeoAddress geo = GeoAddress;
            if (geo != null)
            {
                Peripherie = geo.Peripherie;
                HierarchyLevel = geo.HierarchyLevel;



            }

            // The flag is static, so it switches export on or off for every node at once.
            if (m_ExportToFile)
            {
                ExportToFile();
            }

        }

        /// <summary>
        /// Wandeln der Inhalte (NodeParameter, NodeTlvs) in eine Datei
        /// </summary>
        internal void ExportToFile()
        {

            WriteLineToFile(GetLineData());
        }

        public long ParentDnnId
        {
            get { return m_ParentDnnId; }
        }

        /// <summary>
        /// Fields are written in a fixed order, and absent references are written as the text
        /// "null". The id comes from the m_ObjectId field rather than from Id, so it reads "null"
        /// unless Id was read earlier.
        /// </summary>
        public string GetLineData()
        {
            string strDeviceItem, strSubType, strIdTopLevelNode, strAssociatedComponent, strNodeBase, strId, strChildCount, strParentDnnId;

            if (m_DeviceItemType != null)
            {
                strDeviceItem = m_DeviceItemType.AttributeValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                strDeviceItem = "null";
            }
            if (m_ObjectId != null)
            {
                strId = GetString(m_ObjectId);
            }
            else
            {
                strId = "null";
            }
            if (m_Children != null)
            {
                strChildCount = m_Children.Count.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                strChildCount = "null";
            }

            if (m_Parent != null && m_Parent.NodeBase != null)
            {
                strParentDnnId = m_Parent.NodeBase.DnnId.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                strParentDnnId = "null";
            }
            if (m_Subtype != null)
            {
                strSubType = m_Subtype.ToString();
            }
            else
            {
                strSubType = "null";
            }
            if (m_ToplevelNode != null && m_ToplevelNode.NodeBase != null)
            {
                strIdTopLevelNode = m_ToplevelNode.NodeBase.DnnId.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                strIdTopLevelNode = "null";
            }
            if (m_AssociactedComponent != null)
            {
                // The associated component and the node base add their own line data, embedded
                // inside this line.
                strAssociatedComponent = m_AssociactedComponent.GetLineData();
            }
            else
            {
                strAssociatedComponent = "null";
            }
            if (m_NodeBase != null)
            {
                strNodeBase = m_NodeBase.GetLineData();
            }
            else
            {
                // SubstAddress is followed by no separator in the result, and this fallback
                // supplies the leading ';' itself. The final ';' then makes the tail ";null;;".
                strNodeBase = ";null;";
            }

            return strDeviceItem + ";" +
                        strId + ";" +
                        strChildCount + ";" +
                        strParentDnnId + ";" +
                        strSubType + ";" +
                        m_UniqueId.ToString() + ";" +
                        ((int)m_HierarchyLevel).ToString() + ";" +
                        ((int)m_Peripherie).ToString() + ";" +
                        strIdTopLevelNode + ";" +
                        strAssociatedComponent + ";" +
                        m_xBehind300erCP.ToString(CultureInfo.InvariantCulture) + ";" +
                        m_IsIE.ToString(CultureInfo.InvariantCulture) + ";" +
                        m_SubstAddress.ToString() +
                        strNodeBase + ";";
        }

        /// <summary>
        /// A null string is written as "null"; any other text has its ESC and ';' characters
        /// masked.
        /// </summary>
        internal static string GetString(string sText)
        {
            string sRet;
            if (sText == null)
            {
                sRet = "null";
            }
            else
            {
                sRet = ReplaceMaskChar(sText);
            }

            return sRet;
        }


        /// <summary>
        /// Every ESC character (27) becomes ESC followed by 'M', and RemoveSemicolon then turns
        /// every ';' into ESC followed by 'N'. The result holds no ';', and each ESC starts a
        /// two-character code. ESC is masked first; masking it afterwards would also mask the ESC
        /// just inserted for each ';'. Example: "a;b" becomes "a" ESC "Nb", and "a" ESC "b" becomes
        /// "a" ESC "Mb".
        /// </summary>
        internal static string ReplaceMaskChar(string sText)
        {
            int nIdx;
            string sMask, sString;

            sMask = "" + (char)27 + "M";
            sString = sText;
            nIdx = 0;
            do
            {
                nIdx = sString.IndexOf((char)27, nIdx);
                if (nIdx == 0)
                {
                    sString = sMask + sString.Substring(1);
                    // The search resumes after the inserted two-character mask, so its own ESC is
                    // not matched again. IndexOf returning -1 ends the loop, even when the mask
                    // sits at the end of the string.
                    nIdx = 2;
                }
                else if (nIdx > 0)
                {
                    sString = sString.Substring(0, nIdx) + sMask + sString.Substring(nIdx + 1);
                    nIdx = nIdx + 2;
                }
            } while (nIdx >= 0);

            return (RemoveSemicolon(sString));
        }

        internal static string RemoveSemicolon(string sText)
        {
            int nIdx;
            string sMask, sString;

            sMask = "" + (char)27 + "N";
            sString = sText;
            nIdx = 0;
            do
            {
                // This is the same loop as in ReplaceMaskChar, searching for ';' (59) and
                // inserting the 'N' mask.
                nIdx = sString.IndexOf((char)59, nIdx);
                if (nIdx == 0)
                {
                    sString = sMask + sString.Substring(1);
                    nIdx = 2;
                }
                else if (nIdx > 0)
                {
                    sString = sString.Substring(0, nIdx) + sMask + sString.Substring(nIdx + 1);
                    nIdx = nIdx + 2;
                }
            } while (nIdx >= 0);

            return (sString);
        }

        /// <summary>
        /// Writes the specified single line text to file.
        /// </summary>
        /// <param name="sText">The text.</param>
        private static void WriteLineToFile(string sText)
        {
            // The export file is opened, appended to and closed again for each line, and
            // File.AppendText creates it if absent.
            using (StreamWriter w = File.AppendText(ExportFileName))
            {
                w.WriteLine(sText);
            }
        }

        internal void WriteNewLineToFile()
        {
            using (StreamWriter w = File.AppendText(ExportFileName))
            {
                w.WriteLine();
            }
        }

        /// <summary>
        /// Only the top-level reference is replaced. Init does not run again, so Peripherie and
        /// HierarchyLevel stay as they were.
        /// </summary>
        public void SetToplevelNode(INodeBaseInfo toplevelNode)
        {
            m_ToplevelNode = toplevelNode;
        }

        /// <summary>
        /// Finds the module container by walking up the tree. A parent at HardwareConfigDevice
        /// level gives its component directly; otherwise the grandparent's component is tried, then
        /// the great-grandparent's. Example: node, then A, B, C above it, where only C's component
        /// is a container: A is not at that level and B's cast gives null, so C's is returned.
        /// </summary>
        public IModuleContainer GetContainer()
        {
            IModuleContainer parent = null;
            INodeBaseInfo para = this.Parent;
            if (para != null)
            {
                if (para.HierarchyLevel == HierarchyLevel.HardwareConfigDevice)
                {
                    parent = para.AssociatedComponent as IModuleContainer;
                }
                else
                {
                    var sdbTarget = para.Parent;
                    if (sdbTarget != null)
                    {
                        parent = sdbTarget.AssociatedComponent as IModuleContainer;
                        if (parent == null)
                        {
                            sdbTarget = sdbTarget.Parent;
                            if (sdbTarget != null)
                            {
                                parent = sdbTarget.AssociatedComponent as IModuleContainer;
                            }
                        }
                    }
                }
            }
            // RseHelper.Assert receives false when none of the checked levels yields a container,
            // and parent is returned as it is.
            RseHelper.Assert(parent != null, "Component has no Container.");
            return parent;
        }

        /// <summary>
        /// This is a fixed absolute path used by every export, independent of where the assembly
        /// lives.
        /// </summary>
        const string exportFileName = "D:/RSEOutput/DNNGraphImportExport/NodeBaseInfo.dat";
        internal static string ExportFileName
        {
            get
            {
                return exportFileName;
            }
        }

        /// <summary>
        /// The flag starts as false, so no node writes export lines until code sets it.
        /// </summary>
        internal static bool m_ExportToFile = false;
        #endregion

        private IRSEDeviceItemType m_DeviceItemType;
        private string m_ObjectId;
        private INodeBaseInfo m_Parent;
        private ISubtype m_Subtype;
        private Guid m_UniqueId;
        private HierarchyLevel m_HierarchyLevel;
        private Peripherie m_Peripherie;
        private IRSENodeBase m_NodeBase;
        private INodeBaseInfo m_ToplevelNode;
        private IComponent m_AssociactedComponent;
        private bool m_xBehind300erCP;
        private bool m_IsIE;
        private int m_SubstAddress;
        private long m_ParentDnnId;
        private AdapterType m_ExpectedAdapterType;
        /// <summary>
        /// The list is created here and again in the default constructor, and the copy constructors
        /// replace it with the source's list.
        /// </summary>
        private List<INodeBaseInfo> m_Children = new List<INodeBaseInfo>();
        private string m_Sdb3400TlvParameters = "";
    }
}
