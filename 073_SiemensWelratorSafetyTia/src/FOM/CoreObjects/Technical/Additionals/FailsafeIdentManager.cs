using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication.Localization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Enums;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.Properties;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// This class acts as a delegate for the IdentManager
    /// The ownership of the real IdentManager itself is located in the IFBlock
    /// </summary>
    internal class FailsafeIdentManager : IFailsafeIdentManager
    {
        #region fields

        private readonly IOfflineBlockBase m_BlockBase;
        private readonly IIdentManagerExternal m_IdentManagerExternal;
        private readonly IBlCommonFactory m_BlCommonFactory;
        private IFailsafeIdentFactory m_IdentFactory;
        private bool m_Disposed;
        private IIdentManagerCookie m_RegistrationCookie;
        private bool m_RegistrationCompleted;
        private IBlock m_IecplBlock;

        #endregion

        /// <summary>
        /// Resolved on first use and cached; throws ArgumentException when the block base does not
        /// implement IHasIecplBlock, so the constructor fails for such blocks.
        /// </summary>
        private IBlock IecplBlock
        {
            get
            {
                if (m_IecplBlock is null)
                {
                    var iecplObjBase = m_BlockBase as IHasIecplBlock;
                    if (iecplObjBase is null)
                        throw new ArgumentException($"{nameof(m_BlockBase)} as IHasIecplBlock");
                    m_IecplBlock = iecplObjBase.Block;
                }
                
                return m_IecplBlock;
            }
        }

        public FailsafeIdentManager(IOfflineBlockBase blockBase, IBlCommonFactory blCommonFactory)
        {
            if (blockBase is null)
            {
                throw new ArgumentNullException(nameof(blockBase));
            }

            if (blCommonFactory is null)
            {
                throw new ArgumentNullException(nameof(blCommonFactory));
            }

            m_BlCommonFactory = blCommonFactory;

            m_BlockBase = blockBase;
            // Must run after m_BlockBase is assigned, because IecplBlock reads it; the external
            // manager is taken once and reused for the object's lifetime.
            m_IdentManagerExternal = IecplBlock.IdentManager;
        }

        /// <summary>
        /// Gets the IdentManagerExternal.
        /// </summary>
        /// <value>The ident manager.</value>
        public IIdentManagerExternal IdentManager
        {
            get
            {
                // Access after Dispose throws ObjectDisposedException instead of touching an
                // unregistered manager.
                CheckForDispose();

                // Always lock the IdentManager. Else if f-FB is of class CallableFbInstance - which is
                // used anymore (v12.0 projects) the locking will not be done and random exceptions appear.
                Register(false);

                return m_IdentManagerExternal;
            }
        }

        public IEnumerable<ICompileUnit> CompileUnits
        {
            get
            {
                CheckForDispose();

                // Always lock the IdentManager. Else if f-FB is of class CallableFbInstance - which is
                // used anymore (v12.0 projects) the locking will not be done and random exceptions appear.
                Register(false);
                
                // Compile units are read only after registration, the same as IdentManager.
                return IecplBlock.CompileUnits;
            }
        }

        public IFailsafeIdentFactory IdentFactory
        {
            get
            {
                // Built lazily through IdentManager, so the first call also performs the disposal
                // check and registration.
                if (m_IdentFactory is null)
                {
                    m_IdentFactory = new FailsafeIdentFactory(IdentManager.IdentFactory);
                }

                return m_IdentFactory;
            }
        }

        /// <summary>
        /// Each ident from the manager is wrapped through the common factory; the result is a new
        /// list, so later changes to the manager's set are not reflected in it.
        /// </summary>
        public IEnumerable<IIdentWrapper> GetIdentsByType(Type identType, bool deep, IdentSearchMode searchMode)
        {
            IList<IIdentWrapper> identProxies = new List<IIdentWrapper>();
            foreach (var ident in IdentManager.GetIdentsByType(identType, deep, searchMode))
            {
                identProxies.Add(m_BlCommonFactory.CreateFailsafeIdent(ident));
            }

            return identProxies;
        }

        public IEnumerable<IIdentWrapper> GetIdentsOfNetwork(int refId)
        {
            IList<IIdentWrapper> sindProxies = new List<IIdentWrapper>();
            foreach (var ident in IdentManager.GetIdentsOfNetwork(refId))
            {
                sindProxies.Add(m_BlCommonFactory.CreateFailsafeIdent(ident));
            }

            return sindProxies;
        }

        public IIdentWrapper GetIdent(int refId)
        {
            // The ident is passed to the factory without a null check, so the factory's behaviour
            // decides what an unknown refId yields.
            return m_BlCommonFactory.CreateFailsafeIdent(IdentManager.Get(refId));
        }

        /// <summary>
        ///     Registers the IM in order to be able to use it.
        /// </summary>
        public void Register(bool readjustStoredData = false)
        {
            // Registration happens at most once per instance; a later call with readjustStoredData
            // true has no effect if a registration already exists.
            if (!m_RegistrationCompleted)
            {
                var registerMode = readjustStoredData
                    ? IdentManagerRegisterMode.AllSeparatedReadjustStoredData
                    : IdentManagerRegisterMode.AllSeparated;

                // The cookie holds the registration and is released in Dispose; the completion
                // flag is set only after Register returns, so a throwing Register leaves the
                // instance unregistered.
                m_RegistrationCookie = m_IdentManagerExternal.Register(registerMode);
                m_RegistrationCompleted = true;
            }
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Repeated Dispose calls are no-ops, and unregistering only happens when a
            // registration was made.
            if (!m_Disposed)
            {
                if (m_RegistrationCompleted)
                {
                    UnregisterIdentManager();
                }

                m_Disposed = true;
            }
        }

        /// <summary>
        /// Release IdentManager
        /// </summary>
        private void UnregisterIdentManager()
        {
            m_RegistrationCookie.Dispose();
            m_RegistrationCompleted = false;
            m_RegistrationCookie.Dispose();
            m_RegistrationCookie = null;
        }

        /// <summary>
        /// Throw if is disposed.
        /// </summary>
        private void CheckForDispose()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Repairs V11 links: an FB ident of a block converted from V11 or older can be linked to a block that is
        /// not in a folder (HasWrongLink); its right link is the block of the same name used in the block interface
        /// (GetCorrectLinkFromMultiInstance). The ident interface offers no call that links an ident to another
        /// block, so the relink itself is absent: a wrong link found is refused (NotSupportedException); a block
        /// without one passes unchanged.
        /// </summary>
        public void RepairV11Links()
        {
            foreach (var fbBlockIdent in IdentManager.GetIdentsByType(typeof(IFBBlock), true).OfType<IFBBlock>())
            {
                if (HasWrongLink(fbBlockIdent, out var wrongLink))
                {
                    throw new NotSupportedException(
                        $"The FB ident is linked to {wrongLink.GetName()} outside a folder; relinking an ident is not offered by the ident interface.");
                }
            }
        }

        /// <summary>
        /// A linked block counts as wrongly linked when its parent is not a folder; a block with no
        /// link is never reported.
        /// </summary>
        private bool HasWrongLink(IFBBlock fbBlockIdent, out ICoreObject wrongLink)
        {
            wrongLink = null;

            var coreObject = GetLinkedProgramObject(fbBlockIdent);
            if (coreObject != null && coreObject.GetParent().GetObjectType().Id != FolderData.TypeId)
            {
                wrongLink = coreObject;
                return true;
            }

            return false;
        }

        private ICoreObject GetCorrectLinkFromMultiInstance(ICoreObject fb, IEnumerable<ICoreObject> usedBlocksInBlockInterface)
        {
            // Single throws if no block or more than one block in the interface has the same name
            // as fb.
            return usedBlocksInBlockInterface
                             .Single(t => IsRelatedMultiInstance(fb, t));
        }

        private bool IsRelatedMultiInstance(ICoreObject fb, ICoreObject blockUsedInBlockInterface)
        {
            // Matching is by name only, using ordinal, case-sensitive string equality.
            return blockUsedInBlockInterface.GetName().Equals(fb.GetName());
        }

        private ICoreObject GetLinkedProgramObject(IFBBlock fbBlockIdent)
        {
            return fbBlockIdent.GetBlock();
        }
    }
}
