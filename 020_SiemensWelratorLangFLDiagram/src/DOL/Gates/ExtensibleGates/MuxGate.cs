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
    using CTCompPinNames = global::Siemens.Welrator.PlcLanguages.CodeGenPlus.Internal.FldPinNames;
    using DInfoPinNames = global::Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.FldPinNames;



    /// <summary>
    /// The mux gate.
    /// </summary>
    class MuxGate : ExtensiblePlusGate
    {
        /// <summary>
        /// The number of sons of a mux node beyond its cardinality.
        /// </summary>
        private const int m_PinsMoreThanCard = 5;


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MuxGate"/> class.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public MuxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }
        #endregion

        /// <summary>
        /// Creates a new template instance for a part of this type and a generic type.
        /// </summary>
        /// <param name="net"> The fld graph. </param>
        /// <param name="partUID"> Part UID. </param>
        /// <returns>
        /// A new instance of the IFLDPartAttributes.
        /// </returns>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // The attributes come from a generic template, so the data type of the inputs and the
            // output is set per instance.
            return GetNewGenericTemplatedPartAttributes(net);
        }

        #region public methods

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
            // Inputs are numbered from zero (In0, In1, ...), so the expansion must be zero-based
            // to match the numbers GetPinID hands out.
            return part.ExpandZeroOrManyZeroBased(c, p);
        }

        /// <summary>
        /// Calculates the cardinality of a node.
        /// </summary>
        /// <param name="n">
        /// The node.
        /// </param>
        /// <returns>
        /// The calculated cardinality of the node.
        /// </returns>
        public override int CalcCardinality(IFLDNode n)
        {
            // Five sons are not counted as numbered inputs: a node with 7 sons gives cardinality
            // 2.
            return n.CountSons() - MuxGate.m_PinsMoreThanCard;
        }

        /// <summary>
        /// Gets a pin with the given name, if such pin exists.
        /// </summary>
        /// <param name="targetType"> Not used. </param>
        /// <param name="sonNumber"> The index of the pin in the pin collection. </param>
        /// <param name="attribs">The part attributes, contains information about the template.</param>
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

            // The card read from the template sets how many numbered inputs exist. Else, Out and
            // Eno are placed right after them.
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

            // With card 2, sons 2 and 3 become In0 and In1. With card 0 this range is empty and
            // son 2 is already Else.
            if (sonNumber > 1 && sonNumber <= resourceCard + 1)
            {
                // In0, In1, ...
                return new NumberedPinID(BLPinNames.In, sonNumber - 2);
            }

            // With card 2, Else is son 4, Out is son 5 and Eno is son 6. Any higher son number
            // gets null.
            if (sonNumber == resourceCard + 2)
            {
                // Else
                return PinID.Get(BLPinNames.Else);
            }

            // Out is reachable both through a negative son number and through this position after
            // Else.
            if (sonNumber == resourceCard + 3)
            {
                // Out
                return PinID.Get(BLPinNames.Out);
            }

            if (sonNumber == resourceCard + 4)
            {
                // eno
                return PinID.Get(BLPinNames.EnOut);
            }

            return null;

        }

        #region helper methods
        #endregion

    }
    #endregion
}
