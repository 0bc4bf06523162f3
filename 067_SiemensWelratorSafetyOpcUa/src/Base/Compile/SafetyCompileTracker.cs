/*
 * Keeps a set of string CPU ids for compiles in progress, adding the id before a CPU is compiled
 * and removing it afterwards. Because it is a set, notifying twice for the same CPU stores one id,
 * and the first after-compile notification removes it.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <inheritdoc cref="ISafetyCompileTracker"/>
    internal class SafetyCompileTracker : AbstractDlc, ISafetyCompileTracker, IStandardCompileNotification
    {
        /// <inheritdoc cref="ISafetyCompileTracker.ActiveCompileIds"/>
        public HashSet<string> ActiveCompileIds { get; set; } = new HashSet<string>();

        private SafetyCompileTracker()
        {
        }

        public void NotifyBeforeCompile(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // The CPU's Id is stored as text, so lookups in ActiveCompileIds must use the same
            // string form.
            _ = ActiveCompileIds.Add(fCpu.Id.ToString());
        }

        public void NotifyAfterCompile(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Removing an id that is not present does nothing, and the bool result is discarded.
            _ = ActiveCompileIds.Remove(fCpu.Id.ToString());
        }
    }
}
