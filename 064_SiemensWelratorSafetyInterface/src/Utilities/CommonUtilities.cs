using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Helpers the DLCs of the safety parts share.
    /// </summary>
    internal static class CommonUtilities
    {
        /// <summary>
        /// The service container of a DLC, for the working context it is attached to.
        /// </summary>
        public static IServiceContainer CreateServiceContainer(IWorkingContext workingContext)
            => new ServiceContainerImp(new StorageFactory(), workingContext);

        /// <summary>
        /// The subtype of the object's core attributes; empty for no object or no attributes.
        /// </summary>
        public static string GetSubtype(ICoreObject coreObject)
            => coreObject?.GetCoreAttributes(false)?.Subtype ?? string.Empty;

        /// <summary>
        /// The subtype of the failsafe object's core object.
        /// </summary>
        public static string GetSubtype(FOM.IFObject fObject)
            => GetSubtype(fObject?.ExtractEncapsulatedCoreObject());

        /// <summary>
        /// Whether the object's subtype carries the safety mark ".Safety", which 075's SafetySubtypeSwitcher appends
        /// to make an object failsafe and removes to make it standard again.
        /// </summary>
        public static bool IsSafetySubtype(this ICoreObject coreObject)
            => GetSubtype(coreObject).Contains(".Safety");

        /// <summary>
        /// Whether the failsafe object's core object has the safety subtype.
        /// </summary>
        public static bool IsSafetySubtype(FOM.IFObject fObject)
            => IsSafetySubtype(fObject?.ExtractEncapsulatedCoreObject());

        /// <summary>
        /// Whether the object is a safety cyclic interrupt OB (subtype "OB.CyclicInterrupt.Safety", as 060 compares it).
        /// </summary>
        public static bool IsSafetyCyclicInterrupt(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.CyclicInterrupt.Safety";

        /// <summary>
        /// Whether the object is a safety program cycle OB (subtype "OB.ProgramCycle.Safety").
        /// </summary>
        public static bool IsSafetyProgramCycle(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.ProgramCycle.Safety";

        /// <summary>
        /// Whether the object is a safety synchronous cycle OB (subtype "OB.SynchronousCycle.Safety").
        /// </summary>
        public static bool IsSafetySynchronousCycle(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.SynchronousCycle.Safety";

        /// <summary>
        /// The working context of the object, as the PLC languages' CoreExtensions give it.
        /// </summary>
        public static IWorkingContext GetWorkingContext(ICoreObject coreObject)
            => Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(coreObject);

        /// <summary>
        /// The version a version text names, as the safety system versions ("V2.1") and display versions are written:
        /// a leading "V" is skipped; a text that names no version gives 0.0.
        /// </summary>
        public static System.Version ToVersion(string versionString)
        {
            string text = (versionString ?? string.Empty).Trim().TrimStart('V', 'v');
            if (text.IndexOf('.') < 0)
            {
                text += ".0";
            }
            return System.Version.TryParse(text, out System.Version version) ? version : new System.Version(0, 0);
        }
    }
}
