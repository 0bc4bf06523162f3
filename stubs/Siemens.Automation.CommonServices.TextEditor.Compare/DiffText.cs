// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Compare class DiffText, as the PLC languages name it:
// compares two texts line by line (longest common subsequence of the lines) and lists where they differ.
using System.Collections.Generic;
using System.Text;

namespace Siemens.Automation.CommonServices.TextEditor.Compare
{
    public static class DiffText
    {
        /// <summary>
        /// The differences of the lines of two texts, in order. Lines compare after trimming
        /// (trimSpace), without any white space (ignoreSpace) and case-insensitively (ignoreCase)
        /// as asked.
        /// </summary>
        public static DiffItem[] DiffLines(string textFirst, string textSecond, bool trimSpace, bool ignoreSpace, bool ignoreCase)
        {
            string[] first = Lines(textFirst, trimSpace, ignoreSpace, ignoreCase);
            string[] second = Lines(textSecond, trimSpace, ignoreSpace, ignoreCase);

            // common[i, j]: length of the longest common subsequence of first[i..] and second[j..].
            var common = new int[first.Length + 1, second.Length + 1];
            for (int i = first.Length - 1; i >= 0; i--)
            {
                for (int j = second.Length - 1; j >= 0; j--)
                {
                    common[i, j] = first[i] == second[j]
                        ? common[i + 1, j + 1] + 1
                        : System.Math.Max(common[i + 1, j], common[i, j + 1]);
                }
            }

            var items = new List<DiffItem>();
            int a = 0, b = 0, startA = 0, startB = 0;
            while (a < first.Length || b < second.Length)
            {
                if (a < first.Length && b < second.Length && first[a] == second[b])
                {
                    AddItem(items, startA, startB, a, b);
                    a++;
                    b++;
                    startA = a;
                    startB = b;
                }
                else if (b >= second.Length || (a < first.Length && common[a + 1, b] >= common[a, b + 1]))
                {
                    a++;
                }
                else
                {
                    b++;
                }
            }
            AddItem(items, startA, startB, a, b);
            return items.ToArray();
        }

        private static void AddItem(List<DiffItem> items, int startA, int startB, int a, int b)
        {
            if (a > startA || b > startB)
            {
                items.Add(new DiffItem(startA, startB, a - startA, b - startB));
            }
        }

        private static string[] Lines(string text, bool trimSpace, bool ignoreSpace, bool ignoreCase)
        {
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (trimSpace)
                {
                    line = line.Trim();
                }
                if (ignoreSpace)
                {
                    var withoutSpace = new StringBuilder(line.Length);
                    foreach (char c in line)
                    {
                        if (!char.IsWhiteSpace(c))
                        {
                            withoutSpace.Append(c);
                        }
                    }
                    line = withoutSpace.ToString();
                }
                if (ignoreCase)
                {
                    line = line.ToLowerInvariant();
                }
                lines[i] = line;
            }
            return lines;
        }
    }
}
