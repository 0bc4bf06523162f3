using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface
{
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
    /// <summary>
    /// This enum indicates who is using the serializer.
    /// 
    /// It is necessary, because it is planned that the same FLD element (= INetSerializer interface) can be 
    /// used by different clients. But every client has to differently deal with potential errors. 
    /// </summary>
    enum SerializationSzenario
    {
        /// <summary>
        /// Szenario used by FLG (the graphical editor).
        /// 
        /// FLG does not want to react on error feedback from the serializer. If possible the serializer should 
        /// return in this scenario.
        /// </summary>
        Default,

        /// <summary>
        /// Szenario used by Openness.
        /// 
        /// Openness requires that potential errors are reported to the caller.
        /// </summary>
        Openness,

        /// <summary>
        /// Szenario (of Byzantine's?) used by FLG
        /// 
        /// FLG does not want to react on error feedback from the serializer. The serializer should not return in 
        /// this scenario, even in cases where serialization is broken.
        /// </summary>
        FLG,

        /// <summary>
        /// Szenario when tia project is upgraded
        /// 
        /// Upgrade does not accept any errors occuring during upgrade
        /// </summary>
        Upgrade,

        /// <summary>
        /// Scenario for copying a net. Callers that switch on the scenario have to handle this
        /// value as well as the documented ones.
        /// </summary>
        CopyNet,

        /// <summary>
        /// Scenario for use with synthetic tests and text parser output
        /// </summary>
        TextFLD,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        EOM = 6,
    }

    /// <summary>
    /// INetSerializer represents serialization methods and upgrade algorithms for the FLDiagram FLD element.
    /// 
    /// The xmlReader method expects an XmlReader that is one position before the "FlgNet" node.
    /// Similiar the xmlWriter method expects an XmlWriter that is one position before a "FlgNet" node.
    /// That means, method do not handle the start/end conditions of a FlgNet node.
    /// 
    /// 1) Why?
    /// 
    ///     Originally FLD was handled as "TaskData" and not as "TaskBase". That means before FLD code was directly copied
    ///     into a standard block (FC, FB, OB) it was saved as xml content. At that time this interface worked on XmlReader 
    ///     and not as it does today directly on a "ExchangeFLDContentCurrent".
    ///		
    ///	    To stay on the safe side these interfaces still expect an XmlReader.
    ///	
    /// 2) "ExchangeFLDContentCurrent"?
    /// 
    ///     This is the current format of the FLD XML.
    ///     
    /// This interface is used by FLD (existing elements), Openness (GetCompileUnitXml) and FLD Byzantine's (FlgContent).
    /// </summary>
    interface INetSerializer
    {
        #region XML I/0

        /// <summary>
        /// Creates a net object from a FLD specific XML. 
        /// 
        /// A serialization is done that checks for errors in the XML. If an error occurs a
        /// feedback object is created that can be later used to guide the user through the repair phase.
        /// </summary>
        /// <param name="xmlReader">A XmlReader of type string that supplies the XML that has to be parsed.</param>
        /// <param name="factoryMethodForNetWriter">A factory method to create a net writer.</param>
        /// <param name="contentHasBeenChanged">A method that is provided by the caller so that the serializer
        ///                                     can notify whether the net content has been changed.</param>
        /// <returns>A serialization result. User can check for errors and ask for information about the
        ///          errors.
        ///          If the result is OK (serializationResult.Success) a special treatment depending on the
        ///          scenario data is required.</returns>
        ISerializationResult TryReadXml(XmlReader xmlReader, FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario = SerializationSzenario.Default);

        /// <summary>
        /// Writes a valid net XML, that was previously created by XML reader, to a method provided XmlWriter.
        /// 
        /// If the serialization result can not be set to OK a valid net XML is not written.
        /// </summary>
        /// <param name="factoryMethodForNetReader">A factory method to create a net reader for reading the XML.</param>
        /// <param name="version">The version of the net XML that should be written.</param>
        /// <param name="xmlWriter">The method provided XmlWriter to write the net XML.</param>
        /// <returns>A serialization result. A result of OK indicates a valid net content.</returns>
        ISerializationResult TryWriteXml(FactoryMethodForNetReader factoryMethodForNetReader, XmlWriter xmlWriter, Version version, SerializationSzenario szenario = SerializationSzenario.Default);
        #endregion

        #region Direct copy
        /// <summary>
        /// Copies the FLD specific information to a client provided "IExchangeFLDContentCurrent object.
        ///
        /// If an error occurs a feedback object is created that can be later used to guide the user
        /// through the repair phase.
        ///
        /// If the VisitorNetStructev object is not defined an InvalidOperationException will be raised.
        /// </summary>
        /// <param name="factoryMethodForNetWriter">A factory method to create a net writer.</param>
        /// <param name="errorFeedback">A error feedback object that is filled with errors.</param>
        /// <returns></returns>
        IExchangeFLDContentCurrent CopyTo(FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario scenario, out IErrorFeedback errorFeedback);

        /// <summary>
        /// Copies the FLD specific information to a client provided "IExchangeFLDContentCurrent object.
        ///
        /// If the VisitorNetStructev object is not defined an InvalidOperationException will be raised.
        /// </summary>
        /// <param name="factoryMethodForNetReader">A factory method to create a net reader.</param>
        /// <param name="errorFeedback">A feedback object to receive errors.</param>
        /// <param name="netVisitor">The "IExchangeFLDContentCurrent" object that receivs the FLD information.</param>
        /// <param name="scenario">The scenario the serializer is using.</param>
        /// <returns></returns>
        bool CopyTo(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario);

        /// <summary>
        /// Copies the FLD specific information to a client provided "IExchangeFLDContentForFLG object.
        ///
        /// If an error occurs a feedback object is created that can be later used to guide the user
        /// through the repair phase.
        ///
        /// If the IExchangeFLDContentForFLG object is not defined an InvalidOperationException will be raised.
        /// </summary>
        /// <param name="factoryMethodForNetReader"></param>
        /// <param name="errorFeedback"></param>
        /// <param name="netVisitor"></param>
        /// <param name="scenario"></param>
        /// <returns></returns>
        bool CopyToFLG(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor, SerializationSzenario scenario);

        /// <summary>
        /// Copies the FLD specific information to a client provided "IExchangeFLDContentForFLG object.
        ///
        /// If an error occurs a feedback object is created that can be later used to guide the user
        /// through the repair phase.
        ///
        /// If the IExchangeFLDContentForFLG object is not defined an InvalidOperationException will be raised.
        /// </summary>
        /// <param name="readFLDXmlVersion">The version of the data that should be read.</param>
        /// <param name="factoryMethodForNetWriter"></param>
        /// <param name="errorFeedback"></param>
        /// <param name="scenario"></param>
        /// <returns></returns>
        IExchangeFLDContentForFLG CopyToFLG(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, out IErrorFeedbackForFLG errorFeedback, SerializationSzenario scenario);

        /// <summary>
        /// Get an instance an error feedback.
        /// </summary>
        /// <returns>IErrorFeedback</returns>
        IErrorFeedback GetNewErrorFeedback();
        #endregion

        /// <summary>
        /// Returns the version the write methods produce when no other version is requested, so
        /// callers can pass it to TryWriteXml.
        /// </summary>
        Version GetXmlVersionForWrite();

        /// <summary>
        /// Copies the net into the given FLG content. The return value reports whether the copy
        /// succeeded.
        /// </summary>
        bool CopyToFLGContent(FactoryMethodForNetReader factoryMethodForNetReader, IFLGContent destFLG);
        /// <summary>
        /// Fills the net from the given FLG content. The return value reports whether the copy
        /// succeeded.
        /// </summary>
        bool CopyFromFLGContent(FactoryMethodForNetWriter factoryMethodForNetWriter, IFLGContent sourceFLG);
    }
}
