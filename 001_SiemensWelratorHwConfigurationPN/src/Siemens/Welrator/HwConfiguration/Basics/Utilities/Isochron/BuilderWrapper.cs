using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// Names the object the isochronous IO systems of a bus parameter change are built from (the
    /// CPU or its PN interface), so the receiver can build them when it needs them.
    /// </summary>
    public class BuilderWrapper
    {
        public BuilderWrapper(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        /// <summary>The CPU or PN interface.</summary>
        public ICoreObject CoreObject { get; }
    }
}
