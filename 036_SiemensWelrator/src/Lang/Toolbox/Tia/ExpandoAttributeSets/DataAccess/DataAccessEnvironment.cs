using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess
{
    /// <summary>
    /// The store (an object context) that keeps objects' attributes, with the factory of its data store accessors.
    /// </summary>
    public sealed class DataAccessEnvironment
    {
        public DataAccessEnvironment(ICoreContext context)
        {
            DataStoreAccessorFactory = new DataStoreAccessorFactory(context);
        }

        public DataStoreAccessorFactory DataStoreAccessorFactory { get; }
    }
}
