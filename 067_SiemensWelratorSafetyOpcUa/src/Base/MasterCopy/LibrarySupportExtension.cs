using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Siemens.Welrator.OpcUa.BusinessLogic.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FailsafeObjects;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Client;

#pragma warning disable RCS1213

namespace Siemens.Welrator.Safety.OpcUa.Base.MasterCopy
{
    /// <summary>
    /// Implemens the object restrictions for the master copy feature inside libraries.
    /// </summary>
    // ReSharper disable once UnusedType.Global
    public class LibrarySupportExtension: AbstractDlc, ILibrarySupportExtension
    {
        /// <summary>
        /// Objects of these sub-types are always refused as master copies, whatever they reference.
        /// </summary>
        private readonly List<string> m_UnsupportedSubTypes = new List<string>(){"OpcUa.ServerConfiguration.Safety"};

        /// <summary>
        /// Private constructor: instances come only from the framework that attaches this class by
        /// type name.
        /// </summary>
        private LibrarySupportExtension()
        {
        }

        /// <summary>
        /// Contains the logic which object can't be used to create a master copy.
        /// </summary>
        /// <param name="input">Container with all source objects.</param>
        /// <param name="output">Additional framework information</param>
        /// <returns>true when copy to library shouldn't be possible</returns>
        public bool ShouldRejectMasterCopyCreation(IReadOnlyDictionary<string, object> input,
            out IReadOnlyDictionary<string, object> output)
        {
            // Returned even when nothing is rejected, so callers always get a non-null, possibly
            // empty, output.
            var outData = new Dictionary<string, object>();
            // Throws if the framework omits "SourceObjects"; items that are not ICoreObject are
            // skipped.
            var sourceObjects = (IReadOnlyCollection<object>)input["SourceObjects"];
            foreach (var sourceObject in sourceObjects.OfType<ICoreObject>())
            {
                var subType = sourceObject.GetSubtype();
                // The first matching object ends the scan, so only that object's name appears in
                // the reason.
                if (m_UnsupportedSubTypes.Contains(subType) || IsClientInterfaceWithConsumers(sourceObject))
                {
                    outData.Add("Reason", GetRejectionReason(sourceObject.GetName()));
                    output = outData;
                    return true;
                }

            }

            output = outData;
            return false;
        }

        //against following pattern: Region ->ServerPool->ProgramBlock->OpcUaClient->ClientInterface
        private bool IsClientInterfaceWithConsumers(ICoreObject sourceObject)
        {
            // Objects with no target, or whose target is not a failsafe CPU, can never be rejected
            // by this rule.
            var target = sourceObject.GetTarget();
            if (target == null || !FailsafeObjectFactory.TryCreate(target, out IFCpu cpu))
            {
                return false;
            }

            // Compares by object Id, so a client interface counts as used as soon as any
            // F-consumer on the same CPU refers to it.
            return cpu.FOpcUaConsumers().Any(consumer => consumer.ClientInterface.Id == sourceObject.Id);

        }


        /// <summary>
        /// Prepare the data for an information dialog.
        /// </summary>
        /// <param name="objectName">Name of the unsupported object.</param>
        /// <returns>Description of the information text.</returns>
        private MultilingualText GetRejectionReason(string objectName)
        {
            // The object name is passed as a parameter of the resource message, not as a
            // translated text.
            var objectInfo = MultilingualTextFactory.CreateStringBased(objectName);
            var info = MultilingualTextFactory.CreateResourceBased(
                OpcFeedback.GetMessageId(OpcFeedbackMessage.S7FOPC_MasterCopyCannotBeCreated),
                OpcFeedback.Type,
                objectInfo);
            return info;
        }
    }
}
