namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>The node types of an interface the redundant OPC server asks for (its nodes on an Industrial Ethernet subnet).</summary>
    internal static class ConfigSubTypeEnum
    {
        /// <summary>The node of an interface on an Industrial Ethernet subnet (node type 3).</summary>
        internal const int SubnetItf = 3;

        /// <summary>The Ethernet node of an interface (the same node type).</summary>
        internal const int Itf = SubnetItf;
    }
}
