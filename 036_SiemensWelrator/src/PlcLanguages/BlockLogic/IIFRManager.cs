namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Interface for setting and getting an IFR-Actor.
    /// </summary>
    public interface IIFRManager
    {
        /// <summary>
        /// The network and ident xml-content is written to the stream
        /// </summary>
        void WriteIFR(XmlWriter writer);

        /// <summary>
        /// Creates the actors from the xml-content. After that
        /// and updates the idents always ascynchronous.
        /// </summary>
        /// <param name="netXml"></param>
        /// <param name="debugInfoXml"></param>
        /// <param name="mergedIdents"></param>
        bool SetIFR(string netXml, string debugInfoXml, IList<OperandUpdateInfo> mergedIdents);
    }
}
