using System;
using System.Collections.Generic;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using PlcLanguages = Siemens.Welrator.PlcLanguages;
using PinNames = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Identifies a pin of a part by its name; one shared instance per name (see Get). Pins that
    /// also carry a number (in1, in2 ...) are NumberedPinIDs. The text form is the name without
    /// its "pn_" prefix, followed by the number if there is one.
    /// </summary>
    internal class PinID : FLDInterface.IFLDPartConnectionInternalUId, IComparable
    {
        private const string c_Prefix = "pn_";
        private static readonly Dictionary<PinNames, PinID> s_Pins = new Dictionary<PinNames, PinID>();

        private readonly PinNames m_Name;

        protected PinID(PinNames name)
        {
            m_Name = name;
        }

        public PinNames Name { get { return m_Name; } }

        public virtual int? PinNumber { get { return null; } }

        /// <summary>
        /// The shared pin of the given name.
        /// </summary>
        public static PinID Get(PinNames name)
        {
            lock (s_Pins)
            {
                PinID pin;
                if (!s_Pins.TryGetValue(name, out pin))
                {
                    pin = new PinID(name);
                    s_Pins[name] = pin;
                }
                return pin;
            }
        }

        /// <summary>
        /// Reads the text form back: "en" gives the pin en, "in2" the numbered pin in with number 2;
        /// the name is matched without regard to case. Null gives null.
        /// </summary>
        public static FLDInterface.IFLDPartConnectionInternalUId FromString(string text)
        {
            if (text == null)
            {
                return null;
            }
            int digits = text.Length;
            while (digits > 0 && char.IsDigit(text[digits - 1]))
            {
                digits--;
            }
            PinNames name;
            if (Enum.TryParse(c_Prefix + text, true, out name))
            {
                return Get(name);
            }
            if (digits < text.Length && digits > 0 && Enum.TryParse(c_Prefix + text.Substring(0, digits), true, out name))
            {
                return new NumberedPinID(name, int.Parse(text.Substring(digits)));
            }
            throw new ArgumentException("Unknown pin name: " + text, "text");
        }

        public virtual bool Equals(PinNames pn)
        {
            return m_Name == pn;
        }

        public virtual bool Equals(PinID id)
        {
            return id != null && id.PinNumber == null && m_Name == id.Name;
        }

        public virtual bool Equals(FLDInterface.IFLDPartConnectionInternalUId id)
        {
            return id != null && id.PinNumber == null && m_Name == id.Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FLDInterface.IFLDPartConnectionInternalUId);
        }

        public override int GetHashCode()
        {
            return (int)m_Name;
        }

        /// <summary>
        /// Orders by name; a numbered pin sorts before a bare one (as NumberedPinID.CompareTo
        /// puts bare pins after itself).
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            var other = obj as FLDInterface.IFLDPartConnectionInternalUId;
            if (other == null)
            {
                return -1;
            }
            if (other.PinNumber != null)
            {
                return 1;
            }
            return (int)m_Name - (int)other.Name;
        }

        public override string ToString()
        {
            return m_Name == PinNames.None ? "" : PlcLanguages.BlockLogic.FLDiagram.PinNamesToString.AsString(m_Name).Substring(c_Prefix.Length);
        }
    }
}
