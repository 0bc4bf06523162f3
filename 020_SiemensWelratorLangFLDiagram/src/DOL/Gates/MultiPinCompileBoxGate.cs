using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.TypeHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// multi pin box.
    /// </summary>
    internal class MultiPinCompileBoxGate : BoxGate
    {
        /// <summary>
        /// ctor
        /// </summary>
        public MultiPinCompileBoxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        /// <summary>
        /// This method will paser the current gate to PLUS code
        /// </summary>
        /// <param name="current">The node to parse</param>
        /// <param name="frag">The fragment to parse</param>
        public override void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            // Enable handling runs before any son code is emitted, and the output pin is parsed
            // last, so the sons' code comes before the box's own output statement in the fragment.
            HandleDisableEnoOnPowerline(current, frag);
            ParseSons(current, frag);
            ParseOutputPin(current, frag, PlusCompileOutPin());
        }

        /// <summary>
        /// This method will paser the sons of the current gate to PLUS code
        /// </summary>
        /// <param name="current">The node to parse</param>
        /// <param name="frag">The fragment to parse</param>       
        protected virtual void ParseSons(IFLDNode current, IFLDPlusFragment frag)
        {
            // Both arguments are dereferenced in the loop, so a null fails here with the parameter
            // name rather than later inside the loop.
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }

            // i must track the son's position because PinId(i) maps it to a pin. The son order
            // from GetSonNodes must therefore match the pin order.
            int i = 0;
            IDebugOperand rloTmp = frag.DebugRlo;
            foreach (IFLDNode son in current.GetSonNodes())
            {
                IFLDPartConnection connection;
                // A missing connection leaves connection null. The son is then handled but no
                // connection code is generated for it.
                current.Part.AccessHelper.TryGetConnection(current.PinId(i), out connection);
                // Leaf sons have no gate code of their own. They produce output only through their
                // connection, and only when they are code relevant.
                if (son.IsSetLeaf())
                {
                    if (son.IsCodeRelevant() && connection != null)
                    {
                        connection.Generate(frag);
                    }
                }
                else
                {
                    // A non-leaf son is parsed recursively first, so its code exists before its
                    // connection is generated. Its wire is then marked Short.
                    son.Gate.Parse(son, frag);
                    if (connection != null)
                    {
                        if (connection.Wire != null)
                        {
                            ((IPlusGeneratorWireData)connection.Wire.ClientData).Short = true;
                        }
                        connection.Generate(frag);
                    }
                }
                // i is incremented for every son, including leaves that generate nothing, so later
                // sons still map to the right pin.
                i++;
                // Every son starts from the RLO captured before the loop. Without this reset, one
                // son's debug RLO would carry over into the next son.
                frag.DebugRlo = rloTmp;
            }
        }
    }
}
