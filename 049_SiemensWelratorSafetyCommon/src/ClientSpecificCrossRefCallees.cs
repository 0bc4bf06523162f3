using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Siemens.Welrator.Safety.Common
{
    /// <summary>
    /// Supplies the blocks that a block calls, read from the "Callees" domain property through the
    /// failsafe classifier, for cross-reference lookups.
    /// </summary>
    class ClientSpecificCrossRefCallees : AbstractDlc, IClientSpecificCrossRefCallees
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        private ClientSpecificCrossRefCallees() { }

        /// <summary>
        /// Is invoked directly after all services have been registered.
        /// </summary>
        protected override void OnPostAttach()
        {
            // The classifier is registered here so that the Resolve call in GetCallees can find
            // it.
            Register<IClassifier>(Interface.Dlcs.FailsafeClassifierService);
        }

        /// <summary>
        /// Determines the callees from a given PLOpenML-block.
        /// </summary>
        /// <param name="block">The given PLOpenML-block.</param>
        /// <returns> The callees within the given block.</returns>
        IEnumerable<IIECPLObject> IClientSpecificCrossRefCallees.GetCallees(IIECPLObject block)
        {
            IClassifier classifier = Resolve<IClassifier>();
            IList<IIECPLObject> callees = new List<IIECPLObject>();
            // A null block, or a block whose classifier answer is anything but True, yields an
            // empty list instead of an exception.
            if (block == null || classifier.HasDomainProperty(block.CoreObject, "Callees") !=
                ClassifierResult.True)
            {
                return callees;
            }

            IEnumerable<Automation.ObjectFrame.ICoreObject> propValue =
                (IEnumerable<Automation.ObjectFrame.ICoreObject>)classifier.GetDomainPropertyValue(
                    block.CoreObject, "Callees");
            // The property can exist yet hold no value; the caller then still receives an empty
            // list, never null.
            if (propValue == null)
            {
                return new List<IIECPLObject>();
            }

            foreach (Automation.ObjectFrame.ICoreObject coreObject in propValue)
            {
                callees.Add(coreObject.GetIECPLObject());
            }

            return callees;
        }

    }
}
