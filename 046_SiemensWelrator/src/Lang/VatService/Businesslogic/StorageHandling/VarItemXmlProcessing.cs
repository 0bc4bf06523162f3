/*
 * Reads and writes the XML form of variable-table lines and their per-culture comments. Writing
 * emits a VarItems root that carries the current storage version, then a VarLines element with one
 * VarLine per line, then an optional Comments element keyed by integer UId. Reading requires that
 * root and a version check against StorageVersion.Current, then turns each VarLine subtree into a
 * VarLineStorage and attaches a comment looked up by line UId in a dictionary from the caller;
 * ReadXmlComments rebuilds such a dictionary separately. Inside a VarLine the element readers must
 * run in the order Address, Name, MonitorValue, UserValue, because each moves the same reader
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
	internal static class VarItemXmlProcessing
	{
		/// <summary>
		/// Only the VarItems root is written in this namespace; unprefixed children inherit it as
		/// default, and the readers match elements by name alone.
		/// </summary>
		private const string XmlNamespaceIECPL = "http://www.vendor.example/automation/2010/IECPL";

		private const string XmlVarItems = "VarItems";
		private const string XmlVarLines = "VarLines";
		private const string XmlVarLine = "VarLine";
		private const string XmlAttributeVersion = "Version";
		private const string XmlAttributeUId = "UId";
		private const string XmlAttributeRefId = "RefId";
		private const string XmlAttributeFormat = "Format";
		private const string XmlAttributeIsCommentLine = "IsCommentLine";
        private const string XmlAttributeMute = "Mute";

		private const string XmlVarLineAddress = "Address";
		private const string XmlVarLineName = "Name";
		private const string XmlVarLineMonitorValue = "MonitorValue";
        private const string XmlVarLineUserValue = "UserValue";
		private const string XmlAttributeUserValueUId = "ValueUId";
		private const string XmlAttributeUserValueRefId = "ValueRefId";
		private const string XmlAttributeTriggerName = "TriggerName";
		private const string XmlAttributeChecked = "Checked";
		private const string XmlAttributeHasCheckedCollision = "HasCheckedCollision";

		private const string XmlComments = "Comments";
		private const string XmlComment = "Comment";
		private const string XmlCommentText = "Text";
		private const string XmlAttributeCommentUId = "UId";
		private const string XmlAttributeCulture = "Culture";

		/// <summary>
		/// Returns an empty dictionary when no Comments element follows, so callers never get null.
		/// Each Comment adds one entry keyed by its UId (0 is the fallback when the attribute is
		/// absent or not an int). Comments without any Text child are skipped, and a repeated UId
		/// makes Dictionary.Add throw ArgumentException.
		/// </summary>
		public static IDictionary<int, ICoreTextDataAccess> ReadXmlComments(XmlReader xmlReader, Func<ICoreTextDataAccess> coreTextDataAccessCreator)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (coreTextDataAccessCreator == null)
			{
				throw new ArgumentNullException("coreTextDataAccessCreator");
			}

			IDictionary<int, ICoreTextDataAccess> commentList = new Dictionary<int, ICoreTextDataAccess>();

			if (!XmlReaderExtensions.ReadToFollowingElement(xmlReader, XmlComments)) return commentList;

			// The subtree reader keeps ReadToFollowing from picking up Comment elements outside
			// this Comments element; disposing it leaves the outer reader on the Comments end tag.
			using (XmlReader subReader = xmlReader.ReadSubtree())
			{
				while (!subReader.EOF && subReader.ReadToFollowing(XmlComment))
				{
					int index = ReadAttributeCommentUId(subReader);
					ICoreTextDataAccess texts = ReadElementTextList(subReader, coreTextDataAccessCreator);

					if (texts != null)
					{
						commentList.Add(index, texts);
					}
				}
			}

			return commentList;
		}

		/// <summary>
		/// Walks the Comment subtree one node at a time and fills one text object per Comment, with
		/// one entry for each Text element, keyed by its Culture attribute; a later Text with the
		/// same culture overwrites the earlier one. The creator runs lazily, so a Comment without
		/// Text yields null.
		/// </summary>
		private static ICoreTextDataAccess ReadElementTextList(XmlReader xmlReader, Func<ICoreTextDataAccess> coreTextDataAccessCreator)
		{
			ICoreTextDataAccess textDataAccess = null;

			using (XmlReader subReader = xmlReader.ReadSubtree())
			{
				while (!subReader.EOF)
				{
					// The subtree reader starts in the Initial state with NodeType None, so the
					// first pass always takes the Read branch.
					if (subReader.NodeType == XmlNodeType.Element && string.Equals(subReader.LocalName, XmlCommentText, StringComparison.InvariantCultureIgnoreCase))
					{
						if (textDataAccess == null) textDataAccess = coreTextDataAccessCreator();

						CultureInfo culture = ReadAttributeCulture(subReader);
						// ReadElementContentAsString already moves past the Text end tag, so this
						// branch must not call Read as well, or the following node would be
						// skipped.
						string text = subReader.ReadElementContentAsString();
						textDataAccess[culture] = text;
					}
					else // go down
					{
						subReader.Read();
					}
				}
			}

			return textDataAccess;
		}

		/// <summary>
		/// A missing Culture attribute gives null, and GetCultureInfo throws ArgumentNullException
		/// for it; an unknown culture name throws CultureNotFoundException.
		/// </summary>
		private static CultureInfo ReadAttributeCulture(XmlReader xmlReader)
		{
			string culture = xmlReader.GetAttribute(XmlAttributeCulture);
			return CultureInfo.GetCultureInfo(culture);
		}

		private static int ReadAttributeCommentUId(XmlReader xmlReader)
		{
			var index = ValueTypeConverter.ToType<int>(xmlReader.GetAttribute(XmlAttributeCommentUId), 0);
			return index;
		}

		/// <summary>
		/// Throws VatServiceException when there is no VarItems element, and checks the version
		/// before any line is read. A missing VarLines element gives an empty list. With
		/// lineComments null, every line is built without a comment.
		/// </summary>
		public static IList<IVarLineStorage> ReadXmlItems(XmlReader xmlReader, IVarItemXml varItemXml, Func<IVarTableStorage> getTableObjectFunc, Dictionary<int, ICoreTextDataAccess> lineComments = null)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (!xmlReader.ReadToFollowing(XmlVarItems))
			{
				throw new VatServiceException("The xml must contain the 'VarItems' root element.");
			}
			var version = xmlReader.GetAttribute(XmlAttributeVersion);
			StorageVersion.Current.ThrowIfNotEqual(version);

			IList<IVarLineStorage> varLineStorages = new List<IVarLineStorage>();
			if (!xmlReader.ReadToFollowing(XmlVarLines))
			{
				return varLineStorages;
			}

			using (var subReader = xmlReader.ReadSubtree())
			{
				while (!subReader.EOF && subReader.ReadToFollowing(XmlVarLine))
				{
					var varLineStorage = ReadElementVarLine(subReader, varItemXml, getTableObjectFunc, lineComments);
					if (varLineStorage != null)
					{
						varLineStorages.Add(varLineStorage);
					}
				}
			}

			return varLineStorages;
		}

		/// <summary>
		/// Yields one of three shapes: an empty line when the element has exactly one attribute
		/// (the writer's form for empty lines), a comment line that carries only its UId and
		/// comment, or a full line with attributes and child elements.
		/// </summary>
		private static IVarLineStorage ReadElementVarLine(XmlReader xmlReader, IVarItemXml varItemXml, Func<IVarTableStorage> getTableObjectFunc, Dictionary<int, ICoreTextDataAccess> lineComments)
		{
			var uId = ReadAttributeUId(xmlReader);
			// Any element with a single attribute takes this branch, whatever that attribute is.
			if (xmlReader.AttributeCount == 1)
			{
				return new VarLineStorage(varItemXml, uId, getTableObjectFunc, false, null);
			}

			var comment = GetLineCommentFor(uId, lineComments);

			bool isCommentLine = ReadAttributeIsCommentLine(xmlReader);
			if (isCommentLine)
			{
				return new VarLineStorage(varItemXml, uId, getTableObjectFunc, isCommentLine, comment);
			}

			// These attributes must be read while the reader still sits on VarLine, because
			// ReadElementAddress moves it into the children.
			var refId = ReadAttributeRefId(xmlReader);
			var format = ReadAttributeFormat(xmlReader);
            var mute = ReadAttributeMute(xmlReader);

			var address = ReadElementAddress(xmlReader);
			var name = ReadElementName(xmlReader);
			var monitorValue = ReadElementMonitorValue(xmlReader);
			var userValue = ReadElementUserValue(xmlReader, getTableObjectFunc);
			return new VarLineStorage(varItemXml, uId, getTableObjectFunc, address, name, refId, format, monitorValue, userValue, comment, mute);
		}

		private static int ReadAttributeUId(XmlReader xmlReader)
		{
			var uId = ValueTypeConverter.ToType<int>(xmlReader.GetAttribute(XmlAttributeUId), 0);
			return uId;
		}

		private static bool ReadAttributeIsCommentLine(XmlReader xmlReader)
		{
			return ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeIsCommentLine), false);
		}

		private static int ReadAttributeRefId(XmlReader xmlReader)
		{
			var refId = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeRefId), 0);
			return refId;
		}

		private static Format ReadAttributeFormat(XmlReader xmlReader)
		{
			Format format = ValueTypeConverter.ToEnum(xmlReader.GetAttribute(XmlAttributeFormat), default(Format));
			return format;
		}

		private static bool ReadAttributeMute(XmlReader xmlReader)
		{
			return ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeMute), false);
		}

		/// <summary>
		/// Uses the current node if it is already Address, else descends into VarLine's children.
		/// ReadElementContentAsString leaves the reader on the next sibling, which is usually Name,
		/// so ReadElementName can take it without moving.
		/// </summary>
		private static string ReadElementAddress(XmlReader xmlReader)
		{
			var isAddress = string.Equals(xmlReader.Name, XmlVarLineAddress, StringComparison.InvariantCultureIgnoreCase);
			if (isAddress || xmlReader.ReadToDescendant(XmlVarLineAddress))
			{
				var address = xmlReader.ReadElementContentAsString();
				return ParseString(address);
			}
			return null;
		}

		private static string ReadElementName(XmlReader xmlReader)
		{
			if (!ReadToNextSibling(xmlReader, XmlVarLineName))
			{
				return null;
			}

			var name = xmlReader.ReadElementContentAsString();
			return ParseString(name);
		}

		/// <summary>
		/// Builds a monitor-job value with UId and RefId 0 from TriggerName and Checked only;
		/// Checked falls back to true here but to false for the user value. The reader is not
		/// advanced past MonitorValue, so the UserValue lookup moves on from here.
		/// </summary>
		private static IVarValueStorage ReadElementMonitorValue(XmlReader xmlReader)
		{
			if (!ReadToNextSibling(xmlReader, XmlVarLineMonitorValue))
			{
				return null;
			}
			var triggerName = ParseString(xmlReader.GetAttribute(XmlAttributeTriggerName));
			var @checked = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeChecked), true);
			return new VarValueStorage(0, VatJob.MonitorJob, triggerName, @checked, false, 0, null);
		}

		/// <summary>
		/// The job depends on the table: ForceJob for a force table, UserJob otherwise, so
		/// getTableObjectFunc is called once per user value and its result is dereferenced. The
		/// element text becomes the input string.
		/// </summary>
		private static IVarValueStorage ReadElementUserValue(XmlReader xmlReader, Func<IVarTableStorage> getTableObjectFunc)
		{
			if (!ReadToNextSibling(xmlReader, XmlVarLineUserValue))
			{
				return null;
			}

			var valueUId = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeUserValueUId), 0);
			var triggerName = ParseString(xmlReader.GetAttribute(XmlAttributeTriggerName));
			var @checked = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeChecked), false);
			var refId = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeUserValueRefId), 0);
			var hasCheckedCollision = ValueTypeConverter.ToType(xmlReader.GetAttribute(XmlAttributeHasCheckedCollision), false);

			var job = getTableObjectFunc().IsForceTable ? VatJob.ForceJob : VatJob.UserJob;
			string inputString = null;
			// Content is read only while the reader is on a node; with NodeType None the input
			// string stays null.
			if (xmlReader.NodeType != XmlNodeType.None)
			{
				inputString = ParseString(xmlReader.ReadElementContentAsString());
			}
			return new VarValueStorage(valueUId, job, triggerName, @checked, hasCheckedCollision, refId, inputString);
		}

		/// <summary>
		/// Maps null, empty and whitespace-only strings to null without trimming anything else; for
		/// example "   " gives null, while " DB1 " comes back unchanged.
		/// </summary>
		private static string ParseString(string value)
		{
			return string.IsNullOrWhiteSpace(value) ? null : value;
		}

		/// <summary>
		/// Checks the current node first, case-insensitively, because the previous
		/// ReadElementContentAsString often already left the reader on the wanted element, and
		/// XmlReader.ReadToNextSibling would skip past it to later siblings only.
		/// </summary>
		private static bool ReadToNextSibling(XmlReader reader, string siblingName)
		{
			bool readSuccess = string.Equals(reader.Name, siblingName, StringComparison.InvariantCultureIgnoreCase);
			if (!readSuccess)
			{
				readSuccess = reader.ReadToNextSibling(siblingName);
			}

			return readSuccess;
		}

        /// <summary>
        /// Writes lines before comments inside one VarItems root. A null comment dictionary omits
        /// the Comments element entirely, which ReadXmlComments reads back as an empty dictionary.
        /// </summary>
        public static void WriteXmlItems(XmlWriter xmlWriter, IEnumerable<IVarLineStorage> varLines, IDictionary<int, ICoreTextDataAccess> fixedIndexCommentList = null)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (varLines == null)
			{
				throw new ArgumentNullException("varLines");
			}

			xmlWriter.WriteStartElement(XmlVarItems, XmlNamespaceIECPL);
			xmlWriter.WriteAttributeString(XmlAttributeVersion, StorageVersion.Current.ToString());

			WriteXmlVarLines(xmlWriter, varLines);

            WriteXmlComments(xmlWriter, fixedIndexCommentList);

			xmlWriter.WriteEndElement();
		}

		private static void WriteXmlVarLines(XmlWriter xmlWriter, IEnumerable<IVarLineStorage> varLines)
		{
			xmlWriter.WriteStartElement(XmlVarLines);

			foreach (var varLineStorage in varLines)
			{
				WriteXmlVarLine(xmlWriter, varLineStorage);
			}

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Empty lines get only the UId attribute, which is exactly the single-attribute case the
		/// reader treats as empty. Comment lines add just IsCommentLine. Other lines write their
		/// attributes, then Address, Name, MonitorValue and UserValue in the order the reader
		/// expects, and need non-null monitor and user value storages.
		/// </summary>
		private static void WriteXmlVarLine(XmlWriter xmlWriter, IVarLineStorage varLineStorage)
		{
			xmlWriter.WriteStartElement(XmlVarLine);
			xmlWriter.WriteAttributeString(XmlAttributeUId, varLineStorage.UId.ToString(CultureInfo.InvariantCulture));
			if (!varLineStorage.IsEmpty)
			{
				if (varLineStorage.IsCommentLine)
				{
					xmlWriter.WriteAttributeString(XmlAttributeIsCommentLine, varLineStorage.IsCommentLine.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					xmlWriter.WriteAttributeString(XmlAttributeFormat, varLineStorage.Format.ToString());
					xmlWriter.WriteAttributeString(XmlAttributeRefId, varLineStorage.RefId.ToString(CultureInfo.InvariantCulture));
                    xmlWriter.WriteAttributeString(XmlAttributeMute, varLineStorage.Mute.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteAttributeString(XmlAttributeIsCommentLine, varLineStorage.IsCommentLine.ToString(CultureInfo.InvariantCulture));

					xmlWriter.WriteElementString(XmlVarLineAddress, varLineStorage.DisplayAddressString);
					xmlWriter.WriteElementString(XmlVarLineName, varLineStorage.DisplayTagString);

					xmlWriter.WriteStartElement(XmlVarLineMonitorValue);
					xmlWriter.WriteAttributeString(XmlAttributeUserValueUId, varLineStorage.MonitorValueStorage.UId.ToString());
					xmlWriter.WriteAttributeString(XmlAttributeTriggerName, varLineStorage.MonitorValueStorage.TriggerName);
					xmlWriter.WriteAttributeString(XmlAttributeChecked, varLineStorage.MonitorValueStorage.CheckedIntention.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement(XmlVarLineUserValue);
					xmlWriter.WriteAttributeString(XmlAttributeUserValueUId, varLineStorage.UserValueStorage.UId.ToString());
					xmlWriter.WriteAttributeString(XmlAttributeTriggerName, varLineStorage.UserValueStorage.TriggerName);
					xmlWriter.WriteAttributeString(XmlAttributeChecked, varLineStorage.UserValueStorage.CheckedIntention.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteAttributeString(XmlAttributeHasCheckedCollision, varLineStorage.UserValueStorage.HasCheckedCollision.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteAttributeString(XmlAttributeUserValueRefId, varLineStorage.UserValueStorage.RefId.ToString(CultureInfo.InvariantCulture));
					// The input string becomes the element text; a whitespace-only value reads
					// back as null through ParseString.
					xmlWriter.WriteString(varLineStorage.UserValueStorage.InputString);
					xmlWriter.WriteEndElement();
				}
			}
			xmlWriter.WriteEndElement();
		}

        /// <summary>
        /// Each entry goes through WriteXmlComment, which drops null or empty texts, so the
        /// Comments element can end up with no children.
        /// </summary>
        private static void WriteXmlComments(XmlWriter xmlWriter, IDictionary<int, ICoreTextDataAccess> fixedIndexCommentList)
		{
			if (fixedIndexCommentList == null)
			{
				return;
			}

			xmlWriter.WriteStartElement(XmlComments);

            foreach (var indexComment in fixedIndexCommentList)
			{
				WriteXmlComment(xmlWriter, indexComment.Key, indexComment.Value);
			}

			xmlWriter.WriteEndElement();
		}

		private static void WriteXmlComment(XmlWriter xmlWriter, int uid, ICoreTextDataAccess texts)
		{
			// The cast picks the CultureInfo overload of IsEmpty.
			if (texts == null || texts.IsEmpty((CultureInfo)null))
			{
				return;
			}

			xmlWriter.WriteStartElement(XmlComment);
			xmlWriter.WriteAttributeString(XmlAttributeCommentUId, uid.ToString(CultureInfo.InvariantCulture));
			WriteXmlCommentTexts(xmlWriter, texts);

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes one Text per culture, using culture.Name, which ReadAttributeCulture resolves
		/// back through GetCultureInfo.
		/// </summary>
		private static void WriteXmlCommentTexts(XmlWriter xmlWriter, ICoreTextDataAccess texts)
		{
			var cultures = texts.GetAllCultures();

			foreach (var culture in cultures)
			{
				xmlWriter.WriteStartElement(XmlCommentText);
				xmlWriter.WriteAttributeString(XmlAttributeCulture, culture.Name);
				xmlWriter.WriteString(texts[culture]);
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns null when there is no dictionary, when the UId is 0 (the fallback for a missing
		/// or invalid UId), or when no entry exists for the UId.
		/// </summary>
		private static ICoreTextDataAccess GetLineCommentFor(int uid, Dictionary<int, ICoreTextDataAccess> lineComments)
		{
			if (lineComments == null)
			{
				return null;
			}
			if (uid == 0)
			{
				return null;
			}

			ICoreTextDataAccess result;

			lineComments.TryGetValue(uid, out result);
			return result;
		}
	}
}
