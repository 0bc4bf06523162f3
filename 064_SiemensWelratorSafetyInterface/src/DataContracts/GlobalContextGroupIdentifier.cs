/*
 * Carries an identifier kind together with its string value; both are set by the constructor and
 * stay writable through public setters.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public class GlobalContextGroupIdentifier
    {
        public GlobalContextGroupIdentifier(GlobalContextGroupIdentifierType type, string value)
        {
            Type = type;
            Value = value;
        }

        public GlobalContextGroupIdentifierType Type { get; set; }
        public string Value { get; set; }
    }
}
