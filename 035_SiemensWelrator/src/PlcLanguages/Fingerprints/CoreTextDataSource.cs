using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Fingerprint data of a text object (a compile unit's comment): its text as Unicode, the same in every culture,
	/// followed by the identification of the text. A missing or empty text adds nothing.
	/// </summary>
	public sealed class CoreTextDataSource : SpecializedDataSource
	{
		private readonly ICoreText m_Text;
		private readonly IContentIdentificationProvider m_IdentificationProvider;

		public CoreTextDataSource(ICoreText text, IContentIdentificationProvider identificationProvider)
		{
			m_Text = text;
			m_IdentificationProvider = identificationProvider;
		}

		protected override byte[] IdentificationBuffer => m_IdentificationProvider?.Identification();

		protected override bool WriteInvariantDataToStream(Stream destStream)
		{
			string text = m_Text?.Text;
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			destStream.Write(bytes, 0, bytes.Length);
			return true;
		}

		protected override bool WriteDataToStream(CultureInfo cultureInfo, Stream destStream)
		{
			return WriteInvariantDataToStream(destStream);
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
	}
}
