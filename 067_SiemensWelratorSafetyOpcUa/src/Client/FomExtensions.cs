namespace Siemens.Welrator.Safety.OpcUa.Client
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Model;

    public static class FomExtensions
    {
        /// <summary>
        /// Gets the F-OPC UA consumers.
        /// This method returns an enumerable collection of IFOpcUaConsumer objects associated with the specified IFCpu object.
        /// </summary>
        /// <param name="fCpu">The IFCpu object representing the CPU configuration.</param>
        /// <returns>An enumerable collection of IFOpcUaConsumer objects associated with the specified IFCpu object.</returns>
        public static IEnumerable<IFOpcUaConsumer> FOpcUaConsumers(this IFCpu fCpu)
        {
            // Either the factory or the failsafe info can be missing, and each case ends the
            // sequence as empty rather than throwing.
            var fFactory = fCpu?.FailsafeObjectFactory;
            if (fFactory == null)
            {
                yield break;
            }

            if (fCpu!.CpuModel?.FailsafeInfoCore is not { } failsafeInfo)
            {
                yield break;
            }

            // The linked-object collection is disposed only when the iterator finishes or is
            // disposed. A caller that stops enumerating early must dispose the enumerator so the
            // collection is released.
            using var consumers = failsafeInfo.GetLinkedObjects(FailsafeInfo.FailsafeInfoToSafetyOverOpcUaConsumer);

            foreach (var core in consumers.OfType<ICoreObject>())
            {
                // Linked objects that the factory cannot turn into a consumer are skipped.
                if (fFactory.TryCreate(core, out IFOpcUaConsumer? fConsumer))
                {
                    yield return fConsumer!;
                }
            }
        }
    }
}
