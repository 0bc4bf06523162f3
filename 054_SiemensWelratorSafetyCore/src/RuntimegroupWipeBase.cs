/*
 * Base for the runtime-group wipe strategies. It requires failsafe data at construction, throwing
 * on null, and exposes that data to subclasses, which each implement Wipe.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core
{
    internal abstract class RuntimegroupWipeBase : IRuntimegroupWipe
    {
        /// <summary>
        /// Set only in the constructor, so it is never null once construction succeeds.
        /// </summary>
        protected IFailsafeData FailsafeData { get; private set; }

        protected RuntimegroupWipeBase(IFailsafeData failsafeData)
        {
            if (failsafeData == null)
            {
                throw new ArgumentNullException("failsafeData");
            }
            FailsafeData = failsafeData;
        }

        public abstract void Wipe(IFRuntimegroup runtimeGroup);
    }
}
