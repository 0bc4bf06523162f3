using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Increment gate: compiles the EN input, then the operand increment, then the ENO output.
    /// </summary>
    internal class IncGate : PlusOnlyEnGate
    {
        #region Constructor
        public IncGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }
        #endregion

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        public override int GetFamilyPinNumber(int sonNumber)
        {
            // Family pin numbers are one above the son number, e.g. son 0 maps to pin 1.
            return sonNumber += 1;
        }

        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {
            // When no destination type is set, the part takes its type from the source, so an
            // EmptyType output falls back to the input type.
            if (part.DestType == TypeClass.EmptyType)
            {
                return part.SrcType;
            }
            else
            {
                return part.DestType;
            }
        }

        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 1;
        }

        /// <summary>
        /// Transforms the p-Node and children to Plus tree
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frag">Fragment, which contains the statements and other information</param>
        public override void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            // Steps run in the order EN, body, ENO, so the enable input's code comes before the
            // increment and the ENO output comes last.
            HandleDisableEnoOnPowerline(current, frag);

            //parse input Node EN
            ParseInputPin(current, frag, PinNames.EN);

            ParseBody(current, frag);

            //Parse output node ENO
            ParseOutputPin(current, frag, PlusCompileOutPin());
        }

        /// <summary>
        /// ParseBody.
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frag">Fragment, which contains the statements and other information</param>
        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            IFLDPartConnection c1in;
            // Fetches the operand pin's connection; whatever c1in holds is handed to the
            // generator.
            current.Part.AccessHelper.TryGetConnection(PlusCompilePin(), out c1in);
            PlusGenerator.PlusGenerator.IncOperandOnly(c1in, frag);
        }

        /// <summary>
        /// Parse in pin of node
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frag">Fragment, which contains the statements and other information</param>
        /// <param name="pn">Pin number of node</param>
        protected virtual void ParseInputPin(IFLDNode current, IFLDPlusFragment frag, PinNames pn)
        {
            // Only the first child node is taken as the source for pin pn.
            IFLDNode child = current.First;

            if (child.IsCodeRelevant())
            {
                IFLDPartConnection con = null;
                current.Part.AccessHelper.TryGetConnection(pn, out con);
                // A set leaf is generated here from its wire; any other child delegates to its own
                // gate's Parse.
                if (child.IsSetLeaf())
                {
                    // A table operand is generated only on its first load, unless ShouldGenTabOp
                    // asks for it again.
                    if (!child.FirstTabOperandToLoad || ShouldGenTabOp(child, frag))
                    {
                        if (con != null && con.Wire != null)
                        {
                            //Copy a reference to the object, so we know, where we were comming from
                            if (con.Wire.PlusGeneratorWireData().Reference == null && child.TreeReference != null)
                            {
                                con.Wire.PlusGeneratorWireData().Reference = child.TreeReference.FLDRef;
                            }
                            //parse recursive the subtree
                            ParseInputCon(con, frag);
                        }
                    }
                    // On the last load, the compiler bit held for this tree reference goes back to
                    // the net's temporary ident pool.
                    if (child.LastTabOperandToLoad)
                    {
                        child.Tree.Net.TempIdentContainer.ReturnCompilerBit(child.TreeReference.Ident);
                    }
                }
                else
                {
                    child.Gate.Parse(child, frag);
                }
            }
            else//Handle Powerrail
            {
                // A child that is not code relevant gets no code; a power rail wire only gets
                // debug info.
                IFLDPartConnection con = current.Part.AccessHelper.GetConnection(pn);
                if (IsPowerRailWire(con.Wire))
                {
                    frag.CreateDebugInfoForPowerrail();
                }
            }
        }

        /// <summary>
        /// Parses the left and the right node.
        /// </summary>
        /// <param name="con">Connection to the left or right subtree</param>
        /// <param name="frag">Fragment, which is geratet from the parse-process</param>
        protected override void ParseInputCon(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            PlusGenerator.PlusGenerator.GenerateInputStatement(con, frag);
        }
    }
}
