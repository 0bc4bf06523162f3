using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetReader.Current;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
// ReSharper disable FormatStringProblem

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl
{
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
    /// <summary>
    ///  Behandelt das Lesen und Schreiben von Xml zur CompileUnit und dem FLDNet.
    ///  (Erzeugt eine Instanz von NetWriter beim lesen, bzw. eine Instanz von NetReader beim schreiben.)
    /// </summary>
    internal class FLDNetSerialization : IFLDNetSerialization
    {
        /// <summary>
        /// Das aktuell zu bearbeitende FLDNet.
        /// </summary>
        private IFLDNet m_Net;

        /// <summary>
        /// Factory
        /// </summary>
        private Func<INetSerializer> m_NetSerializerFactory;

        /// <summary>
        /// Ctor
        /// </summary>
        public FLDNetSerialization(IFLDNet net, Func<INetSerializer> netSerializerFactory)
        {
            // Both dependencies are required; every call later goes through the net's Dependency
            // and the factory, so failing here keeps those calls from meeting a null.
            if (net == null) throw new ArgumentNullException("net");
            if (netSerializerFactory == null) throw new ArgumentNullException("netSerializerFactory");
            m_Net = net;
            m_NetSerializerFactory = netSerializerFactory;
        }

        /// <summary>
        /// Die Compile unit in der wir gerade stecken.
        /// </summary>
        private ICompileUnit CompileUnit { get { return Net.Dependency.CompileUnit; } }

        /// <summary>
        /// Container in dem der FlG liegt
        /// </summary>
        private IBlock ParentBlock { get { return Net.Dependency.Parent; } }

        /// <summary>
        /// Wird für die Serialisierung benötigt.
        /// </summary>
        private IIdentManager IdentManager { get { return Net.Dependency.IdentManager; } }

        private IErrorLogger ErrorLogger { get { return Net.Dependency.ErrorLogger; } }

        /// <summary>
        /// Das FL-Network um das es grade geht.
        /// </summary>
        public IFLDNet Net { get { return m_Net; } }
        #region Private Methods

        /// <summary>
        /// Each operation asks the factory for a fresh serializer, so no serializer state is shared
        /// between a read, a write or a copy.
        /// </summary>
        private INetSerializer GetNewFldNetSerializerInstance()
        {
            return m_NetSerializerFactory.Invoke();
        }

        /// <summary>
        /// Turns a failed result into an exception for the throwing variants; a successful result
        /// passes through without effect, and a null result is an argument error.
        /// </summary>
        private void ThrowNewFLDNetSerializationExceptionOnError(ISerializationResult result)
        {
            if (result == null) throw new ArgumentNullException("result");
            if (true == result.Error)
            {
                throw new FLDNetSerializationException("Additional information:\r\n" + result.GetErrorMessageForDebugging());
            }
        }

        /// <summary>
        /// Matches the writer factory delegate the serializer calls while reading: the created
        /// writer fills this net from the exchange content, using the version found in the read
        /// XML.
        /// </summary>
        private IExchangeFLDContentCurrent FactoryMethodForNetWriter(IErrorFeedback errorFeedback, Version readFLDXmlVersion,
            SerializationSzenario scenario)
        {
            IExchangeFLDContentCurrent result = FLDWriter.Create(m_Net, errorFeedback, readFLDXmlVersion, scenario);
            return result;
        }

        /// <summary>
        /// Matches the reader factory delegate used when writing or copying out: the reader walks
        /// this net and feeds the given exchange client.
        /// </summary>
        private INetReader FactoryMethodForNetReader(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent exchangeClient,
            SerializationSzenario szenario)
        {
            INetReader reader = NetReader.Current.NetReader.Create(Net, errorFeedback, exchangeClient, szenario);
            return reader;
        }

        /// <summary>
        /// Wird z.B. beim Laden des Xml-Content aufgerufen, da hierbei Referenzen (IdentId) im FLD-Content angepasst werden.
        /// </summary>
        /// <param name="contentHasBeenChanged"></param>
        private void NetContentChangedDuringXmlRead(bool contentHasBeenChanged)
        {
            // Called back by the serializer after reading, so the net records whether loading had
            // to adjust references such as IdentIds, for example to mark it as changed.
            m_Net.UpdatedContentOnRead = contentHasBeenChanged;
        }

        /// <summary>
        /// Fügt der Instanz ein Navigation info hinzu.
        /// </summary>
        private void AddLocationNavigator(IErrorLogger errorLogger)
        {
            // A missing logger is skipped without error, so callers may pass through whatever
            // logger they hold.
            if (errorLogger != null)
            {
                errorLogger.AddLocationNavigator(ParentBlock, CompileUnit.RefID);
            }
        }

        #endregion
        #region Interface methods

        #region ReadXML

        /// <summary>
        /// Liest den text aus der GetSourceFromCompileUnit - CompileUnit einer Order in den FL-Network Context.
        /// </summary>
        public void ReadXmlFromCompileUnit()
        {
            // Throws FLDNetSerializationException when the try variant reports an error; an empty
            // compile unit counts as success.
            ThrowNewFLDNetSerializationExceptionOnError(TryReadXmlFromCompileUnit());
        }

        /// <summary>
        /// Interpretiert den Text als Xml in den FL-Network Context.
        /// </summary>
        /// <param name="strXml"></param>
        public void ReadXml(string strXml)
        {
            // A null or whitespace-only string is not an error here, because the try variant
            // returns success without touching the net.
            ThrowNewFLDNetSerializationExceptionOnError(TryReadXml(strXml));
        }

        /// <summary>
        /// Interpretiert das xmlDocument als Xml in den FL-Network Context.
        /// </summary>
        /// <param name="xmlDocument"></param>
        public void ReadXml(XmlDocument xmlDocument)
        {
            if (xmlDocument == null) throw new ArgumentNullException("xmlDocument");
            ThrowNewFLDNetSerializationExceptionOnError(TryReadXml(xmlDocument));
        }

        /// <summary>
        /// Interpretiert den Xml textstrom als Xml in den FL-Network Context.
        /// </summary>
        /// <param name="xmlReader"></param>
        public void ReadXml(XmlReader xmlReader)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            ThrowNewFLDNetSerializationExceptionOnError(TryReadXml(xmlReader));
        }

        #endregion

        #region WriteXML

        /// <summary>
        /// Liest den FL-Network context in deren GetSourceFromCompileUnit.
        /// </summary>
        /// <param name="version"></param>
        public void WriteXmlToCompileUnit(Version version = null)
        {
            ThrowNewFLDNetSerializationExceptionOnError(TryWriteXmlToCompileUnit(version));
        }

        /// <summary>
        /// Liest den FL-Network context in einen Text als Xml.
        /// </summary>
        /// <param name="version"></param>
        public string WriteXml(Version version = null)
        {
            string strXml;
            ThrowNewFLDNetSerializationExceptionOnError(TryWriteXml(out strXml, version));

            return strXml;
        }

        /// <summary>
        /// Liest den FL-Netwer Context in einen Xml textstrom ein.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="version"></param>
        public void WriteXml(XmlWriter writer, Version version = null)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            ThrowNewFLDNetSerializationExceptionOnError(TryWriteXml(writer, version));
        }

        #endregion

        #region TryReadXml

        /// <summary>
        /// Liest den text aus der GetSourceFromCompileUnit - CompileUnit einer Order in den FL-Network Context.
        /// </summary>
        public ISerializationResult TryReadXmlFromCompileUnit()
        {
            // Read once into a local so the null check and the later use see the same unit, since
            // the property goes through Net.Dependency on every access.
            var compileUnit = CompileUnit;
            if (compileUnit == null)
            {
                // Without a compile unit there is nothing to read from, so this is reported as an
                // error, not as an empty net.
                return new SerializationResult { Error = true };
            }

            // Netzwerk ist leer gibts hier nichts mehr zu tun
            if (compileUnit.IsEmpty)
            {
                return new SerializationResult { Error = false };
            }

            // The compile unit supplies its own reader; the IdentManager registration and
            // transaction happen in the XmlReader overload.
            return TryReadXml(compileUnit.XmlReader);
        }

        /// <summary>
        /// Interpretiert den Text als Xml in den FL-Network Context.
        /// </summary>
        /// <param name="strXml"></param>
        public ISerializationResult TryReadXml(string strXml)
        {
            // Empty input means an empty network; the net is left as it is and success is
            // returned.
            if (String.IsNullOrWhiteSpace(strXml))
            {
                return new SerializationResult {Error = false};
            }

            using (var reader = new System.IO.StringReader(strXml))
            {
                using (var xmlReader = XmlReader.Create(reader))
                {
                    return TryReadXml(xmlReader);
                }
            }
        }

        public ISerializationResult TryReadXml(XmlDocument xmlDocument)
        {
            if (xmlDocument == null) throw new ArgumentNullException("xmlDocument");

            // Damit nicht die gesamte Xml in einem xml-read-objekt liegt, wird das XmlDocument erst ordentlich gestreamt, bevor es als XmlReader zum weiteren einlesen benutzt wird.
            using (var stream = new PEMemoryStream())
            {
                // CheckCharacters is off so characters the document already holds do not make the
                // save throw before the net reader sees them.
                var xmlWriterSettings = new XmlWriterSettings { CheckCharacters = false, Indent = true };
                using (XmlWriter writer = XmlWriter.Create(stream, xmlWriterSettings))
                {
                    xmlDocument.Save(writer);
                    writer.Flush();

                    // The writer left the stream at its end; rewinding is needed or the reader
                    // would see no content.
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    // This reader is not disposed here; the stream is released when the outer
                    // using block ends, after TryReadXml has returned.
                    var xmlReader = XmlReader.Create(stream);
                    return TryReadXml(xmlReader);
                }
            }
        }

        /// <summary>
        /// Interpretiert den Xml textstrom als Xml in den FL-Network Context.
        /// </summary>
        /// <param name="xmlReader"></param>
        public ISerializationResult TryReadXml(XmlReader xmlReader)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            // Registration must come before the transaction opens, and both stay open for the
            // whole read, because the net writer resolves and adjusts identifiers while the XML is
            // read.
            using (m_Net.Dependency.IdentManager.Register(IdentManagerRegisterMode.BoundToCompu8OrMenu))
            {
                using (m_Net.Dependency.IdentManager.OpenTransaction())
                {
                    return GetNewFldNetSerializerInstance().TryReadXml(xmlReader, FactoryMethodForNetWriter, NetContentChangedDuringXmlRead, SerializationSzenario.Default);
                }
            }
        }

        #endregion

        #region TryWriteXml

        /// <summary>
        /// Liest den FL-Network context in deren GetSourceFromCompileUnit.
        /// </summary>
        /// <param name="version"></param>
        public ISerializationResult TryWriteXmlToCompileUnit(Version version = null)
        {
            var compileUnit = CompileUnit;
            if (compileUnit == null)
            {
                return new SerializationResult { Error = true };
            }

            var serializationResult = new SerializationResult();
            // An empty net is stored as an empty string and nothing is serialized, so the unit
            // later reads back as empty.
            if (CheckForEmptyFldNet.IsNetEmptyForXML(m_Net))
            {
                compileUnit.Xml = String.Empty;
            }
            else
            {
                // The writer comes from the compile unit and is handed back to it when the write
                // succeeds; on failure the unit's writer is set to null, which empties the unit.
                using (var xmlWriter = compileUnit.XmlWriter)
                {
                    serializationResult += TryWriteXml(xmlWriter, version);
                    if (serializationResult.Success == true)
                    {
                        // Flush is only called when something was written; a writer still in Start
                        // state has no output.
                        if (xmlWriter.WriteState != WriteState.Start)
                        {
                            xmlWriter.Flush();
                        }
                        compileUnit.XmlWriter = xmlWriter;
                    }
                    else compileUnit.XmlWriter = null;      //Die CompileUnit ist hin -> Leer machen.
                }
            }
            return serializationResult;
        }

        /// <summary>
        /// Liest den FL-Network context in einen Text als Xml.
        /// </summary>
        /// <param name="xmlString"></param>
        /// <param name="version"></param>
        public ISerializationResult TryWriteXml(out string xmlString, Version version = null)
        {
            // xmlString is set even when serialization fails, so the out parameter always holds
            // whatever text the writer produced, possibly empty.
            var serializationResult = new SerializationResult();
            {
                xmlString = string.Empty;
                using (var streamWriter = new System.IO.StringWriter())
                {
                    using (var xmlWriter = new XmlTextWriter(streamWriter))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        // Indentation of 2 with Indented formatting; the serializer sets Indented
                        // again for any XmlTextWriter.
                        xmlWriter.Indentation = 2;
                        serializationResult += TryWriteXml(xmlWriter, version);

                        if (xmlWriter.WriteState != WriteState.Start)
                        {
                            xmlWriter.Flush();
                        }

                        // Taken after the flush so buffered output is part of the string.
                        xmlString = streamWriter.ToString();
                    }
                }
            }
            return serializationResult;
        }

        /// <summary>
        /// Liest den FL-Netwer Context in einen Xml textstrom ein.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="version"></param>
        public ISerializationResult TryWriteXml(XmlWriter writer, Version version = null)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            // A null version is resolved later by the serializer from the target's feature set.
            return GetNewFldNetSerializerInstance().TryWriteXml(FactoryMethodForNetReader, writer, version, SerializationSzenario.Default);
        }

        #endregion

        /// <summary>
        /// Copies this net into another exchange model through a net reader; the returned flag
        /// comes from the serializer.
        /// </summary>
        public bool CopyTo(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario)
        {
            return GetNewFldNetSerializerInstance().CopyTo(FactoryMethodForNetReader, errorFeedback, netVisitor,
                scenario);
        }

        /// <summary>
        /// readFLDXmlVersion is not passed on; the serializer always uses its own write version for
        /// this copy.
        /// </summary>
        public IExchangeFLDContentCurrent CopyTo(Version readFLDXmlVersion, SerializationSzenario scenario, out IErrorFeedback errorFeedback)
        {
            return GetNewFldNetSerializerInstance().CopyTo(FactoryMethodForNetWriter, scenario,
                out errorFeedback);
        }

        public bool CopyToFLG(IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor, SerializationSzenario scenario)
	    {
		    return GetNewFldNetSerializerInstance().CopyToFLG(FactoryMethodForNetReader, errorFeedback, netVisitor, scenario);
	    }

        /// <summary>
        /// A null readFLDXmlVersion is replaced by the serializer with the current write version.
        /// </summary>
        public IExchangeFLDContentForFLG CopyToFLG(Version readFLDXmlVersion, out IErrorFeedbackForFLG errorFeedback, SerializationSzenario scenario)
	    {
		    return GetNewFldNetSerializerInstance().CopyToFLG(readFLDXmlVersion, FactoryMethodForNetWriter, out errorFeedback, scenario);
	    }
        
        public bool CopyToFLGContent(IFLGContent destFLG)
        {
            return GetNewFldNetSerializerInstance().CopyToFLGContent(FactoryMethodForNetReader, destFLG);
        }
        
        public bool CopyFromFLGContent(IFLGContent sourceFLG)
        {
            return GetNewFldNetSerializerInstance().CopyFromFLGContent(FactoryMethodForNetWriter, sourceFLG);
        }
        #endregion

        /// <summary>
        /// Ruft die LogError Feedback-Methode für den Bestätigung an den
        /// Anwender, dass die CompileUnit nicht läuft.
        /// </summary>
        public void LogMessageForInvalidXml()
        {
            var subErrorLogger = ErrorLogger;
            // A new logger is built so the service id can be set to the graphic editor feedback;
            // context and display strategy are taken from the net's own logger so the message
            // appears in the same place.
            var errorLogger = Net.Dependency.BlockLogicExtractionInterface.CreateErrorLogger();
            errorLogger.ServicId = "FeedbackFLGraphicEditor";
            errorLogger.FeedbackContext = subErrorLogger.FeedbackContext;
            errorLogger.ErrorDisplayStrategy = subErrorLogger.ErrorDisplayStrategy;
            // The position is shown 1-based: the first compile unit of the block is reported as 1.
            // A unit not found in the list gives IndexOf -1, so 0.
            var indexOfCompileUnit = ParentBlock.CompileUnits.IndexOf(CompileUnit) + 1;
            errorLogger.LogError("FLG_XML_INVALID_CONTENT", indexOfCompileUnit);
            AddLocationNavigator(errorLogger);
        }
        
        /// <summary>
        /// Replacing compileUnit with an uncompilable network
        /// If logging is activated the original network will be logged
        /// </summary>
        public void ReplaceNetworkSourceWithUncompileableFLDSource(bool logMessage)
        {
            // Read version from old xml if possible
            Version version = null;
            var compileUnit = CompileUnit;
            // The version is only read from a non-empty unit whose root is FLGNet (any case) with
            // a non-blank Version attribute; otherwise it stays null.
            if(!compileUnit.IsEmpty)
            {
                var xmlDoc = compileUnit.XmlDocument;
                if(string.Equals(xmlDoc.DocumentElement.Name, "FLGNet", StringComparison.InvariantCultureIgnoreCase) && xmlDoc.DocumentElement.HasAttribute("Version"))
                {
                    var strVersion = xmlDoc.DocumentElement.Attributes["Version"].Value;
                    if(!String.IsNullOrWhiteSpace(strVersion))
                    {
                        // new Version throws on a malformed string such as "abc", so an unparsable
                        // attribute stops the replacement before any content is purged.
                        version = new Version(strVersion);
                    }
                }
            }

	        //Remove Text / Xml
	        new DOL.PurgeContentFromCompileUnit.PurgeFLDContentFromCompileUnit(CompileUnit, IdentManager).Purge();
				
			//add uncompileable FLD network
	        new DOL.AddNotCompileableNetwork.AddNotCompileableFLDNetwork(CompileUnit).Add(version);

            //Log message
            if (logMessage)
            {
                // Logged after the replacement, so the location navigator points at the unit that
                // now holds the placeholder network.
                ErrorLogger.LogError(0, BlockLogicError.FailToLoadFLG_InvalidXmlContent);
                AddLocationNavigator(ErrorLogger);
            }
        }
    }
}
