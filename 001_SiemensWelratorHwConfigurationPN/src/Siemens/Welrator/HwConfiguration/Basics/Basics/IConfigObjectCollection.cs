using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of configuration objects that also takes core objects (as their configuration objects).</summary>
    public interface IConfigObjectCollection : IBaseConfigObjectCollection
    {
        void AddCoreObject(ICoreObject coreObject);

        /// <summary>Adds the objects at the end, in order.</summary>
        void AddRange(System.Collections.Generic.IEnumerable<IConfigObject> configObjects);
    }
}
