using System;
using System.Diagnostics;
using Siemens.Automation.DomainServices.Online.FingerprintData;

namespace Siemens.Welrator.Lang.Online.QuickCompare.DOL
{
    /// <summary>
    /// Represents a name/value tuple which describes a data item used to calculate the 
    /// online data fingerprint of a S7-1500 software controller target.
    /// </summary>
    [DebuggerDisplay("Type = {Type} | Value = {Value}")]
    internal sealed class FingerprintDataItem : IFingerprintDataItem
    {
        private readonly int m_HashCode;


        /// <summary>
        /// Initializes an instance of <see cref="FingerprintDataItem"/>.
        /// </summary>
        /// <param name="type">The name of the data item.</param>
        /// <param name="value">The value of the data item.</param>
        public FingerprintDataItem(string type, string value)
        {
            this.Type = type;
            this.Value = value;
            // Type and Value never change, so the hash is computed once. Null parts concatenate as
            // empty strings, so a null argument does not throw.
            this.m_HashCode = (Type + Value).GetHashCode();
        }


        /// <inheritdoc cref="IFingerprintDataItem.Type"/>
        public string Type { get; }

        /// <inheritdoc cref="IFingerprintDataItem.Value"/>
        public string Value { get; }


        /// <summary>
        /// Calculates the hash code for this finger print data item.
        /// </summary>
        /// <returns>
        /// The hash code for this finger print data item.
        /// </returns>
        public override int GetHashCode()
        {
            return this.m_HashCode;
        }

        /// <summary>
        /// Returns a string which represents this finger print data item.
        /// </summary>
        /// <returns>
        /// A formatted string which represents this finger print item.
        /// </returns>
        public override string ToString()
        {
            // Example: Type "ChangeCounterRetain" and Value "5" give "ChangeCounterRetain = 5".
            return this.Type + " = " + this.Value;
        }
    }
}
