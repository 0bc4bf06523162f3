using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// Access to the modification times of the type infos of the configured types (the OMS+ container of the types the
    /// controller knows), as they are when the access is created.
    /// </summary>
    public class TypeInfoModificationTimeAccess
    {
        public TypeInfoModificationTimeAccess(GuardedObject configuredTypes)
        {
            ConfiguredTypes = configuredTypes;
        }

        /// <summary>The configured types (null where the controller has none yet).</summary>
        public GuardedObject ConfiguredTypes { get; }
    }
}
