/*
 * Identifies a pin by a PinNames value together with a numeric index. Two instances are equal only
 * when both parts match. Sorting is by name, then by number. The string form is the name text with
 * its first three characters removed, followed by the number.
 */
using System;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using PlcLanguages = Siemens.Welrator.PlcLanguages;

#pragma warning disable 1591
#pragma warning disable 6054
#pragma warning disable 6055
#pragma warning disable 6058
#pragma warning disable 6059
#pragma warning disable 6062
#pragma warning disable 6063
#pragma warning disable 6250
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// PinNumber always has a value here.
    /// </summary>
    internal class NumberedPinID : PinID, FLDInterface.IFLDPartConnectionInternalUId, IComparable
    {
        private int m_pinNumber;

        public NumberedPinID(PlcLanguages.BlockLogic.FLDiagram.PinNames name, int pinNumber)
            : base(name)
        {
            m_pinNumber = pinNumber;
        }

        public override int? PinNumber { get { return m_pinNumber; } }

        public override int GetHashCode()
        {
            // Mixes the number into the name's enum value; for example, name value 2 with pin 3
            // gives 2 + 63*3 = 191.
            return (int)Name + 63 * m_pinNumber;
        }

        /// <summary>
        /// A bare pin name never equals a numbered pin.
        /// </summary>
        public override bool Equals(PlcLanguages.BlockLogic.FLDiagram.PinNames pn)
        {
            return false;
        }

        /// <summary>
        /// Anything that is not a NumberedPinID is unequal, including a plain PinID with the same
        /// name.
        /// </summary>
        public override bool Equals(PinID id)
        {
            NumberedPinID other = id as NumberedPinID;
            if (other == null)
            {
                return false;
            }
            return Name == other.Name && m_pinNumber == other.m_pinNumber;
        }

        public override bool Equals(object obj)
        {
            // Delegates to the PinID overload after the type check, so both paths compare name and
            // number.
            NumberedPinID other = obj as NumberedPinID;
            if (other == null)
            {
                return false;
            }
            return Equals((PinID)other);
        }

        public override bool Equals(FLDInterface.IFLDPartConnectionInternalUId id)
        {
            NumberedPinID other = id as NumberedPinID;
            if (other == null)
            {
                return false;
            }
            return Name == other.Name && m_pinNumber == other.m_pinNumber;
        }

        /// <summary>
        /// A non-NumberedPinID argument, including null, returns -1, placing this instance first.
        /// </summary>
        public override int CompareTo(object obj)
        {
            NumberedPinID other = obj as NumberedPinID;
            if (other == null)
            {
                return -1;
            }
            if (Name == other.Name)
            {
                // Same name: pins 5 and 2 give 3, so pin 5 sorts after pin 2.
                return m_pinNumber - other.m_pinNumber;
            }
            return (int)Name - (int)other.Name;
        }

        public override string ToString()
        {
            string text = "";
            // With name None only the number is written, for example "7".
            if (Name != PlcLanguages.BlockLogic.FLDiagram.PinNames.None)
            {
                text = PlcLanguages.BlockLogic.FLDiagram.PinNamesToString.AsString(Name).Substring(3);
            }
            text += m_pinNumber.ToString();
            return text;
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 6054
#pragma warning restore 6055
#pragma warning restore 6058
#pragma warning restore 6059
#pragma warning restore 6062
#pragma warning restore 6063
#pragma warning restore 6250
