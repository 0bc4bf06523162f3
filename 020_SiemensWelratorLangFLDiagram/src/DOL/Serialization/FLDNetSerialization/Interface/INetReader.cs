/*
 * Declares a disposable source of a schema-aware XmlReader, a net reader with one bool-returning
 * Read, and two factory delegates. One builds an INetReader from error feedback, an
 * IExchangeFLDContentCurrent client and a scenario. The other builds such a content object from
 * error feedback, a Version and a scenario.
 */
using System.Xml.Schema;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface
{
	/// <summary>
	/// Inherits IDisposable, so callers are expected to dispose it once they are finished with the
	/// XmlReader it supplies.
	/// </summary>
	internal interface IAddSchemaToXmlReader : IDisposable
	{
		System.Xml.XmlReader GetXmlReaderWithSchema();
	}

	internal interface INetReader
	{
		bool Read();
	}

	internal delegate INetReader FactoryMethodForNetReader(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent exchangeClient,
		SerializationSzenario szenario);

	/// <summary>
	/// The writer factory receives the Version read from the FLD XML together with the scenario.
	/// </summary>
	internal delegate IExchangeFLDContentCurrent FactoryMethodForNetWriter(IErrorFeedback errorFeedback, Version readFLDXmlVersion,
		SerializationSzenario scenario);
}
