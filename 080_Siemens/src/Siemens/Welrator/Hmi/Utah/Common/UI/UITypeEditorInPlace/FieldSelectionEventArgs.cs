/*
 * Event data for a field selection: a start index, a point, the field text and its Formats value,
 * all set by the constructor and left as writable public fields.
 */
using System;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class FieldSelectionEventArgs : EventArgs
    {
        public int StartIndex;
        public Point Pos;
        public string Field;
        public Formats Format;

        /// <summary>
        /// Stores each argument as given, with no checks, so a null text or negative index reaches
        /// handlers unchanged.
        /// </summary>
        public FieldSelectionEventArgs(int idx, Point p, string text, Formats fmt)
        {
            this.StartIndex = idx;
            this.Pos = p;
            this.Field = text;
            this.Format = fmt;
        }
    }
}
