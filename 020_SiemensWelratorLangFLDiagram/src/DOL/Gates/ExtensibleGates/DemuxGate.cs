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
    using CTCompPinNames = global::Siemens.Welrator.PlcLanguages.CodeGenPlus.Internal.FldPinNames;
    using DInfoPinNames = global::Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.FldPinNames;


    /// <summary>
    /// The demux gate.
    /// </summary>
    class DemuxGate : MuxGate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemuxGate"/> class.
        /// Creates a new instance of the demux gate with the given gate type and the given identifier.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public DemuxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Gets a pin with the given name, if such pin exists.
        /// </summary>
        /// <param name="targetType"> Not used. </param>
        /// <param name="sonNumber"> The index of the pin in the pin collection. </param>
        /// <param name="attribs"> The part attributes, contains information about the template. </param>
        /// <returns> The pin or null, if it doesn't exist. </returns>
        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            // A negative son number stands for the box output, checked before the attributes are
            // read.
            if (sonNumber < 0)
            {
                // Out
                return PinID.Get(BLPinNames.Out);
            }

            // The card read from the template sets where the numbered outputs end and where Eno
            // sits.
            int resourceCard = 0;
            attribs.TryGetSingleCard(out resourceCard);

            if (sonNumber == 0)
            {
                // En
                return PinID.Get(BLPinNames.En);
            }

            if (sonNumber == 1)
            {
                // Select
                return PinID.Get(BLPinNames.MxSel);
            }

            if (sonNumber == 2)
            {
                // In
                return PinID.Get(BLPinNames.In);
            }

            if (sonNumber == 3)
            {
                // Else
                return PinID.Get(BLPinNames.Else);
            }

            // Sons 2 and 3 are already taken above, so this range only hands out sons 4 to card +
            // 3. With card 3, sons 4, 5, 6 become Out0, Out1, Out2.
            if (sonNumber > 1 && sonNumber <= resourceCard + 3)
            {
                // Out0, Out1, ...
                return new NumberedPinID(BLPinNames.Out, sonNumber - 4);
            }

            // Eno follows the last numbered output: with card 3 it is son 7. Any higher son number
            // gets null.
            if (sonNumber == resourceCard + 4)
            {
                // Eno
                return PinID.Get(BLPinNames.EnOut);
            }

            return null;
        }

    }
}
