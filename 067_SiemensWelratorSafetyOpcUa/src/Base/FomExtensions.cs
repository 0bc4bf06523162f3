using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Several extension methods for convenience.
    /// </summary>
    public static class FomExtensions
    {
        /// <summary>
        /// Convenience method to create <see cref="IEnumerable{T}"/> containing a single instance.
        /// </summary>
        /// <typeparam name="T">Type of the instance.</typeparam>
        /// <param name="t">Instance to be wrapped in list.</param>
        /// <returns>Returns containing given instance.</returns>
        public static IEnumerable<T> AsEnumerable<T>(this T t)
        {
            // A null value gives an empty sequence rather than a sequence holding null.
            if (t == null)
            {
                return Enumerable.Empty<T>();
            }

            // Yields a sequence with exactly one element.
            return Enumerable.Repeat(t, 1);
        }

        /// <summary>
        /// Evaluates if the <see cref="IOfflineBlockBase"/> is accessible from OPC UA.
        /// </summary>
        /// <param name="block">Block to observe.</param>
        /// <returns>True, if block is accessible from OPC UA, false otherwise.</returns>
        public static bool IsAccessibleFromOpcUa(this IOfflineBlockBase block)
        {
            // A null block is treated as not accessible instead of throwing.
            if (block == null)
            {
                return false;
            }

            // The final argument is passed as true, the default used when the block attribute is
            // read.
            return block.ExtractEncapsulatedBlock<Welrator.PlcLanguages.BlockLogic.IBlock>().GetBlockAttribute(Welrator.PlcLanguages.PLInterface.BlockAttribute.DBAccessibleFromOPCUA, true);
        }

        /// <summary>
        /// Evaluates if the <see cref="IOfflineBlockBase"/> is is write protected.
        /// </summary>
        /// <param name="block">Block to observe.</param>
        /// <returns>True, if block is write protected false otherwise.</returns>
        public static bool IsWriteProtected(this IOfflineBlockBase block)
        {
            // A null block is treated as not write protected.
            if (block == null)
            {
                return false;
            }

            return block.ExtractEncapsulatedBlock<Welrator.PlcLanguages.BlockLogic.IBlock>().GetBlockAttribute(Welrator.PlcLanguages.PLInterface.BlockAttribute.IsWriteProtectedInAs, true);
        }

        /// <summary>
        /// Returns FSafetyOPCUA required status of <see cref="IFCpu"/> as <see cref="FeatureStatus"/>.
        /// </summary>
        /// <param name="fCpu">Object to inspect.</param>
        /// <returns>Required status.</returns>
        public static FeatureStatus FOpcUaFeatureStatus(this Interface.FOM.IFCpu fCpu)
        {
            return SafetySupportValidator.FOpcUaFeatureStatus(fCpu);
        }

        /// <summary>
        /// Evaluates if the given cpu is using Opc Ua at all, either in provider or consumer role.
        /// </summary>
        /// <param name="fCpu">The cpu to inspect.</param>
        /// <returns>True, if cpu is using Opc Ua at all, false otherwise. False is also returned for null values.</returns>
        public static bool IsOpcUaInUse(this IFCpu fCpu)
        {
            if (fCpu == null)
            {
                return false;
            }

            // True when the CPU has at least one provider or at least one consumer; the consumer
            // list is only checked when there are no providers.
            return fCpu.FOpcUaProviders().Any() || fCpu.FOpcUaConsumers().Any();
        }
    }
}
