/*
 * Hands out two factories taken from the wrapped provider, fetching each one only on its first
 * request and keeping it on this instance. Later calls return that same stored object. The ident
 * manager given to the constructor is passed along only when the idents factory is built. Each
 * factory has its own field, so the two are fetched and cached independently.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net
{
	internal class FactoryForIdentDataFLDProvider : IFactoryForIdentDataFLDProvider
	{
        #region Construction
        public FactoryForIdentDataFLDProvider(IFactoryForIdentDataEOMProvider factory, IIdentManager identManager)
        {
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
        }
        #endregion //Construction

        #region Public Methods
        /// <summary>
        /// resetCache reaches the wrapped provider only on the call that fills the cache. Once
        /// m_FactoryForIdentDataEOM is set, later calls return it whatever resetCache is.
        /// </summary>
        public IFactoryForIdentDataEOM GetFactoryForIdentData(bool resetCache)
        {
            if (m_FactoryForIdentDataEOM == null)
            {
                m_FactoryForIdentDataEOM = m_Factory.GetFactoryForIdentData(resetCache);
            }
            return m_FactoryForIdentDataEOM;
        }
        /// <summary>
        /// Both arguments matter only on the first call. For example, a first call with some
        /// options and a later call with different options both return the factory built from the
        /// first options.
        /// </summary>
        public IFactoryForIdentsEOM GetFactoryForIdents(SWImportOptions opnsImportOptions, bool resetCache)
        {
            if (m_FactoryForIdentsEOM == null)
            {
                m_FactoryForIdentsEOM = m_Factory.GetFactoryForIdents(m_IdentManager, opnsImportOptions, resetCache);
            }
            return m_FactoryForIdentsEOM;
        }
        #endregion //Public Methods
        #region Attributes
        private IFactoryForIdentDataEOMProvider m_Factory;
        private IFactoryForIdentDataEOM m_FactoryForIdentDataEOM;
        private IFactoryForIdentsEOM m_FactoryForIdentsEOM;
        private IIdentManager m_IdentManager;
        #endregion //Attributes
    }
}
