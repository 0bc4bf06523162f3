/*
 * Base class for the network converters below: it wraps one network and gives subclasses its tree,
 * its builder helper and the language string of its compile unit. Subclasses move a wire's
 * connections onto another wire with EmmitConnections, find a part pin on a wire with Index and
 * rewrite that slot with UpdateConnection. They can also flip pin negation, pass a new tree to the
 * debug information creator, and delete parts and wires in bulk.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base
{
    class LangConvertBase
    {
        protected IFLDPartConnectionInternalUId cPidOut { get; } = PinID.Get(PinNames.Out);
        protected IFLDPartConnectionInternalUId cPidIn { get; } = PinID.Get(PinNames.In);
        protected IFLDPartConnectionInternalUId cPidIn1 { get; } = new NumberedPinID(PinNames.In, 1);
        /// <summary>
        /// Set once in the constructor and left empty when the network has no compile unit.
        /// </summary>
        protected string LanguageString { get; private set; } = "";

        public LangConvertBase(IFLDNet net)
        {
            // Net must be assigned before Init, because Init reaches the compile unit through
            // Net.Dependency.
            Net = net ?? throw new ArgumentNullException(nameof(net));
            Init();
        }

        protected IFLDNet Net { get; }
        
        /// <summary>
        /// The setter writes through to the network, so assigning Tree replaces the network's own
        /// tree.
        /// </summary>
        protected IFLDTree Tree
        {
            get => Net.Tree;
            set => Net.Tree = value;
        }

        protected IFLDNetBuilderHelper NetBuilder => Net.NetBuilder;

        private ICompileUnit CompileUnit => Net.Dependency.CompileUnit;

        private void Init()
        {
            if (!(CompileUnit is null))
            {
                LanguageString = CompileUnit.ProgrammingLanguageString.ToString();
            }
        }

        /// <summary>
        /// Moves every connection from index 1 up onto the end of the receiver, in order, and
        /// leaves only index 0 on the emitter. For example, with four connections, entries 1 to 3
        /// are appended to the receiver, then removed as 3, 2, 1.
        /// </summary>
        protected void EmmitConnections(IFLDWire emitter, IFLDWire receiver, bool negated = false)
        {
            if (emitter == null)
            {
                throw new ArgumentNullException(nameof(emitter));
            }
            for (int i = 1; i < emitter.AccessHelper.ConnectionCount; i++)
            {
                IFLDPartConnection cnnEm = emitter.Connections[i] as IFLDPartConnection;
                // A Tab pin becomes an open branch on the receiver instead of a connection.
                if (cnnEm.UId.Name == PinNames.Tab)
                {
                    receiver.WireBuilder.AddOpenBranch(ElementAddMode.Append);
                }
                else
                {
                    receiver.WireBuilder.AddConnection(cnnEm, ElementAddMode.Append);
                    if (negated)
                    {
                        // Negation is flipped on the part's own pin, so a pin that was already
                        // negated ends up plain.
                        ToggleNegated(cnnEm.Part, cnnEm.UId);
                    }
                }
            }
            // Removing from the end keeps the lower indices that are still to be removed in place.
            for (int i = emitter.AccessHelper.ConnectionCount - 1; i >= 1; i--)
            {
                emitter.Connections.RemoveAt(i);
            }
        }

        protected void ToggleNegated(IFLDPart part, IFLDPartConnectionInternalUId pid)
        {
            if (part != null)
            {
                part.AccessHelper.TryGetConnection(pid, out IFLDPartConnection conn);
                conn.Negated = !conn.Negated;
            }
        }

        /// <summary>
        /// An index out of range is ignored, including the -1 that Index returns, so
        /// UpdateConnection(wire, Index(...), ...) does nothing when the pin is not on the wire.
        /// </summary>
        public void UpdateConnection(IFLDWire wire, int index, IFLDPart part, IFLDPartConnectionInternalUId pid)
        {
            if (wire == null)
            {
                throw new ArgumentNullException(nameof(wire));
            }
            if (wire.Connections.Count > index && index >= 0)
            {
                wire.Connections[index] = (IFLDWireConnection)part.SetConnection(pid, wire);
            }
        }

        /// <summary>
        /// Returns the first position holding a part connection on this same part object with a pin
        /// id equal to pid. Entries that are not part connections are skipped.
        /// </summary>
        protected int Index(IFLDWire wire, IFLDPart part, IFLDPartConnectionInternalUId pid)
        {
            if (wire == null)
            {
                throw new ArgumentNullException(nameof(wire));
            }
            for (int i = 0; i < wire.Connections.Count; i++)
            {
                IFLDPartConnection conn = wire.Connections[i] as IFLDPartConnection;
                if (conn != null && conn.Part == part && conn.UId.Equals(pid))
                {
                    return i;
                }
            }
            return -1;
        }

        protected void UpdateDebugInformationTree(IFLDTree tree)
        {
            if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).UpdateTree(tree);
            }
        }

        /// <summary>
        /// Null lists, null entries and elements without a builder are skipped. Parts are deleted
        /// before wires.
        /// </summary>
        protected void DeleteElements(IList<IFLDPart> partsToDelete, IList<IFLDWire> wiresToDelete)
        {
            if (partsToDelete != null)
            {
                foreach (IFLDPart part in partsToDelete)
                {
                    if (part?.PartBuilder != null)
                    {
                        part.PartBuilder.Delete(true, true, false);
                    }
                }
            }
            if (wiresToDelete != null)
            {
                foreach (IFLDWire wire in wiresToDelete)
                {
                    if (wire?.WireBuilder != null)
                    {
                        wire.WireBuilder.Delete(true, false);
                    }
                }
            }
        }
    }
}
