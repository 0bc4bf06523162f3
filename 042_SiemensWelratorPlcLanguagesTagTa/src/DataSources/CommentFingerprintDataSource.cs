/*
 * Feeds the comments of tags and user constants into a fingerprint data sink. ProvideData drops
 * entries that have no comment and sorts each group by name with the invariant culture, so the
 * input order does not change the result. It then adds each comment as a
 * CoreTextAttributeDataSource. Each one is identified by the UTF-8 name followed by a fixed
 * separator for its group, tags first and then constants. Version and changeset come from the
 * optional VersionInfoProvider.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources {
	internal sealed class CommentFingerprintDataSource : IFingerprintDataSource, IFingerprintDataSourceVersionProvider, IVersionInfoProvider {
		private readonly System.Collections.Generic.IEnumerable<ITagFingerprintData> m_InputEAMTZ;
		private readonly System.Collections.Generic.IEnumerable<IUserConstantFingerprintData> m_InputUserConst;
		public IVersionInfoProvider VersionInfoProvider { get; set; }
		FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink) {
			bool contentAdded = false;
			// The query is deferred: filtering, sorting and wrapping happen only when AddContent
			// enumerates it.
			System.Collections.Generic.IEnumerable<CommentFingerprintData> tagDataSequence = m_InputEAMTZ
				.Where(x => x.Comment != null)
				.OrderBy(x => x.Name, StringComparer.InvariantCulture)
				.Select(x => new CommentFingerprintData(x.Name, x.Comment));
			contentAdded |= AddContent(dataSink, tagDataSequence, PredefinedFingerprintContent.TagSeparator);
			System.Collections.Generic.IEnumerable<CommentFingerprintData> userConstData = m_InputUserConst
				.Where(x => x.Comment != null)
				.OrderBy(x => x.Name, StringComparer.InvariantCulture)
				.Select(x => new CommentFingerprintData(x.Name, x.Comment));
			AddContent(dataSink, userConstData, PredefinedFingerprintContent.ConstSeparator);
			return new FingerprintDataProviderResult(DataProviderReturnCode.OK);
		}
		System.Version IVersionInfoProvider.Version {
			get {
				// Gives null when no VersionInfoProvider has been set.
				return VersionInfoProvider?.Version;
			}
		}
		ulong IVersionInfoProvider.Changeset {
			get {
				// Gives 0 when no provider is set or the provider has no changeset.
				return VersionInfoProvider?.Changeset ?? 0;
			}
		}
		public CommentFingerprintDataSource(System.Collections.Generic.IEnumerable<ITagFingerprintData> inputEAMTZ, System.Collections.Generic.IEnumerable<IUserConstantFingerprintData> inputUserConst) {
			m_InputEAMTZ = inputEAMTZ;
			m_InputUserConst = inputUserConst;
		}
		/// <summary>
		/// Returns true only if at least one comment was added. An empty sequence adds nothing at
		/// all, not even its separator.
		/// </summary>
		private static bool AddContent(IFingerprintDataSink dataSink, System.Collections.Generic.IEnumerable<CommentFingerprintData> inputSequence, byte[] separatorContent) {
			int count = 0;
			foreach (CommentFingerprintData data in inputSequence) {
				// The separator is not written as its own entry. It becomes part of each comment's
				// identification.
				TagCommentIdentificationProvider identificationProvider = new TagCommentIdentificationProvider(data.Name, separatorContent);
				dataSink.AddData(new CoreTextAttributeDataSource(data.Comment, identificationProvider));
				count++;
			}
			return count != 0;
		}

		/// <summary>
		/// Holds one fixed 16-byte GUID value per group. A tag and a constant with the same name
		/// therefore still get different identifications.
		/// </summary>
		private static class PredefinedFingerprintContent {
			private static readonly byte[][] s_FixedValues = new byte[2][]
			{
				new Guid("{53ECE507-FE28-43FD-B712-6779B23ADC10}").ToByteArray(),
				new Guid("{2D7C6376-F6EF-4240-91C6-1B49324DA60D}").ToByteArray()
			};
			internal static byte[] TagSeparator => s_FixedValues[0];
			internal static byte[] ConstSeparator => s_FixedValues[1];
		}

		/// <summary>
		/// Pairs a name with its comment so that sorting by name keeps the two together.
		/// </summary>
		private struct CommentFingerprintData {
			private readonly string m_Name;
			private readonly ICoreTextDataAccess m_CommentData;
			public string Name => m_Name;
			public ICoreTextDataAccess Comment => m_CommentData;
			public CommentFingerprintData(string name, ICoreTextDataAccess commentData) {
				m_Name = name;
				m_CommentData = commentData;
			}
		}

		private sealed class TagCommentIdentificationProvider : IContentIdentificationProvider {
			private readonly string m_TagName;
			private readonly byte[] m_SeparatorContent;
			public TagCommentIdentificationProvider(string tagName, byte[] separatorContent) {
				m_TagName = tagName;
				m_SeparatorContent = separatorContent;
			}
			/// <summary>
			/// Builds the name bytes followed by the separator bytes. For example, the tag name "A"
			/// gives 1 byte plus the 16 separator bytes, 17 bytes in all.
			/// </summary>
			byte[] IContentIdentificationProvider.Identification() {
				byte[] tagNameIdentification = System.Text.Encoding.UTF8.GetBytes(m_TagName);
				byte[] removeCommentIdentification = new byte[tagNameIdentification.Length + m_SeparatorContent.Length];
				tagNameIdentification.CopyTo(removeCommentIdentification, 0);
				m_SeparatorContent.CopyTo(removeCommentIdentification, tagNameIdentification.Length);
				return removeCommentIdentification;
			}
		}


	}
}
