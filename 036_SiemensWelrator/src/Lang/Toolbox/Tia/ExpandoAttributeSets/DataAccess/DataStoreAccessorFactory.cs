using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess
{
    /// <summary>
    /// Hands out the accessors of a store's data: there is one for the attributes of every object the store still holds.
    /// </summary>
    public sealed class DataStoreAccessorFactory
    {
        private readonly ICoreContext m_Context;

        public DataStoreAccessorFactory(ICoreContext context)
        {
            m_Context = context;
        }

        /// <summary>Whether the store holds the object of the attributes (it is neither deleted nor of another store).</summary>
        public bool HasDataStoreAccessor(CoreAttributesDataAccess coreAttributes)
        {
            ICoreObject coreObject = coreAttributes.CoreObject;
            return m_Context != null && !coreObject.IsDeleted && m_Context.LookupInstance(coreObject.Id) == coreObject;
        }
    }
}
