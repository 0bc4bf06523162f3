/*
 * Holds the optional integer UId attribute of a Reference element and a flag telling whether it is
 * set. Fill treats zero as no UId, and Import takes the value and its presence from
 * GeneralAttributesOpns.Import.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class ReferenceAttributesOpns
	{
		/// <summary>
		/// Uid attribute property
		/// </summary>
		public int UId { get; set; }

		/// <summary>
		/// indicates whether UId property is defined
		/// </summary>
		public bool IsUIdDefined { get; set; }

		internal static ReferenceAttributesOpns Fill( int uId = 0)
		{
			var referenceAttributes = new ReferenceAttributesOpns();
			// Zero means absent, so Fill() or Fill(0) returns an object with IsUIdDefined false
			// and UId 0.
			if (uId != 0)
			{
				referenceAttributes.UId = uId;
				referenceAttributes.IsUIdDefined = true;
			}
			return referenceAttributes;
		}

		internal static void Export(
			XmlWriter xmlWriter,
			ReferenceOpns referenceOpns,
			ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (referenceOpns == null)
			{
				throw new ArgumentNullException("referenceOpns");
			}

			if (referenceOpns.Attributes?.IsUIdDefined ?? false)
			{
			}
		}

		internal static ReferenceAttributesOpns Import(XmlReader xmlReader, string parentUId)
		{
			var referenceAttributes = new ReferenceAttributesOpns();

			bool isUidDefined = false;
			int uId = 0;
			// GeneralAttributesOpns.Import reports through the ref arguments whether a UId was
			// present. The value is copied only in that case; otherwise UId stays 0 and the flag
			// stays false.
			GeneralAttributesOpns.Import(xmlReader, parentUId, ref isUidDefined, ref uId);
			if (isUidDefined)
			{
				referenceAttributes.UId = uId;
				referenceAttributes.IsUIdDefined = true;
			}
			return referenceAttributes;
		}

	}
}
