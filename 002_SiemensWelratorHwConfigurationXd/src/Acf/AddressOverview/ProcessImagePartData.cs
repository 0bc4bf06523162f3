/*
 * Maps a PIP number to its display text from a fixed list built at construction: 18 resource texts
 * for numbers 0 to 17, followed by "---" at index 18.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    internal class ProcessImagePartData
    {
        private List<string> m_PipStrings;

        public ProcessImagePartData()
        {
            GeneratePipStrings();
        }

        /// <summary>
        /// Numbers 0 to 18 return their entry, larger numbers return "---", and negative numbers
        /// return the last entry, which is also "---". For example, 5 gives the text for 05, while
        /// 25 and -1 give "---". The empty string is returned only for a null or empty list, which
        /// the constructor never leaves.
        /// </summary>
        public string GetString(int number)
        {
            if (m_PipStrings != null)
            {
                int count = m_PipStrings.Count;
                if (count > 0)
                {
                    if (number >= 0)
                    {
                        if (number <= count - 1)
                        {
                            return m_PipStrings[number];
                        }
                        else
                        {
                            return "---";
                        }
                    }
                    else
                    {
                        return m_PipStrings[count - 1];
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The position of each entry is its lookup key: the text at index n is returned for PIP n,
        /// so inserting or reordering lines shifts every later number.
        /// </summary>
        private void GeneratePipStrings()
        {
            m_PipStrings = new List<string>();

            m_PipStrings.Clear();
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_00);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_01);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_02);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_03);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_04);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_05);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_06);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_07);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_08);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_09);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_10);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_11);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_12);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_13);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_14);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_15);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_16);
            m_PipStrings.Add(Resources.Text_ProcessImagePartNumber_17);
            m_PipStrings.Add("---");    // no value
        }
    }
}
