/*
 * Holds an inherited constant as plain data (display text, value string, reference id and constant
 * kind) and writes it as XML without consulting any ident manager.
 */
using System;
using System.Diagnostics;
using System.Xml;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Speichert die Daten einer vererbten Konstante als Xml-ähnliches Objektgeflecht im <see cref="CoreObject"/>-Datencontainer.
    /// </summary>
    [DebuggerDisplay("inherited constant '{DisplayText,nq}'={GetStringValue(),nq}")]
    internal sealed class InheritedConstant : Value
    {
        #region constructor

        internal InheritedConstant(
            string display,
            int refId,
            string value,
            uint changeCount,
            ConstantKind constantKind) :
            base(ValueKind.InheritedConstant, display, changeCount)
        {
            m_Value = value;
            // RefId is kept in memory only; WriteAdditionalData does not write it.
            RefId = refId;
            ConstantKind = constantKind;
        }

        #endregion

        #region properties

        public int RefId { get; }

        public ConstantKind ConstantKind { get; }

        #endregion

        #region Value overrides

        public override string GetStringValue()
        {
            return m_Value;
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

            // Writes only value, display text and kind, so unlike ConstantValue no ident ids or
            // scope appear in the XML.
            writer.WriteAttributeString("v", m_Value);
            writer.WriteAttribute("Display", DisplayText);
            writer.WriteAttribute("CK", ConstantKind);
        }

        private readonly string m_Value;
        #endregion
    }
}
