/*
 * Converts fingerprint records to and from an XML document whose root element is DataContainer,
 * with one Fingerprint child per record. SerializeToStream writes each record's id, data version,
 * state byte and optional product/provider pair, adds raw data and fragments for valid records,
 * then stamps the root with the highest data version and returns that value. DeserializeFromStream
 * reads the document back lazily. When given a check delegate, it compares the root's
 * mainDataVersion once, before the first fingerprint. If the check reports an invalid mismatch, it
 * yields id-only placeholders carrying the outer version instead of parsing each element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
	internal static class DatabaseXmlSerializer
	{
		private const string c_ElementNameRoot = "DataContainer";
		private const string c_ElementNameFingerprint = "Fingerprint";
		private const string c_RootContainerVersion = "version";
		private const string c_AttributeNameMainDataVersion = "mainDataVersion";
		private const string c_AttributeNameId = "id";
		private const string c_AttributeNameRawData = "rawData";
		private const string c_AttributeNameValidState = "validState";
		private const string c_AttributeNameDataVersion = "dataVersion";
		private const string c_AttributeNameProductVersion = "productver";

		/// <summary>
		/// Byte codes stored in the validState attribute. On reading, 2 maps to IsEnabled false
		/// with ValidState Invalid, and only 1 maps to Valid.
		/// </summary>
		private const byte c_ValidStateAttributeInvalid = 0;
		private const byte c_ValidStateAttributeValid = 1;
		private const byte c_ValidStateAttributeDisabled = 2;

		/// <summary>
		/// This is an iterator, so nothing is read until enumeration starts. A null stream yields
		/// an empty sequence, and a wrong root or malformed XML throws on the first MoveNext, not
		/// at call time. Passing no delegate skips the version check entirely.
		/// </summary>
		public static IEnumerable<FingerprintData> DeserializeFromStream(Stream serializedStream, Func<long, FingerprintIntegrityCheckResult> checkMainDataVersionFunc = null)
		{
			XElement dataContainerElement = LoadDataContainer(serializedStream);
			if (dataContainerElement == null)
			{
				yield break;
			}

			// XName comparison includes the namespace, so a DataContainer root in any namespace is
			// rejected here.
			if (dataContainerElement.Name != s_XNameRootElement)
			{
				throw new ArgumentException("The passed stream does not contain the expected root-element. The root-element of the stream is named: " + dataContainerElement.Name);
			}

			// The attribute is only looked up when a delegate exists. Older data without
			// mainDataVersion leaves it null, which also skips the check.
			XAttribute mainDataVersionAttribute = checkMainDataVersionFunc != null ? dataContainerElement.Attribute(s_XNameMainDataVersionAttribute) : null;
			bool mainContainerIntegrityError = false; // in case mainContainer contained no dataVersion setting AND checkMainDataVersionFunc exists and there is an integrity issue
			long dataVersionOuter = long.MinValue;

			foreach (XElement fingerprintElement in dataContainerElement.Elements(s_XNameFingerprintElement))
			{
				// The check sits inside the loop, so a container with no Fingerprint elements
				// never calls the delegate.
				if (mainDataVersionAttribute != null)
				{
					// checks dataVersion of mainContainer with FingerprintRegistry to have known valid version for all fingerprints.
					long dataVersionInner = long.Parse(mainDataVersionAttribute.Value);
					// mainDataVersion must parse as a long, or long.Parse throws FormatException.
					// A mismatch is only acted on when the outer version is non-zero. If the
					// reported state is anything other than Invalid, a DataIntegrityException
					// stops the read; if it is Invalid, the remaining elements become
					// placeholders.
					FingerprintIntegrityCheckResult result = checkMainDataVersionFunc(dataVersionInner);
					if (result.HasIntegrityError && (result.DataVersionOuter != 0))  // we assume all fingerprints have the same version as we do not expect specifics for a task
					{
						mainContainerIntegrityError = true;
						dataVersionOuter = result.DataVersionOuter;  // interesting for nonstrict versions

						if (result.DataValidState != (byte)ValidityState.Invalid)
						{
							throw new DataIntegrityException("The data-version on the container does not match the expected version!\r\nThis usually indicates a consistency error with flushing the stream and the attributes!\r\n" +
															 $"DataVersion [Outer]: {result.DataVersionOuter} DataVersion [Inner]: {dataVersionInner}");
						}
					}
					// Clearing the attribute makes the check run only once. The error flag set
					// above stays in force for every later element.
					mainDataVersionAttribute = null; // only needed for the first fingerprint! (to save some effort...)
				}

				// Accepts the current lowercase name or the legacy capitalised one. One of them
				// must be present because its value is read directly.
				XAttribute fingerprintIdAttribute = GetAttributeWithOptionalOldVersion(fingerprintElement, s_XNameIdAttribute, "Id");
				var fingerprintId = new FingerprintId(fingerprintIdAttribute.Value);
				
				// Placeholders carry only the id and the outer data version, with no product,
				// provider, raw data or fragments.
				if (mainContainerIntegrityError)
				{
					// avoids full read of fingerprintElement! (pre-checks dataVersion of Fingerprint containers in case mainContainer had no versioning (old data))
					// fingerprint has new version in mainContainer but cannot be read by FpInfra --> hand over with dataVersionOuter
					yield return new FingerprintData(fingerprintId, null, null) { DataVersion = dataVersionOuter };
				}
				else
				{
					yield return CreateFingerprintFromXElementData(fingerprintId, fingerprintElement);
				}
			}
		}

		/// <summary>
		/// Returns the document's first node only if it is an element. A leading comment, for
		/// example, yields null, and deserialization then produces nothing.
		/// </summary>
		private static XElement LoadDataContainer(Stream serializedStream)
		{
			if (serializedStream == null)
			{
				return null;
			}
			XmlReaderSettings xmlReaderSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
			// Whitespace is dropped so that formatting between elements does not create text
			// nodes.
			xmlReaderSettings.IgnoreWhitespace = true;
			using (var xmlReader = XmlReader.Create(serializedStream, xmlReaderSettings))
			{
				var xMainContainer = SecureXDocument.Load(xmlReader);
				return xMainContainer?.FirstNode as XElement;
			}
		} 

		/// <summary>
		/// validState is required and parsed as a byte, rawData is optional base64, and dataVersion
		/// defaults to 0 when absent. productver is split into product and provider. For example,
		/// validState "2" gives ValidState Invalid and IsEnabled false.
		/// </summary>
		private static FingerprintData CreateFingerprintFromXElementData(FingerprintId fingerprintId, XElement xElement)
		{
			XAttribute xValidStateAttribute = GetAttributeWithOptionalOldVersion(xElement, s_XNameValidStateAttribute, "ValidState");
			XAttribute xRawDataAttribute = GetAttributeWithOptionalOldVersion(xElement, s_XNameRawDataAttribute, "RawData");
			XAttribute xDataVersionAttribute = xElement.Attribute(s_XNameDataVersionAttribute);
			XAttribute xProductVersionAttribute = xElement.Attribute(s_XNameProductVersionAttribute);

			byte validState = byte.Parse(xValidStateAttribute.Value);
			byte[] rawData = xRawDataAttribute != null ? Convert.FromBase64String(xRawDataAttribute.Value) : null;
			long dataVersion = xDataVersionAttribute != null ? long.Parse(xDataVersionAttribute.Value) : 0;
			var productProviderValuePair = DestructureProductAndProvider(xProductVersionAttribute?.Value);

			// Fragments stay null when the element has no Fragment children.
			var fpData = new FingerprintData(fingerprintId, productProviderValuePair?.Item1, productProviderValuePair?.Item2)
							 {
								 RawData = rawData,
								 ValidState = validState == c_ValidStateAttributeValid ? ValidityState.Valid : ValidityState.Invalid,
								 IsEnabled = !(validState == c_ValidStateAttributeDisabled),
								 DataVersion = dataVersion,
								 Fragments = FragmentsXmlSerializationHelper.ReadFragmentsFrom(xElement)
							 };
			return fpData;
		}

		/// <summary>
		/// Tries the current attribute name first, then the legacy name. It returns null only when
		/// both are missing or no legacy name is given.
		/// </summary>
		private static XAttribute GetAttributeWithOptionalOldVersion(XElement xElement, XName attributeName, string alternativeName)
		{
			XAttribute xValidStateAttribute = xElement.Attribute(attributeName);
			if (xValidStateAttribute != null)
			{
				return xValidStateAttribute;
			}
			if (string.IsNullOrEmpty(alternativeName))
			{
				return null;
			}
			return xElement.Attribute(XName.Get(alternativeName));
		}

		public static long SerializeToStream(Stream serializeStream, IEnumerable<FingerprintData> fingerprintData)
		{
			//++++++++ create main container
			var xMainContainer = new XElement(s_XNameRootElement);
			xMainContainer.Add(new XAttribute(s_XNameRootContainerVersionAttribute, new Version(1, 0, 0, 0).ToString()));
			// Starting at long.MinValue lets any version, including negative ones, become the
			// maximum.
			long highestDataVersion = long.MinValue; // used for later backup-check (main-container-version now is "side-effect-free")

			foreach (FingerprintData tmpFingerprintData in fingerprintData)
			{
				if (highestDataVersion < tmpFingerprintData.DataVersion)
				{
					highestDataVersion = tmpFingerprintData.DataVersion;
				}
				// productver is omitted only when both versions are null. A single null becomes an
				// empty side: product "V1" with no provider is written as "V1;", which reading
				// turns back into ("V1", null).
				var xFingerprintData =
					new XElement(s_XNameFingerprintElement,
								 new XAttribute(s_XNameIdAttribute, tmpFingerprintData.Id.SerializableId),
								 new XAttribute(s_XNameDataVersionAttribute, tmpFingerprintData.DataVersion),
								 new XAttribute(s_XNameValidStateAttribute, ValidStateAttributeValue(tmpFingerprintData)),
								 tmpFingerprintData.ProductVersion == null && tmpFingerprintData.ProviderVersion == null ? null
									 : new XAttribute(s_XNameProductVersionAttribute, tmpFingerprintData.ProductVersion + ";" + tmpFingerprintData.ProviderVersion));
				// The test is on ValidState alone, so a disabled record whose ValidState is Valid
				// still gets raw data and fragments, next to a state byte of 2.
				if (tmpFingerprintData.ValidState == ValidityState.Valid)
				{
					xFingerprintData.Add(new XAttribute(s_XNameRawDataAttribute, Convert.ToBase64String(tmpFingerprintData.RawData)));
					FragmentsXmlSerializationHelper.WriteFragmentsTo(xFingerprintData, tmpFingerprintData.Fragments);
				}
				xMainContainer.Add(xFingerprintData);
			}

			// connect dataVersion of fingerprints with mainContainer
			xMainContainer.Add(new XAttribute(s_XNameMainDataVersionAttribute, highestDataVersion));

			//++++++++ write everything
			xMainContainer.Save(serializeStream, SaveOptions.OmitDuplicateNamespaces); // OmitDuplicateNamespaces should disable namespace-written-per-entry and create only one at top-level attribute!

			// The root's mainDataVersion is added after the loop because the maximum is known only
			// then. The deserializer passes that value to its check delegate.
			return highestDataVersion;
		}

		/// <summary>
		/// Splits on ';'. One part gives a product only, two parts give both, and whitespace-only
		/// parts become null. More than two parts, as with a product containing ';', throws. For
		/// example, ";V2" gives (null, "V2").
		/// </summary>
		private static Tuple<string,string> DestructureProductAndProvider(string combinedString)
		{
			if (combinedString == null)
			{
				return null;
			}
			string[] splitStrings = combinedString.Split(new[] {';'});
			switch (splitStrings.Length)
			{
				case 0:
					return null;
				case 1:
					return new Tuple<string, string>(string.IsNullOrWhiteSpace(splitStrings[0]) ? null : splitStrings[0], null);
				case 2:
					return new Tuple<string, string>(string.IsNullOrWhiteSpace(splitStrings[0]) ? null : splitStrings[0],
													 string.IsNullOrWhiteSpace(splitStrings[1]) ? null : splitStrings[1]);
				default:
					throw new ArgumentException("It is not expected that there are more than two entries in the input data!");
			}
		}

		/// <summary>
		/// Disabled takes precedence: a disabled record writes 2 whatever its ValidState.
		/// </summary>
		private static byte ValidStateAttributeValue(FingerprintData tmpFingerprintData)
		{
			if (!tmpFingerprintData.IsEnabled)
			{
				return c_ValidStateAttributeDisabled;
			}
			return tmpFingerprintData.ValidState == ValidityState.Valid ? c_ValidStateAttributeValid : c_ValidStateAttributeInvalid;
		}

		/// <summary>
		/// None of these names has a namespace, so they match unprefixed elements and attributes
		/// only.
		/// </summary>
		private static readonly XName s_XNameRootElement = XName.Get("DataContainer");
		private static readonly XName s_XNameFingerprintElement = XName.Get("Fingerprint");
		private static readonly XName s_XNameRootContainerVersionAttribute = XName.Get("version");
		private static readonly XName s_XNameMainDataVersionAttribute = XName.Get("mainDataVersion");
		private static readonly XName s_XNameIdAttribute = XName.Get("id");
		private static readonly XName s_XNameRawDataAttribute = XName.Get("rawData");
		private static readonly XName s_XNameValidStateAttribute = XName.Get("validState");
		private static readonly XName s_XNameDataVersionAttribute = XName.Get("dataVersion");
		private static readonly XName s_XNameProductVersionAttribute = XName.Get("productver");
	}
}
