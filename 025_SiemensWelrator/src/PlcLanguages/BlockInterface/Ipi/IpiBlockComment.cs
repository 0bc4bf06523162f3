/*
 * Turns an XML comment blob into a language-to-text dictionary. Each element's Lang attribute is
 * remembered, the next text node supplies the comment, and the pair is stored once both are set.
 * Clear empties the dictionary so it can be filled again.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
	class IpiBlockComment
	{
		internal IDictionary<string, string> BlockComment
		{
			get
			{
				return m_BlockComment;
			}
		}

		internal void SetBlockComment(CoreXmlBlob commentBlob)
		{
			XmlTextReader reader = commentBlob.GetXmlReader();
			reader.XmlResolver = null;
			String lang = null;
			String comment = null;

			try
			{
				while (reader.Read())
				{
					// A pair is stored at the start of the next Read iteration, after the node
					// that follows the text (typically its end tag) has been read.
					if (lang != null && comment != null)
					{
						AddBlockComment(lang, comment);
						lang = null;
						comment = null;
					}

					if (reader.NodeType == XmlNodeType.Element)
					{
						lang = reader.GetAttribute("Lang");
					}
					if (reader.NodeType == XmlNodeType.Text)
					{
						comment = reader.Value;
					}
				}
			}
			finally
			{
				reader.Close();
			}
		}

		internal void Clear()
		{
			m_BlockComment.Clear();
		}
		#region private

		/// <summary>
		/// Empty comments are skipped silently, while an empty language key throws.
		/// </summary>
		private void AddBlockComment(string language, string comment)
		{
			if (String.IsNullOrEmpty(language))
			{
				throw new ArgumentException("Invalid language key!", "language");
			}
			if (String.IsNullOrEmpty(comment))
			{
				return;
			}

			m_BlockComment.Add(language, comment);
		}

		#endregion private

		#region member variables

		private readonly PEDictionary<String, String> m_BlockComment = new PEDictionary<String, String>();

		#endregion
	}
}
