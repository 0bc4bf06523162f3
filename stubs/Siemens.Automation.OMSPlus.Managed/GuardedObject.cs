// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class GuardedObject, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class GuardedObject : System.IDisposable
    {
        /// <summary>The object the guard holds (null until one is set, and after the guard is released).</summary>
        public Object ObjectGuarded { get; private set; }

        /// <summary>Holds the object.</summary>
        public void SetGuardedObject(Object guardedObject)
        {
            ObjectGuarded = guardedObject;
        }

        /// <summary>Lets go of the object.</summary>
        public void ReleaseGuard()
        {
            ObjectGuarded = null;
        }

        public void Dispose()
        {
            ReleaseGuard();
        }
    }
}
