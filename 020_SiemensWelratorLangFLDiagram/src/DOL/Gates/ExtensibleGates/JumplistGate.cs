namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    using Platform;
    using PlcLanguages.BlockLogic.FLDiagram;
    using PlcLanguages.MEC7Plus;
    using PlcLanguages.MEC7Plus.Instructions;
    using PlcLanguages.PLCFrontEnd;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Symbols;
    using BLPinNames = global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

    /// <summary>
    /// The jump list gate.
    /// </summary>
    class JumpListGate : ExtensibleOutGate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JumpListGate"/> class.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public JumpListGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }


        /// <summary>
        /// Transforms a single connection into 'DO_EXPAND' number of connections. To preserve the layout
        /// they will occupy the same space and position the in the same order the original connection
        /// was. The first of the created connection will inherit all the quoted connections, nets and
        /// wires. The other will be quoted as stand-alone pins (invisible). Crossuids (if any) will be
        /// inherited from the original pin.
        /// </summary>
        /// <param name="part"> The part whose pins are expanded. </param>
        /// <param name="c"> The pin to inherit all. </param>
        /// <param name="p"> The pin to get the largest drag cardinality from. </param>
        /// <returns> The first created pin. </returns>
        public override IFLDPartConnection ExpandManyPins(IFLDPart part, IFLDPartConnection c, IFLDPinInstance p)
        {
            // Destination pins are numbered from zero (Dest0, Dest1, ...), so the expansion must
            // be zero-based as well to match the numbers GetPinID hands out.
            return part.ExpandZeroOrManyZeroBased(c, p);
        }

        /// <summary>
        /// Returns the number of instances of a generic pin based on a struct.
        /// </summary>
        /// <param name="size">Size of the structured data type.</param>
        /// <param name="partAttributes">Part attributes.</param>
        /// <returns>Number of sons.</returns>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // Each element of the structured type becomes one son, with no fixed pins added.
            return size;
        }

        /// <summary>
        /// Gets a pin with the given name, if such pin exists.
        /// </summary>
        /// <param name="targetType"> Not used. </param>
        /// <param name="sonNumber"> The index of the pin in the pin collection. </param>
        /// <param name="attribs"> The part attributes. </param>
        /// <returns> null if not defined, otherwise the pin. </returns>
        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            // A negative son number stands for the box output, checked before the attributes are
            // read.
            if (sonNumber < 0)
            {
                // Out
                return PinID.Get(BLPinNames.Out);
            }

            // The card read from the template sets how many Dest pins exist and where Eno sits.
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

            // With card 3, sons 2, 3 and 4 become Dest0, Dest1 and Dest2. With card 0 this range
            // is empty.
            if (sonNumber > 1 && sonNumber <= resourceCard + 1)
            {
                // Dest0, Dest1, ...
                return new NumberedPinID(BLPinNames.Dest, sonNumber - 2);
            }

            // Eno follows the last Dest pin: with card 3 it is son 5, with card 0 it is son 2. Any
            // higher son number gets null.
            if (sonNumber == resourceCard + 2)
            {
                // eno
                return PinID.Get(BLPinNames.EnOut);
            }

            return null;
        }


    }
}
