/*
 * Presents one editor node's debug status by merging a list of debug infos into single values for
 * the text editor. Every member first checks HasDebugValue, which is true only for a non-null,
 * non-empty list. Without it, the item reports age -1, not valid, "???" as text, an empty format
 * list and the no-value color. With infos, the text joins all entries and validity holds if any
 * entry is valid. Age and format list come from the first entry that qualifies, and a chosen
 * display format is pushed to every entry and also kept locally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    public class DebugItem : ITEDebugItem
    {
        private readonly IPLINode m_Node;
        private readonly int m_RefId;
        private readonly int m_DebugInfoUId;
        private readonly List<ITEDebugInfo> m_DebugInfos;
        /// <summary>
        /// BackColor uses this when infos exist and produce text; the no-value color below is used
        /// when the list is null or empty.
        /// </summary>
        private Color m_ItemHasValueColor = Color.FromArgb(255, 200, 100);
        private Color m_ItemHasNoValueColor = Color.FromArgb(255, 255, 128);
        private Color m_ItemIsChangeableColor = Color.FromArgb(255, 230, 200);

        public Color ItemIsChangeableColor
        {
            get { return m_ItemIsChangeableColor; }
        }

        private DisplayFormat m_DisplayFormat;

        #region Konstruktor
        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so entries the caller adds later
        /// take part in every computed property.
        /// </summary>
        public DebugItem(IPLINode node, int refId, int debugInfoUId, List<ITEDebugInfo> debugInfos)
        {
            m_Node = node;
            m_RefId = refId;
            m_DebugInfoUId = debugInfoUId;
            m_DebugInfos = debugInfos;
        }
        #endregion

        #region Properties
        public IPLINode Node
        {
            get { return m_Node; }
        }

        public int RefId
        {
            get { return m_RefId; }
        }

        public int DebugInfoUId
        {
            get { return m_DebugInfoUId; }
        }

        public List<ITEDebugInfo> DebugInfos
        {
            get { return m_DebugInfos; }
        }
        #endregion

        #region Methods
        public virtual Color BackColor
        {
            get
            {
                if (HasDebugValue)
                {
                    // Reached only when infos exist but every entry's text is empty or null, so
                    // the joined string is empty; the item then gets no highlight color at all.
                    if (string.IsNullOrEmpty(OutputString))
                        return Color.Empty;
                    
                    return m_ItemHasValueColor;
                }

                return m_ItemHasNoValueColor;
            }
        }

        public DisplayFormat CurrentDisplayFormat
        {
            get
            {
                return m_DisplayFormat;
            }
        }

        public int DebugValueAge
        {
            get
            {
                // without debug information we have no valid age -> return -1
                if (!HasDebugValue)
                    return -1;

                // List order decides: with entry ages -1, 3, 5 the result is 3, and if no entry
                // has a non-negative age the result is -1.
                foreach (var debugInfo in m_DebugInfos)
                {
                    if (debugInfo.DebugValueAge >= 0)
                        return debugInfo.DebugValueAge;
                }

                return -1;
            }
        }

        public bool HasDebugValue
        {
            get
            {
                return m_DebugInfos != null && m_DebugInfos.Count > 0;
            }
        }

        public bool IsDebugValueValid
        {
            get
            {
                if (!HasDebugValue)
                    return false;

                foreach (var debugInfo in m_DebugInfos)
                {
                    if (debugInfo.IsDebugValueValid)
                        return true;
                }

                return false;
            }
        }

        public virtual string OutputString
        {
            get
            {
                if (HasDebugValue)
                {
                    var outputString = new StringBuilder();
                    foreach (var debugInfo in m_DebugInfos)
                    {
                        // The separator goes only between entries: outputs "1" and "2" give "1", a
                        // space, the two fixed separator characters, a space, then "2".
                        if (outputString.Length > 0)
                            outputString.Append(String.Format(" {0}{1} ", Convert.ToChar(9472),Convert.ToChar(9658)));

                        outputString.Append(debugInfo.OutputString);
                    }
                    return outputString.ToString();
                }

                return "???";
            }
        }

        public virtual IList<DisplayFormat> PossibleDisplayFormatList
        {
            get
            {
                IList<DisplayFormat> formatList = new List<DisplayFormat>();

                if (HasDebugValue)
                {
                    foreach (var debugInfo in m_DebugInfos)
                    {
                        // Returns the first non-empty list; if every entry's list is empty, the
                        // last entry's empty list is returned instead of the fresh one.
                        formatList = debugInfo.PossibleDisplayFormatList;
                        if (formatList.Count > 0)
                            return formatList;
                    }
                }

                return formatList;
            }
        }

        public virtual void SetDisplayFormat(DisplayFormat displayFormat)
        {
            if (HasDebugValue)
            {
                foreach (var debugInfo in m_DebugInfos)
                {
                    debugInfo.SetDisplayFormat(displayFormat);
                }
            }

            // Stored even without infos, so CurrentDisplayFormat reports the last requested
            // format; before any call it holds its type's default value.
            m_DisplayFormat = displayFormat;
        }
        #endregion 
   }
}
