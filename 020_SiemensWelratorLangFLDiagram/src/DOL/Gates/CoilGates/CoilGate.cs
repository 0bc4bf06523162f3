/*
 * Turns a coil node into plus-generator operand code and, for set and reset coils, into ProDiag
 * storage statements. ParseBody looks up the part connection at the compile pin, tags the
 * connected wire's generator data with the node's tree reference when none is set, then passes the
 * connection to the plus generator. Sanity checking comes from the coil-gate check of the supplied
 * factory. GenerateProDiagClientStorage appends the storage generator's statements for the node's
 * ident to the end of the fragment's statement array.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLDRefs;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
    /// <summary>
    /// The CoilGate implements the access to all the parts to do code generation and
    /// source code checks.
    /// </summary>
    internal class CoilGate : CoilBaseGate, IFLDCoilGate
    {
        #region lifetime services

        public CoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }

        #endregion //lifetime services

        #region ache-ACC/Coilgenerator/BaseGenerator Members

        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            IFLDPartConnection parentConnection;
            // The connection at the compile pin supplies both the wire that receives the debug
            // reference and the operand handed to the generator.
            current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out parentConnection);
            if (parentConnection.Wire != null)
            {
                // Assign reference here for debug generation - this is independent of the plus generation
                IPlusGeneratorWireData wireData = parentConnection.Wire.PlusGeneratorWireData();
                // Only an empty reference is filled, so a reference already placed on the wire is
                // kept, and a node without a tree reference leaves it empty.
                if (wireData.Reference == null && current.TreeReference != null)
                    wireData.Reference = current.TreeReference.FLDRef;
            }

            // Runs whether or not a wire is attached; the reference step above affects only debug
            // generation.
            PlusGenerator.PlusGenerator.CoilOperandOnly(parentConnection, frag);
        }

        #endregion // ache-ACC/Coilgenerator/BaseGenerator Members

        #region ICheckGeneratorProvider Member

        /// <summary>
        /// Gets the implementation of the SanityCheck for that node.
        /// </summary>
        /// <param name="factory">The factory to use.</param>
        /// <returns>The implementation of the SanityCheck otherwise null.</returns>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            return factory.GetCoilGateCheck();
        }
        #endregion

        #region ICheckGeneratorProvider Member

        public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
        {
            // Only reset and set coils produce storage; any other coil type leaves the fragment
            // unchanged.
            if(current.GateType == GateTypeInternal.RCoil || current.GateType == GateTypeInternal.SCoil)
            {
                IIdent ident = current.TreeReference.Ident;
                
                // A tree reference without an ident adds no statements.
                if (ident != null)
                {
                    // Pairs the net's UId with the node's FLD reference UId, so the generated
                    // statements map back to this coil.
                    LanguageElement debugInfo = new LanguageElement(current.TreeReference.Net.UId, current.GetFLDRef().UId);
                    // The generated statements are copied into a list first, then appended in
                    // their order after the statements already in the fragment.
                    IList<IBaseStatement> istatements = new List<IBaseStatement>(storageGenerator.GenerateIdentStorage(ident, debugInfo));
                    foreach (IBaseStatement istatement in istatements)
                        frag.Compiler.StatementArray.Add(istatement);
                }
            }
        }
        #endregion

    }
}
