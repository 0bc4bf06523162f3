// Stand-in for the host framework: a formatted text of plain runs and links, as a tooltip paragraph shows it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Automation.Basics.FormattedText.Model
{
    public class FormattedString
    {
        // Each part is a string (plain text) or an AnchorElement; a link counts as one character of the text.
        private readonly List<object> m_Parts = new List<object>();

        public FormattedString()
        {
        }

        public FormattedString(string text)
        {
            Append(text);
        }

        public void Append(string text)
        {
            if (!string.IsNullOrEmpty(text))
                m_Parts.Add(text);
        }

        /// <summary>Puts the link at the character index of the text (the end when the index is the length).</summary>
        public void Insert(int index, AnchorElement anchor)
        {
            if (anchor == null)
                throw new ArgumentNullException(nameof(anchor));
            var text = new List<object>();
            int position = 0;
            bool inserted = false;
            foreach (var part in m_Parts)
            {
                var run = part as string;
                int length = run?.Length ?? 1;
                if (!inserted && index >= position && index < position + length)
                {
                    if (run != null && index > position)
                        text.Add(run.Substring(0, index - position));
                    text.Add(anchor);
                    if (run != null)
                        text.Add(run.Substring(index - position));
                    else
                        text.Add(part);
                    inserted = true;
                }
                else
                {
                    text.Add(part);
                }
                position += length;
            }
            if (!inserted)
            {
                if (index != position)
                    throw new ArgumentOutOfRangeException(nameof(index));
                text.Add(anchor);
            }
            m_Parts.Clear();
            m_Parts.AddRange(text);
        }

        /// <summary>
        /// Replaces the first occurrence (every one with replaceAll) of oldValue in the plain runs, from the character
        /// index startIndex on; with wholeWord only where no letter or digit stands beside it.
        /// </summary>
        public void Replace(string oldValue, int startIndex, string newValue, bool replaceAll, StringComparison comparisonType, bool wholeWord)
        {
            if (string.IsNullOrEmpty(oldValue))
                throw new ArgumentException("The text to replace is empty.", nameof(oldValue));
            int position = 0;
            for (int i = 0; i < m_Parts.Count; i++)
            {
                var run = m_Parts[i] as string;
                if (run == null)
                {
                    position++;
                    continue;
                }
                int from = Math.Max(0, startIndex - position);
                int found;
                while (from <= run.Length && (found = run.IndexOf(oldValue, from, comparisonType)) >= 0)
                {
                    if (wholeWord && !IsWordBoundary(run, found, oldValue.Length))
                    {
                        from = found + 1;
                        continue;
                    }
                    run = run.Substring(0, found) + (newValue ?? string.Empty) + run.Substring(found + oldValue.Length);
                    m_Parts[i] = run;
                    if (!replaceAll)
                        return;
                    from = found + (newValue ?? string.Empty).Length;
                }
                position += run.Length;
            }
        }

        public override string ToString()
        {
            return string.Concat(m_Parts.Select(t => t as string ?? ((AnchorElement)t).Text));
        }

        internal XElement ToXml()
        {
            return new XElement("Paragraph", m_Parts.Select(t => t is AnchorElement anchor ? (object)anchor.ToXml() : new XText((string)t)));
        }

        private static bool IsWordBoundary(string text, int index, int length)
        {
            return (index == 0 || !char.IsLetterOrDigit(text[index - 1]))
                   && (index + length >= text.Length || !char.IsLetterOrDigit(text[index + length]));
        }
    }
}
