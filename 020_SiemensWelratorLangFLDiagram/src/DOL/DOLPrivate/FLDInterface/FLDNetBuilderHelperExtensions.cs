/*
 * Forwards each creation call to the net builder helper with a null uid, so the builder assigns
 * the uid itself. The part type, add mode and add index pass through unchanged, and the add mode
 * defaults to Append with an index of -1.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The builder's creation calls in the form the language conversions use: without a uid (the builder picks
    /// one), the gate type named as the part type.
    /// </summary>
    internal static class FLDNetBuilderHelperExtensions
    {
        public static IFLDWire CreateWire(this IFLDNetBuilderHelper builder)
        {
            // The null uid leaves the choice of the wire's uid to the builder.
            return builder.CreateWire(null);
        }

        public static IFLDPart CreatePart(this IFLDNetBuilderHelper builder, GateTypeInternal partType,
                                          ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            // Same forwarding as for wires, with the gate type passed as the part type.
            return builder.CreatePart(null, partType, addMode, addIndex);
        }

        public static IFLDPart CreatePartForNot(this IFLDNetBuilderHelper builder, GateTypeInternal partType,
                                                ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            return builder.CreatePartForNot(null, partType, addMode, addIndex);
        }

        /// <summary>
        /// The input count goes to the builder unchanged; no bound is checked here.
        /// </summary>
        public static IFLDPart CreatePartForBooleanLogic(this IFLDNetBuilderHelper builder, GateTypeInternal partType, int inputCount,
                                                         ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1)
        {
            return builder.CreatePartForBooleanLogic(null, partType, inputCount, addMode, addIndex);
        }
    }
}
