using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Interface for serialization of <IFLDNet/>.
    /// The serialization logic is not part of <IFLDNet/>
    /// to achieve dedicated maintainability of this feature.
    /// </summary>
    internal interface IFLDNetSerialization
    {
        /// <summary>
        /// <IFLDNet/> which serialization is handled by <IFLDNetSerialization/>.
        /// </summary>
        IFLDNet Net
        {
            get;
        }

        /// <summary>
        /// Each Read and Write overload has a Try counterpart returning an ISerializationResult;
        /// use the Try form when the caller must handle failure itself.
        /// </summary>
        void ReadXmlFromCompileUnit();

        /// <summary>
        /// Reads the network from an XML string; the XmlDocument and XmlReader overloads read the
        /// same content from other sources.
        /// </summary>
        void ReadXml(string strXml);

        void ReadXml(XmlDocument xmlDocument);

        void ReadXml(XmlReader xmlReader);

        /// <summary>
        /// A null version leaves the choice of the written XML format to the implementation.
        /// </summary>
        void WriteXmlToCompileUnit(System.Version version = null);

        void WriteXml(XmlWriter writer, System.Version version = null);

        /// <summary>
        /// Returns the XML as a string instead of writing it to a writer or to the compile unit.
        /// </summary>
        string WriteXml(System.Version version = null);

        ISerializationResult TryReadXmlFromCompileUnit();

        ISerializationResult TryReadXml(string strXml);

        ISerializationResult TryReadXml(XmlDocument xmlDocument);

        ISerializationResult TryReadXml(XmlReader xmlReader);

        ISerializationResult TryWriteXmlToCompileUnit(System.Version version = null);

        ISerializationResult TryWriteXml(XmlWriter writer, System.Version version = null);

        /// <summary>
        /// On success xmlString holds the written XML; check the result before using it.
        /// </summary>
        ISerializationResult TryWriteXml(out string xmlString, System.Version version = null);

        /// <summary>
        /// Logs the message to the automation log containing CompileUnit and Network identification.
        /// </summary>
        void LogMessageForInvalidXml();
        /// <summary>
        /// The logMessage flag decides whether LogMessageForInvalidXml is also called while the
        /// network source is replaced.
        /// </summary>
        void ReplaceNetworkSourceWithUncompileableFLDSource(bool logMessage);

        /// <summary>
        /// Returns the exchange content and hands back any errors through errorFeedback; check it
        /// before using the content.
        /// </summary>
        IExchangeFLDContentCurrent CopyTo(System.Version readFLDXmlVersion, SerializationSzenario scenario, out IErrorFeedback errorFeedback);

        /// <summary>
        /// Fills a visitor the caller already created; the boolean result reports success and
        /// details go into errorFeedback.
        /// </summary>
        bool CopyTo(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario);

        bool CopyToFLG(IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor, SerializationSzenario scenario);

        IExchangeFLDContentForFLG CopyToFLG(System.Version readFLDXmlVersion, out IErrorFeedbackForFLG errorFeedback, SerializationSzenario scenario);

        /// <summary>
        /// Writes content of FLD-net to FLG-XML.
        /// </summary>
        /// <param name="destFLG">Copy to this FLG-XML.</param>
        /// <returns>True if successful.</returns>
        bool CopyToFLGContent(IFLGContent destFLG);

        /// <summary>
        /// Reads content of FLG-XML file into FLD-Net.
        /// </summary>
        /// <param name="sourceFLG">source FLG-XML to copy from.</param>
        bool CopyFromFLGContent(IFLGContent sourceFLG);
    }
}
