using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Fingerprint data of a multilingual text (a comment or title): the text of each culture the sink asks for, as
	/// Unicode, followed by the identification of the text. Given a culture name, only the text of that culture
	/// counts (as callers do with the editing culture), whatever culture the sink asks for.
	/// </summary>
	public sealed class CoreTextAttributeDataSource : SpecializedDataSource
	{
		private readonly ICoreTextDataAccess m_Text;
		private readonly IContentIdentificationProvider m_IdentificationProvider;
		private readonly CultureInfo m_FixedCulture;

		public CoreTextAttributeDataSource(ICoreTextDataAccess text, IContentIdentificationProvider identificationProvider)
			: this(text, identificationProvider, null)
		{
		}

		public CoreTextAttributeDataSource(ICoreTextDataAccess text, IContentIdentificationProvider identificationProvider, string cultureName)
		{
			m_Text = text;
			m_IdentificationProvider = identificationProvider;
			m_FixedCulture = string.IsNullOrEmpty(cultureName) ? null : CultureInfo.GetCultureInfo(cultureName);
		}

		protected override byte[] IdentificationBuffer => m_IdentificationProvider?.Identification();

		protected override bool WriteInvariantDataToStream(Stream destStream)
		{
			// Without a fixed culture the text has no culture-independent part.
			return m_FixedCulture != null && WriteText(m_FixedCulture, destStream);
		}

		protected override bool WriteDataToStream(CultureInfo cultureInfo, Stream destStream)
		{
			return WriteText(m_FixedCulture ?? cultureInfo, destStream);
		}

		protected override void WriteData(Func<int, Stream> getOrCreateFragmentStream, Stream defaultStream, Func<IEnumerable<KeyValuePair<int, Stream>>> fragmentStreamsWithContent)
		{
			ProvideDefaultData(defaultStream);
		}

		protected override void WriteData(IEnumerable<KeyValuePair<int, Stream>> fragmentIdStreams)
		{
			foreach (var fragmentIdStream in fragmentIdStreams)
			{
				ProvideDefaultData(fragmentIdStream.Value);
			}
		}

		private bool WriteText(CultureInfo culture, Stream destStream)
		{
			string text = m_Text?[culture];
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			destStream.Write(bytes, 0, bytes.Length);
			return true;
		}
	}
}
