/*
 * Base for wrappers of storage idents that reach their data through access objects, adding the
 * index idents referenced along the access path. The list is built from the ident's access objects
 * on first read and reused afterwards.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Common.Idents 
{
    internal abstract class MemberAccessIdentBase<TIdent> : IdentWrapperBase<TIdent> where TIdent : class, ISimaticStorageExtended
    {
        private IList<IIdentWrapper> m_IndexIdents;

        protected MemberAccessIdentBase(TIdent ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
        }
        
        public override IEnumerable<IIdentWrapper> IndexIdents
        {
            get
            {
                // Later changes to the ident's access objects are not reflected once the list
                // exists.
                if (m_IndexIdents != null)
                {
                    return m_IndexIdents;
                }

                m_IndexIdents = new List<IIdentWrapper>();
                foreach (IAccessObject accessObject in IecplIdent.AccessObjects)
                {
                    // Each referenced index is resolved through the ident manager and wrapped by
                    // BlCommonFactory; idents that cannot be wrapped are skipped, and order
                    // follows the access objects, then their indices.
                    foreach (int idIndex in accessObject.RefIdIndices)
                    {
                        IIdentWrapper wrapper;
                        if (this.BlCommonFactory.TryCreateFailsafeIdent(IecplIdent.IdentManager.Get(idIndex), out wrapper))
                        {
                            m_IndexIdents.Add(wrapper);
                        }
                    }
                }
                return m_IndexIdents;
            }
        }
    }
}
