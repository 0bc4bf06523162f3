namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    using Platform;
    using PlcLanguages.BlockLogic.FLDiagram;
    using PlcLanguages.MEC7Plus;
    using PlcLanguages.MEC7Plus.Instructions;
    using PlcLanguages.PLCFrontEnd;
    using PlcLanguages.Resources;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Symbols;
    using BLPinNames = global::Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;


    /// <summary>
    /// An extensible gate with numbered outputs.
    /// </summary>
    class ExtensibleOutGate : ExtensiblePlusGate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensibleOutGate"/> class.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public ExtensibleOutGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Gets a pin with the given name, if such pin exists.
        /// </summary>
        /// <param name="targetType"> Not used. </param>
        /// <param name="sonNumber"> The index of the pin in the pin collection. </param>
        /// <param name="attribs"> Not used. </param>
        /// <returns> null if not defined, otherwise the pin. </returns>
        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            // A negative son number stands for the box output.
            if (sonNumber < 0)
            {
                return PinID.Get(BLPinNames.Out);
            }

            // Sons 0 and 1 are the fixed En and In pins. Every later son becomes a numbered
            // output.
            if (sonNumber == 0)
            {
                return PinID.Get(BLPinNames.En);
            }

            if (sonNumber == 1)
            {
                return PinID.Get(BLPinNames.In);
            }

            // Numbered outputs start at 1: son 2 becomes Out1 and son 3 becomes Out2. Negative son
            // numbers never reach this point.
            --sonNumber;
            return new NumberedPinID(BLPinNames.Out, sonNumber);
        }

        #region helper methods
        #endregion

    }
}
