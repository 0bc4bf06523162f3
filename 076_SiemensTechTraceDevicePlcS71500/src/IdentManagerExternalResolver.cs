using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500 {

    #region Class IdentManagerExternalResolver

    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Class IdentManagerExternalResolver
    /// </summary>
    internal sealed class IdentManagerExternalResolver: IIdentResolver {

        #region Fields

        /// <summary>
        /// Get simply forwards to this manager; ref-ids are never remapped here.
        /// </summary>
        private readonly IIdentManagerExternal                                  m_IdentManager;

        #endregion

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the IdentManagerExternalResolver class
        /// </summary>
        /// <param name="identManager">The external ident manager</param>
        public IdentManagerExternalResolver(IIdentManagerExternal identManager) {
            ExceptionHelper.ThrowIfNull(identManager, "identManager");

            this.m_IdentManager = identManager;
        }

        #region Interface IIdentResolver

        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Returns the ident with the specified ref-id form the external ident manager
        /// </summary>
        /// <param name="refId">The ref-id of the desired ident</param>
        /// <returns>The ident from the ident manager</returns>
        IIdent IIdentResolver.Get(int refId) {

            return this.m_IdentManager.Get(refId);
        }

        #endregion
    }

    #endregion
}
