/*
 * Loads every file in a directory under the installation directory, strips each file's signature,
 * parses it into an XmlDocument and passes the documents one by one to a subclass through its
 * hooks. Read first calls OnSetDataSet, and only if that succeeds does it load the documents. For
 * each document it passes the root tag and KnowledgebaseVersion attribute to
 * OnCanReadXmlStructure, then gives the reader to OnUseXmlReader. ReadingFinished is checked after
 * each document to stop early. The helpers turn attribute text into enum values and build error
 * messages that carry line info.
 */
using IKnowHowSignatureRemover = global::Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys.IKnowHowSignatureRemover;
namespace Siemens.Welrator.Safety.Tia.KnowHow.Reader
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using System.Xml.Schema;

	using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
	using Siemens.Welrator.Safety.Interface.KnowHow.Readers;

	public abstract class KnowHowReaderAbstract : IKnowHowReader
	{
		/// <summary>
		/// Default directory used by the parameterless constructor; the other constructor replaces
		/// it, and the value is always resolved relative to the installation directory.
		/// </summary>
		private readonly string m_FileDir = @"Data\S7FP\BusinessLogic\KnowledgeBase";


		protected KnowHowReaderAbstract()
		{
		}


		protected KnowHowReaderAbstract(string fileName)
		{
			this.m_FileDir = fileName;
		}


		public bool Read(IDataSetBase dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}

			if (!dataSet.IsMemberDataReady)
			{
				throw new InvalidOperationException("KnowHow dataset does not seem to have its memberdata ready! Must be wrong handling of DataSet framework");
			}

			var result = this.OnSetDataSet(dataSet);

			if (result)
			{
				// Each accepted document overwrites result, so Read reports the outcome of the
				// last accepted document, and false if no document was found or accepted.
				result = false;

				// All files are loaded and unsigned before any is parsed, so one malformed or
				// unreadable file throws before any hook sees a document.
				var knowHowDocuments = this.FindKnowHowDocuments().ToList();

				XmlReaderSettings settings = new XmlReaderSettings
											 {
													IgnoreWhitespace = true,
												 IgnoreComments = true,
											 };

				foreach (var doc in knowHowDocuments)
				{
					using (XmlReader reader = XmlReader.Create(new XmlNodeReader(doc), settings))
					{
						// MoveToContent skips the declaration and lands on the root element, so
						// Name is the root tag.
						reader.MoveToContent();

						var topTag = reader.Name;

						// A missing version attribute is passed on as an empty string, never null.
						var version = reader.GetAttribute("KnowledgebaseVersion") ?? string.Empty;

						if (this.OnCanReadXmlStructure(topTag, version))
						{
							result = this.OnUseXmlReader(reader);
						}
					}

					if (this.ReadingFinished)
					{
						break;
					}
				}
			}

			return result;
		}


		private IEnumerable<XmlDocument> FindKnowHowDocuments()
		{
			Siemens.Automation.Basics.FileService.FilePath directory = Siemens.Automation.Basics.FileService.FilePath.CreateFilePath(Automation.Basics.FileService.FileServiceStrategy.RelativeToInstallationDirectory, this.m_FileDir);

			return Siemens.Automation.Basics.FileService.FileServiceFacade.FileService.GetFiles(directory, "*").Select(x => this.GetUnsignedContent(x)).Select(t => this.LoadXmlDocument(t)).ToList();
		}


		private XmlDocument LoadXmlDocument(string content)
		{
			var doc = new XmlDocument();
			doc.LoadXml(content);
			return doc;
		}


		#region To be implemented in concrete class

		protected abstract bool OnSetDataSet(IDataSetBase dataSetBase);


		protected abstract bool OnCanReadXmlStructure(string topTag,
			string version);


		protected abstract bool OnUseXmlReader(XmlReader xmlReader);


		protected abstract bool ReadingFinished
		{
			get;
		}

		#endregion

		#region utility methods

		protected T ParseEnum<T>(string attributeValue, string tagOrAttributeName)
		{
			// IsDefined with a string matches member names exactly, so for a member named Red the
			// input "red" or a numeric string such as "0" throws here instead of parsing.
			if (!Enum.IsDefined(typeof(T), attributeValue))
			{
				throw new XmlSchemaException(attributeValue + " is not defined for enum " + typeof(T).Name + "  for attribute or tag: " + tagOrAttributeName);
			}

			return (T)Enum.Parse(typeof(T), attributeValue);
		}


		protected T ParseEnumAttribute<T>(XmlReader reader, string attributeName)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			var attr = reader.GetAttribute(attributeName);
			if (attr == null)
			{
				// The message reads, for example, "Kind is null on passed tag:Rule", followed by
				// the line info text.
				throw new XmlSchemaException(this.GetErrorMessage(reader, "{0} is null on passed tag:{1}", attributeName, reader.Name));
			}

			return this.ParseEnum<T>(attr, attributeName);
		}


		protected string GetErrorMessage(XmlReader reader, string errorMessage, params object[] param)
		{
			var lineText = "No line info available";

			// Readers that do not implement IXmlLineInfo keep the "No line info available" text.
			var li = reader as IXmlLineInfo;
			if (li != null)
			{
				lineText = "Line: " + li.LineNumber + ", Pos: " + li.LinePosition;
			}

			var formatedMessage = string.Format(errorMessage, param);

			return formatedMessage + " -> " + lineText;
		}


		private string GetUnsignedContent(Siemens.Automation.Basics.FileService.FilePath filePath)
		{
			// A new remover is created for each file, and it reloads the public master key file on
			// every call.
			return ((IKnowHowSignatureRemover)new KnowHowSignatureRemover()).GetUnsignedContent(filePath);
		}
		#endregion
	}
}
