/*
 * Answers the OPC UA questions for an instance data block. It reads the DB's OPC UA flag once,
 * scans the interface for a pair of server-method members, and maps each member's HMI
 * accessibility to OPC UA accessibility.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckDataBlockDataProviderInstanceDb : IOpcUaCheckDataBlockDataProvider
    {
        private readonly IPlusDataBlock m_PlusDataBlock;

        public OpcUaCheckDataBlockDataProviderInstanceDb(IPlusDataBlock plusDataBlock)
        {
            m_PlusDataBlock = plusDataBlock ?? throw new System.ArgumentNullException("plusDataBlock");
            AccessibleFromOpcUa = plusDataBlock.DBAccessibleFromOPCUA;
        }

        public bool AccessibleFromOpcUa { get; }

        public bool HasOpcUaMethod
        {
            get
            {
                // These flags remember which of the two server-method types has been seen so far.
                // The result is true as soon as the second kind appears, in either order.
                bool preReceived = false;
                bool postReceived = false;

                const ViewElements viewElements = ViewElements.StartValues | ViewElements.Misc;
                // Only start values and misc elements are requested here, which is enough to read
                // each member's type.
                IMemberStructuralView memberView = m_PlusDataBlock.BlockInterface.CreateStructuralView(viewElements);
                foreach (var member in memberView)
                {
                    var memberTypeData = member.TypeData;
                    // check for server method pre/post
                    if (memberTypeData.IsArray)
                    {
                        // An array member counts by its element type, so an array of the pre or
                        // post type is treated like a single member of that type.
                        memberTypeData = memberTypeData.ElementType;
                    }

                    string typeDataName = memberTypeData.DisplayName;
                    // Trace: members [Pre, Int, Post] set preReceived at Pre, and Post then
                    // returns true. Members [Pre, Pre] only set the same flag twice, so the result
                    // is false.
                    if (typeDataName.Equals("OPC_UA_ServerMethodPre"))
                    {
                        if (postReceived)
                        {
                            return true;
                        }

                        preReceived = true;
                        // A name that matched the pre type cannot match the post type, so the
                        // second comparison is skipped.
                        continue;
                    }

                    if (typeDataName.Equals("OPC_UA_ServerMethodPost"))
                    {
                        if (preReceived)
                        {
                            return true;
                        }

                        postReceived = true;
                    }
                }

                // Reached when the interface lacks either the pre or the post type, including an
                // empty interface.
                return false;
            }
        }

        public IEnumerable<OpcUaCheckInterfaceMemberData> InterfaceMembers
        {
            get
            {
                // Unlike the global-DB provider, this view also requests array elements. A fresh
                // view is built on each read, and projection is deferred until enumeration.
                const ViewElements viewElements = ViewElements.StartValues | ViewElements.Structure | ViewElements.Array;
                IMemberStructuralView memberView = m_PlusDataBlock.BlockInterface.CreateStructuralView(viewElements);
                return memberView.Select(member => new OpcUaCheckInterfaceMemberData(member.IsHmiAccessible));
            }
        }
    }
}
