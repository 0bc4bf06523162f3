using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG
{
    /// <summary>
    /// object for serialize the FLD net
    /// </summary>
    /// <remarks>
    /// object should not be shared as there may be state versions
    /// create a new one for each serialization batch
    /// </remarks>
    public interface IFLGNetSerializer
    {
        /// <summary>
        /// attempt to read the given xml stream
        /// </summary>
        /// <param name="xmlReader">for reading xml</param>
        /// <param name="factoryMethodForNetWriter">factory method for custom xml writer side implementation</param>
        /// <returns>serialization result</returns>
        ISerializationResultForFLG TryReadXml(XmlReader xmlReader, FactoryMethodForNetWriterType factoryMethodForNetWriter);

        /// <summary>
        /// attempt to write the xml stream
        /// </summary>
        /// <param name="factoryMethodForNetReader">factory method for custom xml reader side implementation</param>
        /// <param name="xmlWriter">for writing xml</param>
        /// <param name="version">xml xrsion to be written, supported versions are 13, 5, 4, 3</param>
        /// <returns>serialization result</returns>
        ISerializationResultForFLG TryWriteXml(FactoryMethodForNetReaderType factoryMethodForNetReader, XmlWriter xmlWriter, Version version = null);

        /// <summary>
        /// factory method for IErrorFeedbackForFLG object
        /// </summary>
        /// <returns>the new object</returns>
        IErrorFeedbackForFLG GetNewErrorFeedback();

        /// <summary>
        /// a method to retrieve the version of the Current FLD that will be the current API version
        /// </summary>
        /// <returns>xmlVersion required to write the Xml</returns>
        Version GetXmlVersionForWrite();
    }
}
