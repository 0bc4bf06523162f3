namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    using System;

    /// <summary>
    /// Adds a check to the consistency check of an Ethernet node; findings go to the callback as
    /// message id and text.
    /// </summary>
    public interface INodeIEConsistencyCheckExtension
    {
        void OnConsistencyCheck(INodeIE node, Action<string, string> logCallback);
    }
}
