using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters.Interfaces
{
    /// <summary>A property adapter of an object (its owner) that derived adapters fill; it keeps the facade it works through.</summary>
    public abstract class SimpleAdapterBase : PropertyAdapterBase
    {
        protected SimpleAdapterBase(IHwcnBasicsFacade facade, ICoreObject owner)
            : base(owner, owner)
        {
            Facade = facade;
        }

        protected IHwcnBasicsFacade Facade { get; }

        /// <summary>Sets the read-only state the adapter starts with.</summary>
        protected void InternalSetReadOnly(bool readOnly)
        {
            ReadOnly = readOnly;
        }
    }
}
