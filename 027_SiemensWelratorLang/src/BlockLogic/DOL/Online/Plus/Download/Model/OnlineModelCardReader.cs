/*
 * Specializes the online model so that tag tables, documents and program units, with their
 * descriptions, come from one OnlineModelPlcContentAccess built around this model. ContentFactory
 * and UnitPlcEntityAccess pass straight through to that access object, so they are set there, not
 * here.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Hwcn.ProxyPublicUtilities.Infrastructure;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Automation.Features;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class OnlineModelCardReader : OnlineModel
    {
        #region Private Fields

        readonly OnlineModelPlcContentAccess m_PlcContentAccess;

        #endregion

        #region IOnlineModelCardReader

        internal VelvoTroContentFactory ContentFactory
        {
            get
            {
                return m_PlcContentAccess.ContentFactory;
            }
            set
            {
                m_PlcContentAccess.ContentFactory = value;
            }
        }

        internal ISplSwUnitPlcEntityAccess UnitPlcEntityAccess
        {
            get
            {
                return m_PlcContentAccess.UnitPlcEntityAccess;
            }
            set
            {
                m_PlcContentAccess.UnitPlcEntityAccess = value;
            }
        }

        #endregion

        /// <summary>
        /// The implicit base() call creates the empty caches and guarded handles first. The content
        /// access object receives this model only after the session is stored.
        /// </summary>
        public OnlineModelCardReader(Automation.OMSPlus.Managed.ClientSession clientSession)
        {
            m_ClientSession = clientSession;
            m_PlcContentAccess = new OnlineModelPlcContentAccess(this);
        }

        #region OnlineModel

        /// <summary>
        /// InitModel calls this, GetCachedProgramUnits and GetCachedDocuments at its end, so the
        /// access object is used from within PopulateRids.
        /// </summary>
        protected override IDictionary<OnlineID, VelvoTroTagTable> GetCachedTagTables()
        {
            return m_PlcContentAccess.GetCachedTagTables();              
        }

        public override ITagTableDescription GetTagTableDescription(OnlineID id)
        {
            return m_PlcContentAccess.GetTagTableDescription(id);
        }

        protected override IDictionary<OnlineID, VelvoTroDocument> GetCachedDocuments()
        {
            return m_PlcContentAccess.GetCachedDocuments();
        }

        protected override IDictionary<OnlineID, IProgramUnitDescription> GetCachedProgramUnits()
        {
            return m_PlcContentAccess.GetCachedProgramUnits();
        }

        public override IProgramUnitDescription GetProgramUnitDescription(OnlineID id)
        {
            return m_PlcContentAccess.GetProgramUnitDescription(id);
        }

        #endregion
    }
}
