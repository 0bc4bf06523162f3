/*
 * Reads and writes flow-diagram network XML in the older V11 and V12 formats (and major version 5,
 * read as V11) by translating between those formats and the current exchange interface; other
 * versions go to the base serializer. On read, ReadXmlInternal adds schemas to the reader and
 * picks a path by major version. It then obtains a current-format net writer, wraps it in a From
 * adapter and lets a versioned XML reader push parsed content through it. On write the chain runs
 * the other way: a versioned XML writer is wrapped in To adapters so that a net reader emitting
 * current-format content ends up as old-format XML. One IErrorFeedback instance is captured in
 * closures and shared by every dependency in a chain.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.Basics;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.FLDNetSerialization
{
    /// <summary>
    /// Class manages the serialization and deserialization processes of the netstructure and the networks of the fldiagram.
    /// </summary>
    internal class LegacyNetSerializerForExchangeInterface : NetSerializerForExchangeInterface
    {
        #region construction

        /// <summary>
        /// Passes every service unchanged to the base class; the adapters below read them back
        /// through the inherited IdentManager, GateLib, CompileUnit and OperandTypeStringConverter
        /// members.
        /// </summary>
        public LegacyNetSerializerForExchangeInterface
        (
            IIdentManager identManager,
            IWorkingContext workingContext,
            ICompileUnit compileUnit,
            IFLDGateLib gateLib,
            IOperandTypeStringConverter operandTypeStringConverter
        )
        :
        base
        (
            identManager,
            workingContext,
            compileUnit,
            gateLib,
            operandTypeStringConverter
        )
        {
        }
        #endregion construction

        #region V11

        /// <summary>
        /// Builds the V11 XML reader that pushes everything it parses into netWriterV11; virtual so
        /// a subclass can substitute the reader.
        /// </summary>
        protected virtual FLDXmlReaderV11 GetNewXmlReader
        (
            Func<IErrorFeedback> errorFeedbackProvider,
            System.Xml.XmlReader reader,
            Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11.IExchangeFLDContentV11 netWriterV11
        )
        {
            // The raw XmlReader is accessed through the V14 access wrapper even for V11 input, so
            // both legacy readers share one access layer.
            var dependency = new DependencyXmlReaderV11(
                new XmlReaderAccessV14(reader), errorFeedbackProvider);
            return new FLDXmlReaderV11(netWriterV11, dependency);
        }

        #region V12

        /// <summary>
        /// Overload of the V11 factory that differs only in the third parameter type, so the
        /// adapter's static type selects the V12 reader.
        /// </summary>
        protected virtual FLDXmlReaderV12 GetNewXmlReader
        (
            Func<IErrorFeedback> errorFeedbackProvider,
            System.Xml.XmlReader reader,
            Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeFLDContentV12  netWriter
        )
        {
            var dependency = new DependencyXmlReaderV12(
                new XmlReaderAccessV14(reader), errorFeedbackProvider);
            return new FLDXmlReaderV12(netWriter, dependency);
        }

        #endregion V12

        /// <summary>
        /// Creates the adapter that turns V11 content calls into calls on the current-format
        /// netWriter; the out callback reports afterwards whether that translation altered the
        /// content.
        /// </summary>
        private IExchangeFLDContentV11 GetNewFromV11ExchangeInterfaceAdapter
        (
            Func<IErrorFeedback> errorFeedbackProvider,
            IExchangeFLDContentCurrent netWriter,
            out Func<bool> contentHasBeenChanged
        )
        {
            return FLDFromV11.Create(netWriter,
                new DependencyFromV11(IdentManager,
                GateLib,
                errorFeedbackProvider,
                CompileUnit), out contentHasBeenChanged);
        }

        /// <summary>
        /// Reads V11 XML into a fresh current-format net writer; if TryGetNewNetWriter fails,
        /// nothing is read and any error reporting is left to that method.
        /// </summary>
        private void ReadXMLV11(IErrorFeedback errorFeedback, System.Xml.XmlReader xmlReader, Version readFlgNetVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario szenario, Action<bool> contentHasBeenChanged)
        {
            IExchangeFLDContentCurrent netWriter;
            if (TryGetNewNetWriter(factoryMethodForNetWriter, readFlgNetVersion, errorFeedback, szenario, out netWriter))
            {
                Func<bool> detectContentHasBeenChanged;
                var netWriterV11 = GetNewFromV11ExchangeInterfaceAdapter(() => errorFeedback, netWriter, out detectContentHasBeenChanged);
                // Order matters: the adapter must exist before the reader, because the reader
                // writes into it.
                bool success = GetNewXmlReader(() => errorFeedback, xmlReader, netWriterV11).Read();
                // The generic NetReadFailed is logged only when the reader failed without logging
                // anything, so specific errors are not buried under a duplicate general one.
                if (!success && !errorFeedback.GetLoggedErrors().Any())
                {
                    errorFeedback.LogNetError(ErrorKind.NetReadFailed);
                }

                // Queried only after Read has finished, so every conversion is accounted for; the
                // callback is optional and is only ever invoked with true, never with false.
                if (contentHasBeenChanged != null && detectContentHasBeenChanged())
                {
                    contentHasBeenChanged(true);
                }
            }
        }
        #endregion V11

        /// <summary>
        /// V12 counterpart of the V11 From adapter, with the same out callback for detecting
        /// altered content.
        /// </summary>
        private IExchangeFLDContentV12 GetNewFromV12ExchangeInterfaceAdapter
        (
            Func<IErrorFeedback> errorFeedbackProvider,
            IExchangeFLDContentCurrent netWriter,
            out Func<bool> contentHasBeenChanged
        )
        {
            return FLDFromV12.Create(netWriter, new DependencyFromV12(IdentManager, GateLib, errorFeedbackProvider, CompileUnit), out contentHasBeenChanged);
        }

        /// <summary>
        /// Same sequence as ReadXMLV11, using the V12 adapter and reader.
        /// </summary>
        private void ReadXMLV12(IErrorFeedback errorFeedback, System.Xml.XmlReader reader, Version readFlgNetVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario szenario, Action<bool> contentHasBeenChanged)
        {
            IExchangeFLDContentCurrent netWriter;
            if (TryGetNewNetWriter(factoryMethodForNetWriter, readFlgNetVersion, errorFeedback, szenario, out netWriter))
            {
                Func<bool> detectContentHasBeenChanged;
                var netWriterV12 = GetNewFromV12ExchangeInterfaceAdapter(() => errorFeedback, netWriter, out detectContentHasBeenChanged);
                bool success = GetNewXmlReader(() => errorFeedback, reader, netWriterV12).Read();
                if (!success && !errorFeedback.GetLoggedErrors().Any())
                {
                    errorFeedback.LogNetError(ErrorKind.NetReadFailed);
                }
                if (contentHasBeenChanged != null && detectContentHasBeenChanged())
                {
                    contentHasBeenChanged(true);
                }
            }
        }

        /// <summary>
        /// Returns the version actually used for reading, which for known legacy versions is
        /// normalised rather than the value passed in.
        /// </summary>
        protected override Version ReadXmlInternal
        (
            System.Xml.XmlReader xmlReader,
            FactoryMethodForNetWriter factoryMethodForNetWriter,
            Action<bool> contentHasBeenChanged,
            SerializationSzenario szenario,
            IErrorFeedback errorFeedback,
            Version readFlgNetVersion
        )
        {
            // The using block keeps the schema helper alive until every branch has finished
            // reading, because the schema-aware reader depends on it.
            using (var addSchemaToXmlReader = GetNewAddSchemaToXmlReader(xmlReader, readFlgNetVersion, errorFeedback))
            {
                var xmlReaderWithSchemas = addSchemaToXmlReader.GetXmlReaderWithSchema();

                switch (readFlgNetVersion?.Major ?? 0)
                {
                    case 5:
                        // Major 5 shares the V11 reader but is reported back as exactly 5.0.0.0.
                        readFlgNetVersion = new Version(5, 0, 0, 0);
                        ReadXMLV11(errorFeedback, xmlReaderWithSchemas, readFlgNetVersion, factoryMethodForNetWriter, szenario, contentHasBeenChanged);
                        break;
                    case 11:
                        // Replaces the incoming version with the V11 constant, so the returned
                        // value equals the one WriteXmlInternal compares against.
                        readFlgNetVersion = XmlStringsV11.Values.Version_V11;
                        ReadXMLV11(errorFeedback, xmlReaderWithSchemas, readFlgNetVersion, factoryMethodForNetWriter, szenario, contentHasBeenChanged);
                        break;
                    case 12:
                        readFlgNetVersion = XmlStringsV12.Values.Version_V12;
                        ReadXMLV12(errorFeedback, xmlReaderWithSchemas, readFlgNetVersion, factoryMethodForNetWriter, szenario, contentHasBeenChanged);
                        break;
                    // Advances to the first element so the base reader starts at the root node,
                    // skipping the XML declaration, whitespace and comments; the loop also stops
                    // at end of input.
                    default: // neue Version
                        if (xmlReaderWithSchemas != null)
                        {
                            while (!xmlReaderWithSchemas.EOF && xmlReaderWithSchemas.NodeType != XmlNodeType.Element)
                                xmlReaderWithSchemas.Read();
                        }

                        // Falls back to the caller's reader when no schema-aware reader was
                        // produced.
                        base.ReadXmlInternal(xmlReaderWithSchemas ?? xmlReader, factoryMethodForNetWriter, contentHasBeenChanged, szenario, errorFeedback, readFlgNetVersion);
                        break;
                };

                // In the default branch this is the incoming version unchanged, which may be null.
                return readFlgNetVersion;
            }
        }

        #region WriteXml

        /// <summary>
        /// Creates an XML writer that receives V12 content calls and emits V12 XML; virtual so a
        /// subclass can substitute the writer.
        /// </summary>
        protected virtual IExchangeFLDContentV12 GetNewXmlWriterV12(Func<IErrorFeedback> errorFeedbackProvider, System.Xml.XmlWriter writer)
        {
            var dependencyV12 = new DependencyXmlWriterV12(writer, errorFeedbackProvider);
            return new FLDXmlWriterV12(dependencyV12);
        }

        /// <summary>
        /// V11 counterpart of GetNewXmlWriterV12.
        /// </summary>
        protected virtual IExchangeFLDContentV11 GetNewXmlWriterV11(Func<IErrorFeedback> errorFeedbackProvider, System.Xml.XmlWriter writer)
        {
            var dependencyV11 = new DependencyXmlWriterV11(writer, errorFeedbackProvider);
            return new FLDXmlWriterV11(dependencyV11);
        }

        #region V12

        /// <summary>
        /// Builds the chain current → V14 adapter → V12 adapter → V12 XML writer, wiring the
        /// innermost layer first because each adapter wraps the one built before it.
        /// </summary>
        private IExchangeFLDContentCurrent GetNewToV12ExchangeInterfaceAdapter
        (
            IErrorFeedback errorFeedback,
            IExchangeFLDContentV12 netVisitor12
        )
        {
            // Unlike the V11 dependency, the V12 conversion also needs the operand type string
            // converter.
            var toNetVisitor = FLDToV12.Create(netVisitor12, new DependencyToV12(IdentManager, GateLib, () => errorFeedback, CompileUnit, OperandTypeStringConverter));
            return GetNewToV14ExchangeInterfaceAdapter(errorFeedback, toNetVisitor);
        }

        /// <summary>
        /// The net reader walks the network and pushes its content through the adapter chain; the
        /// XML is produced as a side effect of that walk.
        /// </summary>
        private void WriteXMLV12(IErrorFeedback errorFeedback, FactoryMethodForNetReader factoryMethodForNetReader, System.Xml.XmlWriter writer, SerializationSzenario szenario)
        {
            var visitorV12 = GetNewXmlWriterV12(() => errorFeedback, writer);
            IExchangeFLDContentCurrent visitor = GetNewToV12ExchangeInterfaceAdapter(errorFeedback, visitorV12);
            GetNewNetReaderAndRead(errorFeedback, factoryMethodForNetReader, szenario, visitor);
        }

        #endregion V12

        #region V11

        /// <summary>
        /// Adds one more layer: FLDToV11 exposes a V12 interface over the V11 writer, so the V12
        /// chain built above can be reused unchanged.
        /// </summary>
        private IExchangeFLDContentCurrent GetNewToV11ExchangeInterfaceAdapter
        (
            IErrorFeedback errorFeedback,
            IExchangeFLDContentV11 netVisitor11
        )
        {
            IExchangeFLDContentV12 toNetVisitor = new FLDToV11(netVisitor11, new DependencyToV11(IdentManager, GateLib, () => errorFeedback));
            return GetNewToV12ExchangeInterfaceAdapter(errorFeedback, toNetVisitor);
        }

        /// <summary>
        /// Same flow as WriteXMLV12, with V11 as the final output format.
        /// </summary>
        private void WriteXMLV11(IErrorFeedback errorFeedback, FactoryMethodForNetReader factoryMethodForNetReader, System.Xml.XmlWriter writer, SerializationSzenario szenario)
        {
            var visitorV11 = GetNewXmlWriterV11(() => errorFeedback, writer);
            IExchangeFLDContentCurrent visitor = GetNewToV11ExchangeInterfaceAdapter(errorFeedback, visitorV11);
            GetNewNetReaderAndRead(errorFeedback, factoryMethodForNetReader, szenario, visitor);
        }

        #endregion V11

        protected override void WriteXmlInternal(FactoryMethodForNetReader factoryMethodForNetReader, System.Xml.XmlWriter writer, Version version, SerializationSzenario szenario, IErrorFeedback errorFeedback)
        {
            if (version == XmlStringsV12.Values.Version_V12)
            {
                WriteXMLV12(errorFeedback, factoryMethodForNetReader, writer, szenario);
            }
            else if (version == XmlStringsV11.Values.Version_V11)
            {
                WriteXMLV11(errorFeedback, factoryMethodForNetReader, writer, szenario);
            }
            else
            {
                base.WriteXmlInternal(factoryMethodForNetReader, writer, version, szenario, errorFeedback);
            }
        }
        #endregion WriteXml
    }
}
