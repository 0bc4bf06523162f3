using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess
{
    /// <summary>
    /// The core attributes of an object with the environment (the object's context) that stores them.
    /// </summary>
    public sealed class CoreAttributesDataAccess
    {
        public CoreAttributesDataAccess(ICoreObject coreObject)
        {
            CoreObject = coreObject;
            Environment = new DataAccessEnvironment(coreObject.Context);
        }

        public ICoreObject CoreObject { get; }

        public DataAccessEnvironment Environment { get; }
    }
}
