/*
 * Exposes a core object as an IBareFObject, taking all its behaviour from FailsafeObjectBase and
 * adding none of its own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class BareFObject : FailsafeObjectBase, IBareFObject
    {
        /// <summary>
        /// Hands both arguments to the base constructor unchanged.
        /// </summary>
        public BareFObject(
            ICoreObject coreObject,
            IFailsafeObjectFactory failsafeObjectFactory) : base(coreObject, failsafeObjectFactory)
        {
        }
    }
}
