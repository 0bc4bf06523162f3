/*
 * Reads and writes FLD network XML by chaining exchange-interface adapters around content supplied
 * by caller factories. On read, the root element's Version attribute picks the path, schema
 * validation wraps the reader, and for major version 14 a V14 XML reader pushes content through a
 * V14-to-current adapter into the factory's net writer. On write, the factory's net reader pushes
 * current content through a current-to-V14 adapter into a V14 XML writer. On both sides the
 * factory's object is wrapped in an optional unconnected-reference check and a duplicated-id
 * check, and a static flag shared by all instances turns the reference check on or off. ReadXml,
 * WriteXml and the writer-side CopyTo each create a fresh error feedback, and outcomes depend on
 * whether any error was logged; the FLG methods put FLG converters in front of the same paths.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl
{
    using CheckForDuplicatedUIds.Current;
    using CheckUnconnectedReferences.Current;
    using Feedback.Implementation;
    using Feedback.Interface;
    using From.V14;
    using From.V14.Dependency;
    using Interface;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Threading;
    using Siemens.Welrator.Lang.DocFrame;
    using Siemens.Welrator.Lang.DocFrame.Runtime.Diagnostics;
    using Siemens.Welrator.Lang.FLD.Serialization.FromFLD;
    using Siemens.Welrator.Lang.FLD.Serialization.ToFLG.XmlReader.V2.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.PrivatInternals;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLD.FromFLD;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLD.ToFLD;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ErrorFeedback;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
    using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.FLDStubs;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLD;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLD.FLDId;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLD.Steps.InitNetwork;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange.Provider.Visitor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Xsl;
    // The FLG content the net serializer strategy copies to and from (the FromFLD namespace holds only a bare repeat of it).
    using IFLGContent = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.IFLGContent;

    internal class NetSerializerForExchangeInterface : INetSerializerStrategy
    {
        /// <summary>
        /// Throws through CheckArgument if any of the five arguments is null, so the properties
        /// below never return null.
        /// </summary>
        public NetSerializerForExchangeInterface(IIdentManager identManager, IWorkingContext workingContext, ICompileUnit compileUnit, IFLDGateLib gateLib, IOperandTypeStringConverter operandTypeStringConverter)
        {
            CheckArgument.NotNull(identManager, "identManager");
            CheckArgument.NotNull(workingContext, "workingContext");
            CheckArgument.NotNull(compileUnit, "compileUnit");
            CheckArgument.NotNull(gateLib, "gateLib");
            CheckArgument.NotNull(operandTypeStringConverter, "operandTypeStringConverter");

            m_IdentManager = identManager;
            m_WorkingContext = workingContext;
            m_CompileUnit = compileUnit;
            m_GateLib = gateLib;
            m_OperandTypeStringConverter = operandTypeStringConverter;
        }
        protected IIdentManager IdentManager => m_IdentManager;
        protected IWorkingContext WorkingContext => m_WorkingContext;
        protected ICompileUnit CompileUnit => m_CompileUnit;
        protected IFLDGateLib GateLib => m_GateLib;
        protected IOperandTypeStringConverter OperandTypeStringConverter => m_OperandTypeStringConverter;

        /// <summary>
        /// Static, so setting it changes every instance at once; when false, only the duplicated-id
        /// check wraps readers and writers.
        /// </summary>
        public static bool UseReferenceCheck { get; set; } = true;

        /// <summary>
        /// Returns null when the attribute is missing, empty or whitespace, which later falls to
        /// the UnhandledXmlVersion branch; a text that is not a valid version makes the Version
        /// constructor throw, and ReadXml does not catch that.
        /// </summary>
        private static Version GetFldXmlVersion(System.Xml.XmlReader reader)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                // Skips the declaration, whitespace and comments, so the attribute is read from
                // the root element rather than from the node the reader started on.
                reader.MoveToContent();
            }
            string attribute = reader.GetAttribute("Version");
            if (!string.IsNullOrWhiteSpace(attribute))
            {
                return new Version(attribute);
            }
            return null;
        }

        /// <summary>
        /// Calls made in V14 form on the returned object are converted and forwarded to the
        /// current-format writer, with conversion problems logged to the given feedback.
        /// </summary>
        private IExchangeFLDContentV14 GetNewFromV14ExchangeInterfaceAdapter(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netWriter)
        {
            IExchangeFLDContentV14 netVisitor = FLDFromV14.Create(netWriter, new DependencyFromV14(errorFeedback));
            return netVisitor;
        }

        /// <summary>
        /// Virtual, so a derived class can return another reader; the base version only uses the
        /// XML reader, the error feedback provider and the target writer.
        /// </summary>
        protected virtual FLDXmlReaderV14 GetNewXmlReader(Func<IErrorFeedback> errorFeedbackProvider, System.Xml.XmlReader reader, Version readFlgNetVersion, Action<bool> contentHasBeenChanged, IExchangeFLDContentV14 netWriter)
        {
            return FLDXmlReaderV14.Create(netWriter, new DependencyXmlReaderV14(new XmlReaderAccessV14(reader), errorFeedbackProvider));
        }

        /// <summary>
        /// The writer is created first: if the factory yields nothing, ObjectInstanciationFailed is
        /// already logged and no XML is read. Data then flows XML reader, V14 adapter, check
        /// wrappers, factory writer.
        /// </summary>
        private void ReadXMLV14(IErrorFeedback errorFeedback, System.Xml.XmlReader reader, Version readFlgNetVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario)
        {
            IExchangeFLDContentCurrent newNetWriter;
            if (!TryGetNewNetWriter(factoryMethodForNetWriter, readFlgNetVersion, errorFeedback, szenario, out newNetWriter))
            {
                return;
            }
            IExchangeFLDContentV14 newNetWriterV14 = GetNewFromV14ExchangeInterfaceAdapter(errorFeedback, newNetWriter);
            FLDXmlReaderV14 newXmlReader = GetNewXmlReader(() => errorFeedback, reader, readFlgNetVersion, contentHasBeenChanged, newNetWriterV14);
            // The generic NetReadFailed is logged only when Read fails without a more specific
            // error, so a detailed error is never hidden behind it.
            if (!newXmlReader.Read() && !errorFeedback.GetLoggedErrors().Any())
            {
                errorFeedback.LogNetError(ErrorKind.NetReadFailed);
            }
        }

        /// <summary>
        /// After wrapping, calls reach the duplicated-id check first, then the reference check if
        /// enabled, then the factory writer. Returns false, and leaves the out value null, only
        /// when the factory returns null.
        /// </summary>
        protected bool TryGetNewNetWriter(FactoryMethodForNetWriter factoryMethodForNetWriter, Version readFlgNetVersion
            , IErrorFeedback errorFeedback, SerializationSzenario szenario, out IExchangeFLDContentCurrent newNetWriter)
        {
            newNetWriter = factoryMethodForNetWriter(errorFeedback, readFlgNetVersion, szenario);
            if (newNetWriter == null)
            {
                errorFeedback.LogNetError(ErrorKind.ObjectInstanciationFailed);
                return false;
            }

            if (UseReferenceCheck)
            {
                newNetWriter = new FLDCheckUnconnectedReferencesCurrent(errorFeedback, newNetWriter, szenario);
            }

            //create a new Exchange Interface Prototype to check the id's for uniqueness
            newNetWriter = new FLDCheckForDuplicatedUIds(newNetWriter, errorFeedback, szenario);
            return true;
        }

        /// <summary>
        /// Every feedback is built from the compile unit's parent, so each call of this method
        /// gives a new, empty error list.
        /// </summary>
        private IErrorFeedback GetNewErrorFeedback() => new ErrorFeedback(CompileUnit.Parent);

        /// <summary>
        /// Virtual, so a derived class can return another writer; the base version writes straight
        /// to the given XmlWriter and reports errors through the provider.
        /// </summary>
        protected virtual IExchangeFLDContentV14 GetNewXmlWriterV14(Func<IErrorFeedback> errorFeedbackProvider, System.Xml.XmlWriter writer)
        {
            return Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.FLDXmlWriterV14.Create(new DependencyWriterV14(writer, errorFeedbackProvider));
        }

        /// <summary>
        /// Data flows factory net reader, check wrappers, current-to-V14 adapter, V14 XML writer,
        /// which is the reverse of the read chain.
        /// </summary>
        private void WriteXMLV14(IErrorFeedback errorFeedback, FactoryMethodForNetReader factoryMethodForNetReader, XmlWriter writer, SerializationSzenario szenario)
        {
            var writerV14 = GetNewXmlWriterV14(() => errorFeedback, writer);
            var netVisitor14 = GetNewToV14ExchangeInterfaceAdapter(errorFeedback, writerV14);
            GetNewNetReaderAndRead(errorFeedback, factoryMethodForNetReader, szenario, netVisitor14);
        }

        /// <summary>
        /// When the reader cannot be created, TryGetNewNetReader has normally logged
        /// ObjectInstanciationFailed already, so the fallback NetReadFailed below is logged only
        /// when the list is still empty.
        /// </summary>
        protected void GetNewNetReaderAndRead
            (IErrorFeedback errorFeedback,
            FactoryMethodForNetReader factoryMethodForNetReader,
            SerializationSzenario szenario,
            IExchangeFLDContentCurrent netVisitor)
        {
            if (!TryGetNewNetReader(factoryMethodForNetReader, errorFeedback, netVisitor, szenario, out var newNetReader))
            {
                if (!errorFeedback.GetLoggedErrors().Any())
                {
                    errorFeedback.LogNetError(ErrorKind.NetReadFailed);
                }
                return;
            }
            if (!newNetReader.Read() && !errorFeedback.GetLoggedErrors().Any())
            {
                errorFeedback.LogNetError(ErrorKind.NetReadFailed);
            }
        }

        /// <summary>
        /// The checks are put around the visitor before the factory is called, so the new reader
        /// pushes all its content through them; their order matches TryGetNewNetWriter.
        /// </summary>
        private static bool TryGetNewNetReader(FactoryMethodForNetReader factoryMethodForNetReader
            , IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitorCurrent
            , SerializationSzenario szenario, out INetReader newNetReader)
        {
            if (UseReferenceCheck)
            {
                netVisitorCurrent = new FLDCheckUnconnectedReferencesCurrent(errorFeedback, netVisitorCurrent, szenario);
            }

            //create a new Exchange Interface Prototype to check the id's for uniqueness
            netVisitorCurrent = new FLDCheckForDuplicatedUIds(netVisitorCurrent, errorFeedback, szenario);

            newNetReader = factoryMethodForNetReader(errorFeedback, netVisitorCurrent, szenario);
            if (newNetReader == null)
            {
                errorFeedback.LogNetError(ErrorKind.ObjectInstanciationFailed);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The gate library is passed to the adapter's dependency so the conversion to V14 form can
        /// use it.
        /// </summary>
        protected IExchangeFLDContentCurrent GetNewToV14ExchangeInterfaceAdapter(IErrorFeedback errorFeedback, IExchangeFLDContentV14 netVisitor14)
        {
            return FLDToV14.Create(new DependencyToV14(errorFeedback, GateLib), netVisitor14);
        }

        /// <summary>
        /// The wrapper owns the schema setup for the stream and is disposed by ReadXmlInternal's
        /// using block once reading ends.
        /// </summary>
        protected IAddSchemaToXmlReader GetNewAddSchemaToXmlReader(System.Xml.XmlReader reader, Version readFlgNetVersion, IErrorFeedback errorFeedback)
        {
            return new SchemaAndXmlReader(reader, readFlgNetVersion, errorFeedback);
        }

        /// <summary>
        /// The flag passed with the errors is true when at least one error was logged, whichever
        /// step logged it.
        /// </summary>
        private static ISerializationResult GetSerialisationResult(IErrorFeedback errorFeedback)
        {
            var result = new SerializationResult();
            var collectedErrors = errorFeedback.GetLoggedErrors().ToList();
            result.AddResult(collectedErrors, collectedErrors.Count > 0);
            return result;
        }

        /// <summary>
        /// Switching on the major part means "14.0" and "14.3" both take the V14 path, while "15.0"
        /// or a null version log UnhandledXmlVersion. The version is returned as given.
        /// </summary>
        protected virtual Version ReadXmlInternal(System.Xml.XmlReader xmlReader, FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario, IErrorFeedback errorFeedback, Version readFlgNetVersion)
        {
            using (var schemaAndXmlReader = GetNewAddSchemaToXmlReader(xmlReader, readFlgNetVersion, errorFeedback))
            {
                // Reading must go through this reader, not the raw one, so that schema violations
                // surface as XmlSchemaValidationException and are caught in ReadXml.
                var checkedReader = schemaAndXmlReader.GetXmlReaderWithSchema();
                switch (readFlgNetVersion?.Major)
                {
                    case 14:
                        ReadXMLV14(errorFeedback, checkedReader, readFlgNetVersion, factoryMethodForNetWriter, contentHasBeenChanged, szenario);
                        break;
                    default:
                        errorFeedback.LogNetError(ErrorKind.UnhandledXmlVersion);
                        break;
                }
            }
            return readFlgNetVersion;
        }

        protected virtual void WriteXmlInternal(FactoryMethodForNetReader factoryMethodForNetReader, XmlWriter writer, Version version
            , SerializationSzenario szenario, IErrorFeedback errorFeedback)
        {
            // Version's equality operator compares all components, so only a version exactly equal
            // to Values.Version_V14 is written; reading, by contrast, accepts any major 14.
            if (version == Values.Version_V14)
            {
                WriteXMLV14(errorFeedback, factoryMethodForNetReader, writer, szenario);
                return;
            }
            errorFeedback.LogNetError(ErrorKind.UnhandledXmlVersion);
        }

        /// <summary>
        /// Only XmlSchemaValidationException is turned into a logged error, with its line and
        /// position; any other exception leaves this method.
        /// </summary>
        public ISerializationResult ReadXml(System.Xml.XmlReader xmlReader,
            FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario)
        {
            CheckArgument.NotNull(xmlReader, "xmlReader");
            CheckArgument.NotNull(factoryMethodForNetWriter, "factoryMethodForNetWriter");

            var errorFeedback = GetNewErrorFeedback();

            try
            {
                var readFlgNetVersion = GetFldXmlVersion(xmlReader);
                readFlgNetVersion = ReadXmlInternal(xmlReader, factoryMethodForNetWriter, contentHasBeenChanged, szenario, errorFeedback, readFlgNetVersion);
            }
            catch (XmlSchemaValidationException e)
            {
                errorFeedback.LogNetError(ErrorKind.DataInXmlInExchangeFormatNotValid,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(lineNumber: e.LineNumber, linePosition: e.LinePosition));
            }

            return GetSerialisationResult(errorFeedback);
        }

        /// <summary>
        /// Unlike ReadXml, nothing here catches exceptions from writing.
        /// </summary>
        public ISerializationResult WriteXml(FactoryMethodForNetReader factoryMethodForNetReader, XmlWriter writer, Version version
            , SerializationSzenario szenario)
        {
            CheckArgument.NotNull(writer, "writer");
            CheckArgument.NotNull(version, "version");
            CheckArgument.NotNull(factoryMethodForNetReader, "factoryMethodForNetReader");

            var errorFeedback = GetNewErrorFeedback();

            WriteXmlInternal(factoryMethodForNetReader, writer, version, szenario, errorFeedback);

            return GetSerialisationResult(errorFeedback);
        }

        /// <summary>
        /// Hands back the checked writer for the caller to fill, or null when the factory returned
        /// nothing; in both cases errors are reported through the out feedback rather than the
        /// return value.
        /// </summary>
        public IExchangeFLDContentCurrent CopyTo(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario scenario, out IErrorFeedback errorFeedback)
        {
            CheckArgument.NotNull(readFLDXmlVersion, "readFLDXmlVersion");
            CheckArgument.NotNull(factoryMethodForNetWriter, "factoryMethodForNetWriter");

            errorFeedback = GetNewErrorFeedback();
            TryGetNewNetWriter(factoryMethodForNetWriter, readFLDXmlVersion, errorFeedback, scenario, out IExchangeFLDContentCurrent newNetWriter);
            return newNetWriter;
        }

        /// <summary>
        /// Uses the caller's feedback, so the returned flag also reflects errors logged in it
        /// before this call.
        /// </summary>
        public bool CopyTo(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedback errorFeedback, IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario)
        {
            CheckArgument.NotNull(factoryMethodForNetReader, "factoryMethodForNetReader");
            CheckArgument.NotNull(errorFeedback, "errorFeedback");
            CheckArgument.NotNull(netVisitor, "netVisitor");

            GetNewNetReaderAndRead(errorFeedback, factoryMethodForNetReader, scenario, netVisitor);

            return GetSerialisationResult(errorFeedback).Success;
        }

        #region ### FLG ###
        /// <summary>
        /// Explicit interface member that gives callers of the interface the same fresh feedback
        /// the public entry points use.
        /// </summary>
        IErrorFeedback INetSerializerStrategy.GetNewErrorFeedback()
        {
            return GetNewErrorFeedback();
        }

        /// <summary>
        /// The cast expects the FLG feedback to also expose its underlying FLD feedback; an object
        /// without that interface makes the cast throw. The converter built here turns FLD content
        /// from the net reader into calls on the FLG visitor.
        /// </summary>
        public bool CopyToFLG(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedbackForFLG errorFeedbackFLG, IExchangeFLDContentForFLG netVisitorFLG, SerializationSzenario scenario)
        {
            CheckArgument.NotNull(factoryMethodForNetReader, "factoryMethodForNetReader");
            CheckArgument.NotNull(errorFeedbackFLG, "errorFeedbackFLG");
            CheckArgument.NotNull(netVisitorFLG, "netVisitorFLG");

            IErrorFeedback errorFeedback = ((IErrorFeedbackForFLDProvider)errorFeedbackFLG).ErrorFeedback;
            IExchangeFLDContentCurrent netVisitor = FLDToFLG.Create(errorFeedback, IdentManager, CompileUnit, OperandTypeStringConverter, netVisitorFLG, scenario);
            return CopyTo(factoryMethodForNetReader, errorFeedback, netVisitor, scenario);
        }

        /// <summary>
        /// The returned FLG visitor converts what it receives into the checked net writer; if the
        /// factory produced no writer, the null is still passed on to the converter, and
        /// ObjectInstanciationFailed is in the feedback.
        /// </summary>
        public IExchangeFLDContentForFLG CopyToFLG(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter
            , out IErrorFeedbackForFLG errorFeedbackFLG, SerializationSzenario scenario)
        {
            CheckArgument.NotNull(readFLDXmlVersion, "readFLDXmlVersion");
            CheckArgument.NotNull(factoryMethodForNetWriter, "factoryMethodForNetWriter");
            IErrorFeedback errorFeedback;
            IExchangeFLDContentCurrent newNetWriter = CopyTo(readFLDXmlVersion, factoryMethodForNetWriter, scenario, out errorFeedback);
            errorFeedbackFLG = new ErrorFeedbackForFLG(errorFeedback);
            return FLDFromFLG.Create(errorFeedback, IdentManager, CompileUnit, newNetWriter, scenario);
        }

        /// <summary>
        /// The destination supplies both the visitor and its feedback, and the scenario is always
        /// FLG here; the version is not null-checked in this method and goes straight to the
        /// destination.
        /// </summary>
        public bool CopyToFLGContent(Version readFLDXmlVersion, FactoryMethodForNetReader factoryMethodForNetReader, IFLGContent destFLG)
        {
            CheckArgument.NotNull(factoryMethodForNetReader, "factoryMethodForNetReader");
            CheckArgument.NotNull(destFLG, "destFLG");
            IErrorFeedbackForFLG errorFeedback;
            IExchangeFLDContentForFLG netVisitor = destFLG.CopyTo(readFLDXmlVersion, out errorFeedback);
            return CopyToFLG(factoryMethodForNetReader, errorFeedback, netVisitor, SerializationSzenario.FLG);
        }

        /// <summary>
        /// The version is null-checked inside CopyTo; the source then pushes its content into the
        /// converter chain built by CopyToFLG.
        /// </summary>
        public bool CopyFromFLGContent(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, IFLGContent sourceFLG)
        {
            CheckArgument.NotNull(sourceFLG, "sourceFLG");
            IErrorFeedbackForFLG errorFeedback;
            IExchangeFLDContentForFLG netVisitor = CopyToFLG(readFLDXmlVersion, factoryMethodForNetWriter, out errorFeedback, SerializationSzenario.FLG);
            return sourceFLG.CopyTo(errorFeedback, netVisitor);
        }
        #endregion

        /// <summary>
        /// These fields are assigned only in the constructor and are never reassigned in this
        /// class.
        /// </summary>
        private IIdentManager m_IdentManager;
        private IWorkingContext m_WorkingContext;
        private ICompileUnit m_CompileUnit;
        private IFLDGateLib m_GateLib;
        private IOperandTypeStringConverter m_OperandTypeStringConverter;
    }
}
