/*
 * Holds fixed tables of attribute descriptors grouped by hardware kind: CPU, communication
 * processor, PROFINET node, PROFINET interface submodule and PROFIBUS/MPI node. Each entry names a
 * source attribute, the target attribute it maps to (the same name unless one is given), its data
 * type as a type-name string, and two flags for submodule lookup and bus-address update. The CPU
 * table is an instance list created with each holder, while the other tables are built fresh by
 * static methods on every call. Which AttributeDetails constructor runs depends on the argument
 * types, so entries that look alike can differ only by a string or a bool in the third position.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants
{
    /// <summary>
    /// This class is used to mantain all the harcoaded attributes  
    /// </summary>
    internal class AttributeHolder
    {
        /// <summary>
        /// Cpu attributes
        /// </summary>
        private IList<AttributeDetails> m_CpuAttributes = new List<AttributeDetails>
        {
            new AttributeDetails("Subtype", "SubtypeSubstitute", "System.String"),
            new AttributeDetails("Name","ProxySource","System.String"),
            new AttributeDetails("OrderNumber", "System.String"),    
            new AttributeDetails("FwVersion", "System.String"),      
            new AttributeDetails("ConnCapablePartner","System.UInt32"), 
            new AttributeDetails("PositionNumber", "System.Int32"),
            new AttributeDetails("AddressScope","System.String"),   
            new AttributeDetails("SupportsAddressingByRuntimeIdentifier", "System.Boolean"),  
            new AttributeDetails("AddressTarget", "System.String"),  
            new AttributeDetails("EnablePutGetConnections","System.Boolean"),      
            new AttributeDetails("DeviceItemFeatures","System.Int64"),   
            new AttributeDetails("RoutingCanDoRouting", "System.Boolean"),   
            new AttributeDetails("RoutingNodeSearchStrategy", "System.String"),   
            new AttributeDetails("EnableAlarmTextsTransmission","System.Boolean")
        };

        /// <summary>
        /// Cpu Attributes 
        /// </summary>
        internal IList<AttributeDetails> CpuAttributes
        {
            // Returns the same list object on every call for a given holder, so any change a
            // caller makes is seen by later readers of that holder. Subtype maps to
            // SubtypeSubstitute and Name maps to ProxySource, while all other entries keep their
            // own names.
            get { return m_CpuAttributes; }
        }
        /// <summary>
        /// CP attributes
        /// </summary>
        internal static IList<AttributeDetails> GetCpAttributes()
        {
            // Each call returns a new list. The last two entries use the four-argument constructor
            // with isSearchInSubmodule set, and DPMasterMode is written to DPMasterModeSubstitute.
            return new List<AttributeDetails>()
            {
                new AttributeDetails("Subtype","SubtypeSubstitute","System.String"),
                new AttributeDetails("OrderNumber","System.String"),
                new AttributeDetails("FwVersion","System.String"),
                new AttributeDetails("DeviceItemFeatures","System.Int64"),
                new AttributeDetails("RoutingCanDoRouting", "System.Boolean"), 
                new AttributeDetails("RoutingNodeSearchStrategy", "System.String"),
                new AttributeDetails("BrowsingParameters", "System.Int64"),
                new AttributeDetails("InvariantTypeName", "System.String"),
                new AttributeDetails("DPMasterMode","DPMasterModeSubstitute","System.UInt32",true),
                new AttributeDetails("OperationTestCommissioningRouting","OperationTestCommissioningRouting","System.UInt32",true)
            };
        }

        /// <summary>
        /// ProfiNet Node attributes
        /// </summary>
        internal static IList<AttributeDetails> GetPnNodeAttributes()
        {
            // A trailing true selects the (source, type, isUpdateBusAddresses) constructor, which
            // marks the IP address, default-router, subnet-mask, IP-configuration and
            // cluster-address entries. The last entry maps PnNameOfStationVirtual onto the same
            // target as the earlier PnNameOfStation entry.
            return new List<AttributeDetails>()
            {
                new AttributeDetails("NodeIPProtocolUsed","System.Boolean"),
                new AttributeDetails("NodeIPAddress","System.Int64",true),
                new AttributeDetails("NodeMacAddress","System.Int64"),
                new AttributeDetails("NodeIPDefaultRouterAddressUsed","System.Boolean",true),
                new AttributeDetails("NodeMacProtocolUsed","System.Boolean"),
                new AttributeDetails("PnPnIpSuiteViaOtherPath","System.Boolean"),
                new AttributeDetails("NodeIPConfiguration","System.Int32",true),
                new AttributeDetails("NodeFeatures","System.Int64"),
                new AttributeDetails("NodeIPDefaultRouterAddress","System.Int64",true),
                new AttributeDetails("NodeIPSubnetMask","System.Int64",true),
                new AttributeDetails("PnNameOfStation","System.String"),
                new AttributeDetails("PnPnNoSViaOtherPath","System.Boolean"),
                new AttributeDetails("NodeClusterID","System.Int32"),
                new AttributeDetails("NodeClusterIPAddress","System.Int64",true),
                new AttributeDetails("NodeClusterIPSubnetMask","System.Int64",true),
                new AttributeDetails("NodeClusterUsed","System.Boolean"),
                new AttributeDetails("PnNameOfStationVirtual","PnNameOfStation","System.String")
            };
        }

        /// <summary>
        /// Attributes of SubModule for ProfiNet node
        /// </summary>
        internal static IList<AttributeDetails> GetPnSubModuleAttributes()
        {
            // Every entry keeps its own name as target and has both flags false. InvariantTypeName
            // also appears in the CP table.
            return new List<AttributeDetails>()
            {
                new AttributeDetails("DynamicIPConfiguration","System.Int32"),
                new AttributeDetails("UseIPProtocol","System.String"),
                new AttributeDetails("InvariantTypeName","System.String"),
                new AttributeDetails("PnClusterIPDifferentSubnetSupported","System.Boolean"),
                new AttributeDetails("PnClusterIPSupported","System.Boolean")
            };
        }

        /// <summary>
        /// ProfiBus Node attributes
        /// </summary>
        internal static IList<AttributeDetails> GetPbMpiNodeAttributes()
        {
            // All entries use two strings only, so none is searched in a submodule or flagged for
            // bus addresses. NodeFeatures also appears in the PROFINET node table.
            return new List<AttributeDetails>()
            {
                new AttributeDetails("NodeAlternativeTypes","System.String"),
                new AttributeDetails("NodePBMpiAddress","System.Byte"),
                new AttributeDetails("NodeFeatures","System.Int64"),
                new AttributeDetails("NodePartylineBaudrate","System.Byte"),
                new AttributeDetails("NodePartylineHsa","System.Byte")
            };
        }
    }
}
