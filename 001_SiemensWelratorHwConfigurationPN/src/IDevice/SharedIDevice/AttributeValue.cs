/*
 * Pairs a value read from an attribute with the access code that read reported, which comes from
 * one of two access-code kinds, and reduces either kind to a single okay test and a single
 * core-style code.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.DeviceAccess;
using System;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal struct AttributeValue<T>
    {
        /// <summary>
        /// Each constructor sets exactly one of these two codes and leaves the other null; a
        /// default instance has both null.
        /// </summary>
        private AttributeAccessCode.AccessCode? m_AccessCode;
        private CoreAttributeAccess.AccessCode? m_CoreAttributeAccessCode;

        public AttributeValue(T value, AttributeAccessCode accessCode)
        {
            Value = value;
            m_AccessCode = accessCode.Code;
            m_CoreAttributeAccessCode = null;
        }

        public AttributeValue(T value, CoreAttributeAccess.AccessCode accessCode)
        {
            Value = value;
            m_CoreAttributeAccessCode = accessCode;
            m_AccessCode = null;
        }

        public T Value { get; }
        /// <summary>
        /// With neither code set, as in a default instance, the value counts as okay.
        /// </summary>
        public Boolean IsOkay => m_AccessCode != null
            ? m_AccessCode == AttributeAccessCode.AccessCode.Okay
            : m_CoreAttributeAccessCode == null || m_CoreAttributeAccessCode == CoreAttributeAccess.AccessCode.Okay;

        /// <summary>Whether the attribute was read and holds a value.</summary>
        public bool HasValue => IsOkay && Value != null;

        /// <summary>The code of the read, as the core attribute access names it.</summary>
        public CoreAttributeAccess.AccessCode AccessCode => m_CoreAttributeAccessCode
            ?? (IsOkay ? CoreAttributeAccess.AccessCode.Okay : CoreAttributeAccess.AccessCode.ValueNotSet);

        /// <summary>
        /// Appends each code that is set in parentheses, so a value of 5 read with an Okay code
        /// prints as 5(Okay).
        /// </summary>
        public override String ToString()
        {
            var ret = String.Format("{0}", Value);
            if (m_AccessCode != null) ret += String.Format("({0})", m_AccessCode.Value);
            if (m_CoreAttributeAccessCode != null) ret += String.Format("({0})", m_CoreAttributeAccessCode.Value);
            return ret;
        }
    }
}
