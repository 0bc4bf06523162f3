/*
 * Immutable event data carrying a chosen color and the name of the sender of the change. Both
 * values are fixed in the constructor and can only be read afterwards.
 */
using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ColorChangeArgs : EventArgs
    {
        private Color newColor;
        private string senderName;

        public ColorChangeArgs(Color newColor, string senderName)
        {
            this.newColor = newColor;
            this.senderName = senderName;
        }

        public Color NewColor
        {
            get
            {
                return newColor; 
            }
        }

        public string SenderName
        {
            get
            {
                return senderName; 
            }
        }
    }
}
