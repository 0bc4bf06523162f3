namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    /// <summary>
    /// Creates the elements and nodes of the F-parameter print tree.
    /// </summary>
    public interface IFailsafePrintServer
    {
        IPrintElement CreatePrintElement(string printId, string key, string val);

        IPrintElement CreatePrintElement(string printId, string key, string val, object obj);

        IPrintNode CreatePrintNode(string printNodeType);

        IPrintNode CreatePrintNode(string printNodeType, string printNodeId);
    }
}
