/*
 * Gives helpers that inspect one part connection a common base. The connection passed to the
 * constructor is the only state. Every other property (part, net, wires) and every check is
 * derived from that connection on each access; nothing is cached. The checks compare the
 * connection's UId with the part's line-in and line-out pin IDs, ask the net's language whether it
 * is an FBD or LAD variant, and classify the pin's section.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities
{
    /// <summary>
    /// Base class of all classes that determine posibilities that apply to a specific
    /// part connection
    /// </summary>
    internal abstract class DeterminePartConnectionWiringBase
    {
        #region fields
        /// <summary>
        /// Assigned only in the constructor, so a helper stays bound to one connection for its
        /// whole lifetime.
        /// </summary>
        private IFLDPartConnection m_PartConnection;
        #endregion

        #region constructors
        protected DeterminePartConnectionWiringBase(IFLDPartConnection partConnection)
        {
            // Every derived property dereferences the connection, so a null one is rejected here
            // instead of failing on first use.
            if (partConnection == null)
            {
                throw new ArgumentNullException("partConnection");
            }

            m_PartConnection = partConnection;
        }
        #endregion

        #region properties
        protected IFLDPartConnection PartConnection
        {
            get { return m_PartConnection; }
        }

        protected IFLDPart Part
        {
            get { return m_PartConnection.Part; }
        }

        protected IFLDNet Net
        {
            get { return PartConnection.Net; }
        }

        protected IEnumerable<IFLDWire> Wires
        {
            get { return this.Net.Wires.Values; }
        }
        #endregion

        #region methods: utilities
        protected bool IsLineOut()
        {
            IFLDPartConnectionInternalUId linOutPinId = Part.GateFacade.GetLineOutPinID();

            // A part without a line-out pin yields a null ID, which counts as not line out rather
            // than throwing.
            if (linOutPinId != null && linOutPinId.Equals(PartConnection.UId))
            {
                return true;
            }

            return false;
        }

        protected bool IsLineIn()
        {
            IFLDPartConnectionInternalUId linInPinId = Part.GateFacade.GetLineInPinID();

            if (linInPinId != null && linInPinId.Equals(PartConnection.UId))
            {
                return true;
            }

            return false;
        }

        protected bool IsSomeFBD()
        {
            return Net.Language.IsAnyFBD();
        }

        protected bool IsSomeLAD()
        {
            return Net.Language.IsAnyLAD();
        }

        protected bool IsLeftSideParameter()
        {
            Section partSection = PartConnection.Pin.Section;

            if (partSection == Section.Input || partSection == Section.InOut)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
