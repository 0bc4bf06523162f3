namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    /// <summary>
    /// A node of the print tree ("Master", "Slave", "Module", "Channel" ...) with its elements and child nodes.
    /// </summary>
    public interface IPrintNode : IPrintMap
    {
        void AddPrintNode(IPrintNode node);

        IPrintNode[] GetChildPrintNodes();

        IPrintNode GetParentPrintNode();

        string Id { get; }

        int CreationNumber { get; set; }

        IPrintNode[] Children { get; }

        IPrintNode Parent { get; }

        string Type { get; }
    }
}
