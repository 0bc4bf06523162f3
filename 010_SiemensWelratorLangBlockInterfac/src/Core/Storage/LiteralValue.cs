/*
 * Represents a user-entered value as one string that serves as both display text and value,
 * written to XML as the "v" attribute.
 */
using System;
using System.Xml;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Stellt user edited Werte in der Declaration da
    /// (bspw. Initial-, Actual- und Monitor-Values).
    /// </summary>
    internal sealed class LiteralValue : Value
    {
        #region constructor

        /// <summary>
        /// The string goes to the base as display text and GetStringValue returns that same text,
        /// so the two never differ.
        /// </summary>
        internal LiteralValue(string strValue, uint changeCount = 0) :
            base(ValueKind.LiteralValue, strValue, changeCount)
        {
        }

        #endregion

        #region Value overrides

        public override string GetStringValue()
        {
            return DisplayText;
        }

        #endregion

        #region Value implementation

        protected override void WriteAdditionalData(
            XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteAttributeString("v", DisplayText);
        }
        #endregion
    }
}
