/*
 * Accumulates rows of cell text and renders them as semicolon-separated CSV. Each row is copied
 * when added. ToString writes every cell followed by a separator, so each line ends with a
 * trailing semicolon before the newline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class CSVFile
    {
        public void AddLineData(IEnumerable<string> lineData)
        {
            // ToList takes a snapshot, so later changes to the caller's sequence do not alter the
            // stored row.
            m_FileData.Add(lineData.ToList());
        }

        public override string ToString()
        {
            StringBuilder result = new();

            foreach (List<string> line in m_FileData)
            {
                foreach (string cellData in line)
                {
                    result.Append(ConvertToCSVString(cellData));
                    result.Append(SEPARATOR);
                }

                result.Append(System.Environment.NewLine);
            }

            return result.ToString();
        }

        private string ConvertToCSVString(string x)
        {
            if (x == null)
            {
                return "null";
            }
            // Cells containing the separator, a line break or a quote are wrapped in quotes with
            // inner quotes doubled, so a"b;c becomes "a""b;c"; a null cell is written as the text
            // null.
            return (!x.Contains(SEPARATOR) && !x.Contains('\n') && !x.Contains('\r') && !x.Contains('"')) ? x : $"\"{x.Replace("\"", "\"\"")}\"";
        }



        private const char SEPARATOR = ';';
        private readonly List<List<string>> m_FileData = new();
    }
}
