/*
 * Describes the outcome of a ZI order check: parts and wires that mismatch the current or expected
 * order, parts found in a different rung, the fixed mismatches, an overall Error flag, and the
 * part uids in ZI order and in powerline order.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface
{
    internal interface IZICheckResult
    {
        // Properties

        IEnumerable<IFLDWire> WireMismatchesAgainstCurrent { get; }
        IEnumerable<IFLDPart> PartInDifferentRung { get; }
        IEnumerable<IFLDPart> PartMismatchesAgainstExpected { get; }
        IEnumerable<IFLDWire> WireMismatchesAgainstExpected { get; }
        IEnumerable<IFLDPart> PartMismatchesAgainstExpectedFixed { get; }
        IEnumerable<IFLDWire> WireMismatchesAgainstExpectedFixed { get; }

        bool Error { get; }

        IList<int> UIdsOfPartsInZIOrder { get; }
        IList<int> UIdsOfPartsInPowerlineOrder { get; }

        // Methods
        bool ZIOrderContentHasBeenFixed();
    }
}
