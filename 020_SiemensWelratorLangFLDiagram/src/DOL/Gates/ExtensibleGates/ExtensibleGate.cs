namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    using Platform;
    using PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Symbols;
    using BLPinNames = global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

    /// <summary>
    /// An extensible gate.
    /// </summary>
    class ExtensibleGate : Gate
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensibleGate"/> class.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public ExtensibleGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }
        #endregion


        /// <summary>
        /// Gets the first input connection of a part.
        /// </summary>
        /// <param name="targetType"> FBD, FUP or EQU type. </param>
        /// <param name="part"> The part to test on. </param>
        /// <returns> B0 i.e. first connection. </returns>
        public override IFLDPartConnection GetFirstInputConnection(TargetType targetType, IFLDPart part)
        {
            // The first stored connection is treated as the first input, whatever its pin name.
            return part.Connections.Values[0];
        }

        #region public methods

        /// <summary>
        /// Gets a pin with the given name, if such pin exists.
        /// </summary>
        /// <param name="targetType"> Not used. </param>
        /// <param name="sonNumber"> The index of the pin in the pin collection. </param>
        /// <param name="attribs"> Not used. </param>
        /// <returns> null if not defined, otherwise the pin. </returns>
        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            // A negative son number stands for the single output.
            if (sonNumber < 0)
            {
                // return Out
                return PinID.Get(BLPinNames.Out);
            }

            // return In1, In2, ... 1-based
            return new NumberedPinID(BLPinNames.In, ++sonNumber);
        }

        /// <summary>
        /// Classifies a wire by its first connection only. Later connections of the wire are not
        /// examined.
        /// </summary>
        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire wire)
        {
            // A wire with no connections, or whose first connection is not a part pin, falls
            // through to None.
            var expression = (wire.AccessHelper.ConnectionCount >= 1 ? wire.Connections[0] : null) as IFLDPartConnection;
            if (expression != null && expression.UId.Name == BLPinNames.Out)
            {
                // An Out pin of a Not gate marks the wire as leaving the negation. Any other
                // part's Out pin marks it as leaving the part.
                if (expression.Part.GateFacade.GateType == GateTypeInternal.Not)
                {
                    return OrigFldContentPartsType.Wire_outOfTheNegation;
                }
                return OrigFldContentPartsType.Wire_outOfThePart;
            }
            return OrigFldContentPartsType.None;
        }
        #endregion





    }
}
