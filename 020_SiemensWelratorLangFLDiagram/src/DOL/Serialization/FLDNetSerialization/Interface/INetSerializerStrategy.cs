/*
 * Declares the work a serializer strategy does for an FLD net: reading and writing the net XML,
 * copying net content into current-format and FLG exchange objects, creating error feedback, and
 * copying to and from FLG content. It matches INetSerializer member for member, except that CopyTo
 * with a net writer, CopyToFLGContent and CopyFromFLGContent take an explicit readFLDXmlVersion
 * here, so the version to read is fixed by the caller.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface
{
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
    interface INetSerializerStrategy
    {
        #region XML I/O
        ISerializationResult ReadXml(XmlReader reader, FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario);

        ISerializationResult WriteXml(FactoryMethodForNetReader factoryMethodForNetReader, XmlWriter writer, Version version, SerializationSzenario szenario);
        #endregion

        #region Direct copy
        /// <summary>
        /// Unlike INetSerializer.CopyTo, the version of the data to read is passed in, and the
        /// error feedback comes back through the out parameter.
        /// </summary>
        IExchangeFLDContentCurrent CopyTo(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario scenario, out IErrorFeedback errorFeedback);

        bool CopyTo(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario);

        bool CopyToFLG(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor, SerializationSzenario scenario);

        IExchangeFLDContentForFLG CopyToFLG(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, out IErrorFeedbackForFLG errorFeedback, SerializationSzenario scenario);

        IErrorFeedback GetNewErrorFeedback();
        #endregion

        bool CopyToFLGContent(Version readFLDXmlVersion, FactoryMethodForNetReader factoryMethodForNetReader, IFLGContent destFLG);

        bool CopyFromFLGContent(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, IFLGContent sourceFLG);
    }
}
