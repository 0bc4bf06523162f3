/*
 * Deletes failsafe blocks marked as FOB that no runtime group uses as its safety main caller. The
 * public method checks both arguments, then passes the list built by the static helper to the
 * factory's Delete.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.Blocks
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class InvalidBlocksCleaner : IInvalidBlocksCleaner
    {
        public void RemoveInvalidFobBlocks(IFailsafeObjectFactory failsafeObjectFactory, IFCpu fCpu)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            failsafeObjectFactory.Delete(GetInvalidFobBlocks(fCpu));
        }

        /// <summary>
        /// Gathers each runtime group's safety main caller that is an IFBlock into a set, then
        /// keeps every FOB not in that set; ToList hands Delete a fixed list rather than a query
        /// over the program that Delete changes.
        /// </summary>
        internal static IEnumerable<IFBlock> GetInvalidFobBlocks(IFCpu fCpu)
        {
            HashSet<IFBlock> linkedFobs = new HashSet<IFBlock>(
                fCpu.FailsafeProgram.Runtimegroups
                    .Where(t => t.MainBlocks.HasSafetyMainCaller)
                    .Select(t => t.MainBlocks.SafetyMainCaller)
                    .OfType<IFBlock>());

            return fCpu.FailsafeProgram.GetAllFBlocks()
                .Where(t => t.IsFob && !linkedFobs.Contains(t))
                .ToList();
        }
    }
}
