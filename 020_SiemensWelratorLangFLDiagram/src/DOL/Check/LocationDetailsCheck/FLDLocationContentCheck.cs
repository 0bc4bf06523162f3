/*
 * Checks, and optionally repairs, the cross-reference location details of one compile unit that
 * belongs to a net. It holds the net, the parent block, the ident manager and the compile unit ref
 * id. Each CheckLocationDetails call builds a new LocationContentCheck from the parent, the ident
 * manager and the ref id, then passes it the expected UId-based locations. The result container
 * properties read from that latest check object. The explicit IFLDLocationContentCheckForCUC
 * members forward to the public ones, so both interfaces share the same state.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.ConnectionsInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GenericInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck
{
    /// <summary>
    /// Checks and fixes details in the xref table corrsponding to exactly one compile unit for <see cref="IFLDNet"/>
    /// </summary>
    internal partial class FLDLocationContentCheck : IFLDLocationContentCheckForCUC, IClientLocationContentCheck
    {
        #region private members

        private readonly IFLDNet m_Net;
        private readonly int m_CompileUnitRefId;
        private readonly IBlock m_Parent;
        private readonly IIdentManager m_IdentManager;

        /// <summary>
        /// Replaced on every CheckLocationDetails call and null until the first one, so reading
        /// either container property earlier throws a NullReferenceException.
        /// </summary>
        private LocationContentCheck m_Check;

        #endregion

        #region construction

        /// <summary>
        /// The net, parent and ident manager must not be null, otherwise ArgumentNullException is
        /// thrown; compileUnitRefId is stored without any range check.
        /// </summary>
        public FLDLocationContentCheck(IFLDNet net, IBlock parent, IIdentManager identManager, int compileUnitRefId)
        {
            if (net == null)
            {
                throw new ArgumentNullException(nameof(net));
            }
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            m_Net = net;
            m_Parent = parent;
            m_CompileUnitRefId = compileUnitRefId;
            m_IdentManager = identManager;
        }

        #endregion

        #region Public IClientLocationContentCheck Methods + Properties

        public ICheckResultContainer CheckResultContainer
        {
            get
            {
                return m_Check.CheckResultContainer;
            }
        }

        public ICheckResultContainer RepairResultContainer
        {
            get
            {
                return m_Check.RepairResultContainer;
            }
        }

        public void CheckLocationDetails(bool fixXRef)
        {
            // A fresh check object per call keeps results of an earlier run from mixing into the
            // containers of this run.
            m_Check = new LocationContentCheck(m_Parent, m_IdentManager, m_CompileUnitRefId);
            m_Check.CheckLocationDetails(GetAllExpectedLocationsUIdBased(), fixXRef);
        }

        #endregion    


        #region implement IFLDLocationContentCheckForCUC
        IResultContainerForCUC IFLDLocationContentCheckForCUC.CheckResultContainer
        {
            get
            {
                // A direct cast: a container that does not implement IResultContainerForCUC throws
                // InvalidCastException, while a null container stays null.
                return (IResultContainerForCUC)CheckResultContainer;
            }
        }

        IResultContainerForCUC IFLDLocationContentCheckForCUC.RepairResultContainer
        {
            get
            {
                return (IResultContainerForCUC)RepairResultContainer;
            }
        }


        void IFLDLocationContentCheckForCUC.CheckLocationDetails(bool fixXRef)
        {
            CheckLocationDetails(fixXRef);
        }
        #endregion

    }
}
