namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    using System;
    using Platform;
    using PlcLanguages.BlockLogic.FLDiagram;
    using PlcLanguages.MEC7Plus;
    using PlcLanguages.MEC7Plus.Instructions;
    using PlcLanguages.PLCFrontEnd;
    using PlcLanguages.Resources;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Symbols;

    /// <summary>
    /// The extensible EnBoxGate.
    /// </summary>
    class ExtensibleEnGate : EnBoxGate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensibleEnGate"/> class.
        /// </summary>
        /// <param name="family"> The fld family. </param>
        /// <param name="type"> Gate type to create. </param>
        public ExtensibleEnGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// Creates a new template instance for a part of this type and a generic T type.
        /// </summary>
        /// <param name="net"> The fld graph. </param>
        /// <param name="partUID"> Part UID. </param>
        /// <returns>
        /// A new instance of the IFLDPartAttributes.
        /// </returns>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // The attributes come from a generic template, so the pin data type is fixed per
            // instance, not by the gate type.
            return GetNewGenericTemplatedPartAttributes(net);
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
            // Two sons are not counted as extensible inputs: a node with 5 sons has cardinality 3.
            return n.CountSons() - 2;
        }

        /// <summary>
        /// Gets the first input connection of a part.
        /// </summary>
        /// <param name="targetType"> FBD, FUP, or EQU type. </param>
        /// <param name="part"> The part to test on. </param>
        /// <returns> B0 connection representing the power flow. </returns>
        public override IFLDPartConnection GetFirstInputConnection(TargetType targetType, IFLDPart part)
        {
            // The first stored connection is taken as B0, the power flow input, whatever its pin
            // name.
            return part.Connections.Values[0];
        }

        /// <summary>
        /// Checks the parent of node n; any number of sons is accepted for an extensible EnBoxGate.
        /// parent = node that has son n.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="nSon">
        /// The n son.
        /// </param>
        /// <returns>
        /// Always true.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// parent argument is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// parent.Part is null.
        /// </exception>
        protected override bool NodeCountOK(IFLDNode parent, int nSon)
        {
            // Both checks run before any member of the part is read, so a missing parent or part
            // fails here with an argument exception.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.Part == null)
            {
                throw new ArgumentException("parent.Part can't be null!", "parent");
            }

            // The card is read but does not change the result. Any number of sons is accepted for
            // an extensible EnBoxGate.
            int resourceCard = 0;
            parent.Part.TryGetSingleCard(out resourceCard);

            // Always true once both null checks pass, so the son count never rejects this gate.
            return true;
        }

    }
}
