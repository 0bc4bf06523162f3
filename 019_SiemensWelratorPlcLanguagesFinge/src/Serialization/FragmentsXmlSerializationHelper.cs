/*
 * Writes and reads Fragment child elements, each holding an integer id and base64 raw data.
 * DatabaseXmlSerializer calls WriteFragmentsTo when saving a valid fingerprint and
 * ReadFragmentsFrom for each fingerprint element it loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
	internal static class FragmentsXmlSerializationHelper
	{
		private const string c_ElementNameFragment = "Fragment";
		private const string c_AttributeNameFragmentId = "id";
		private const string c_AttributeNameRawData = "rawData";

	    /// <summary>
	    /// Null fragment collections and null values are skipped. The result is true only if at
	    /// least one element was added, so {(1, null)} adds nothing and returns false. Duplicate
	    /// keys are written as given.
	    /// </summary>
	    public static bool WriteFragmentsTo(XElement containerElement, IEnumerable<KeyValuePair<int, byte[]>> fragments)
	    {
	        bool anyFragmentWritten = false;
	        if (fragments != null)
	        {
	            foreach (var tmpFragmentPair in fragments)
	            {
	                if (tmpFragmentPair.Value != null)
	                {
	                    anyFragmentWritten = true;
	                    XElement fragmentElement =
	                        new XElement(s_XNameFragmentElement,
	                                        new XAttribute(s_XNameFragmentIdAttribute, tmpFragmentPair.Key),
	                                        new XAttribute(s_XNameRawDataAttribute, Convert.ToBase64String(tmpFragmentPair.Value)));
	                    containerElement.Add(fragmentElement);
	                }
	            }
	        }
	        return anyFragmentWritten;
	    }

		/// <summary>
		/// No fragments yields null rather than an empty list. Otherwise the list is returned
		/// behind a read-only wrapper.
		/// </summary>
		public static IList<KeyValuePair<int, byte[]>> ReadFragmentsFrom(XElement xElement)
		{
			List<KeyValuePair<int, byte[]>> fragments = ReadEnumerableFragmentsFrom(xElement).ToList();
			if (fragments.Count == 0)
			{
				return null;
			}
			return fragments.AsReadOnly();
		}

		private static IEnumerable<KeyValuePair<int, byte[]>> ReadEnumerableFragmentsFrom(XElement xElement)
		{
			foreach (XElement fragmentElement in xElement.Elements(s_XNameFragmentElement))
			{
				XAttribute idFragmentAttribute = fragmentElement.Attribute(s_XNameFragmentIdAttribute);
				XAttribute rawDataFragmentAttribute = fragmentElement.Attribute(s_XNameRawDataAttribute);

				// The id attribute is required and must parse as an int. A missing rawData becomes
				// a null value, which WriteFragmentsTo would skip on a later save.
				int fragmentId = int.Parse(idFragmentAttribute.Value);
                byte[] fragmentData = rawDataFragmentAttribute != null
                                          ? Convert.FromBase64String(rawDataFragmentAttribute.Value)
                                          : null;
				yield return new KeyValuePair<int, byte[]>(fragmentId, fragmentData);
			}
		}

		private static readonly XName s_XNameFragmentElement = XName.Get("Fragment");
		private static readonly XName s_XNameFragmentIdAttribute = XName.Get("id");
		private static readonly XName s_XNameRawDataAttribute = XName.Get("rawData");
	}
}
