/*
 * Decides whether a finished compile touched failsafe blocks; the disabled variant always answers
 * no.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    internal class DisabledSplCompileNotification : IFSplCompileNotification
    {
        /// <summary>
        /// Ignores its input, so compiles on devices that receive this variant never mark their
        /// CPU.
        /// </summary>
        public bool IsFailsafeCompileRequired(IEnumerable<ICoreObject> compiledIecplObjects)
        {
            return false;
        }
    }

    internal class FSplCompileNotification : IFSplCompileNotification
    {
        internal FSplCompileNotification(IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public bool IsFailsafeCompileRequired(IEnumerable<ICoreObject> compiledIecplObjects)
        {
            // Stops at the first object that the failsafe object factory maps to an IFBlock.
            // Objects that cannot be mapped are skipped, and an empty sequence returns false.
            foreach (var objectId in compiledIecplObjects)
            {
                IOfflineBlockBase block;
                if (FailsafeObjectFactory.TryCreate(objectId, out block)
                    && block is IFBlock)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
