/*
 * Maps the two supported communication directions to localizable texts held in one static table.
 * It converts between them in both directions through the typed hooks of TypeCoverterBase. Two
 * static helpers let callers test and convert plain strings against the string form of the same
 * texts. The same table serves all lookups and the standard values list.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Siemens.Welrator.Safety.UI.Controls;

    /// <summary>
    /// Converter class that converts a direction value to a string
    /// and vice versa.
    /// </summary>
    internal class DirectionTypeConverter : TypeCoverterBase<Direction, MultiLanguageString>
    {
        static private readonly Dictionary<Direction, MultiLanguageString> s_CommunicationDirection =
            new Dictionary<Direction, MultiLanguageString>
                {
                    { Direction.Receive, new MultiLanguageString("CommunicationDirectionReceive", typeof(FailsafeCommunicationsLeaf)) },
                    { Direction.Send, new MultiLanguageString("CommunicationDirectionSend", typeof(FailsafeCommunicationsLeaf)) }
                };

        static public bool IsValidDirection(string direction)
        {
            // True only when some entry's text, turned into a string, equals the input exactly.
            // Call it before ConvertTo(string), which has no fallback.
            return s_CommunicationDirection.Values.Any(t => t.ToString().Equals(direction));
        }

        static public Direction ConvertTo(string direction)
        {
            // Single throws InvalidOperationException when no entry matches, and also if two texts
            // render as the same string.
            return s_CommunicationDirection.Single(t => t.Value.ToString().Equals(direction)).Key;
        }

        protected override Direction ConvertFrom(MultiLanguageString value)
        {
            return s_CommunicationDirection.Single(t => t.Value.Equals(value)).Key;
        }

        protected override MultiLanguageString ConvertTo(Direction value)
        {
            // The indexer throws KeyNotFoundException for a Direction value not in the table.
            return s_CommunicationDirection[value];
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False lets the user enter values outside the offered list. The list holds the
            // Direction keys, not their texts.
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(s_CommunicationDirection.Keys);
        }
    }
}
