/*
 * Decides whether trace configurations, signals and job objects belong to a distributed trace,
 * compares the distributed-trace identity of two objects, and picks a free port for a new
 * distributed trace. Standard and LTT variants are told apart through the shared object-type
 * helper, and their distributed data is read through the shared attribute-set helper. A
 * configuration counts as related when it has a linked distributed-trace child, and a job when its
 * stored trace id is not Guid.Empty.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common._Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.TechTrace.Editor.Model;
using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Editor.Common
{
    internal static class DistributedTraceHelper
    {
        /// <summary>
        /// Lowest port handed out by GetNextAvailablePort; the search counts upward from here.
        /// </summary>
        private const ushort s_DefaultPort = 44550;
        private static readonly IObjectTypeHelper s_ObjectTypeHelper = ObjectTypeHelper.Instance;
        private static readonly IAttributeSetHelper s_AttributeSetHelper = AttributeSetHelper.Instance;

        public static bool IsConfigurationObjectDistributedTraceRelated(ICoreObject configurationCoreObject)
        {
            return IsStandardConfigurationDistributedTraceRelated(configurationCoreObject) 
                || IsLttConfigurationDistributedTraceRelated(configurationCoreObject);
        }

        public static bool IsSignalDistributedTraceConfigurationRelated(ISignal signal)
        {
            if (signal is null) return false;
            
            // The signal is resolved to its core object through the business-logic service lookup
            // and then checked as a configuration object.
            return IsConfigurationObjectDistributedTraceRelated(BusinessLogicHelper.GetService<ICoreObject>(signal));
        }

        public static bool IsJobObjectDistributedRelated(ICoreObject jobCoreObject)
        {
            return s_ObjectTypeHelper.IsJobObject(jobCoreObject) && IsCoreObjectDistributedTraceRelated(jobCoreObject);
        }

        public static bool IsDistributedTraceRelatedDataEqual(ICoreObject coreObjectOne, ICoreObject coreObjectTwo)
        {
            bool isEqual = false;
            IDistributedTraceData distTraceOne = s_AttributeSetHelper.GetAttributeSet<IDistributedTraceData>(coreObjectOne);
            IDistributedTraceData distTraceTwo = s_AttributeSetHelper.GetAttributeSet<IDistributedTraceData>(coreObjectTwo);
            // Both objects must carry distributed trace data, so the result is false if either one
            // lacks it, even when neither has any. Equality needs both the same trace id and the
            // same port.
            if (distTraceOne != null && distTraceTwo != null && distTraceOne.DistributedTraceId == distTraceTwo.DistributedTraceId &&
                distTraceOne.Port == distTraceTwo.Port)
            {
                isEqual = true;
            }
            return isEqual;
        }
        
        public static ushort GetNextAvailablePort(ICoreObject distributedTraceFolder, HashSet<ushort> usedOnlinePorts = null)
        {
            var port = s_DefaultPort;

            // A set supplied by the caller is filled in place with the folder's ports, so it still
            // holds them after the call.
            var usedPorts = usedOnlinePorts ?? new HashSet<ushort>();

            using (var distTraceObjects = distributedTraceFolder.GetLinkedObjects(FolderData.AggregatedElements))
            {
                foreach (ICoreObject coreObject in distTraceObjects)
                {
                    // Only aggregated elements of the DistributedTraceData type contribute ports;
                    // other children of the folder are ignored.
                    if (coreObject.IsTypeOf(typeof(DistributedTraceData)))
                    {
                        var currentDistTraceData = (IDistributedTraceData)coreObject.GetAttributeSet(typeof(IDistributedTraceData));
                        usedPorts.Add(currentDistTraceData.Port);
                    }
                }
            }
            // Worked example: with ports 44550 and 44551 in use, the loop stops at 44552. The
            // bound keeps the ushort from wrapping to zero, so ushort.MaxValue is returned when
            // every port below it is taken, even if that port is in use itself.
            while (usedPorts.Contains(port) && port < ushort.MaxValue)
            {
                port++;
            }
            return port;
        }

        private static bool IsCoreObjectDistributedTraceRelated(ICoreObject coreObject)
        {
            var distributedTraceId = Guid.Empty;
            if (coreObject != null)
            {
                if (s_ObjectTypeHelper.IsStandardJobObject(coreObject))
                {
                    IDistributedTraceData distributedJobData = s_AttributeSetHelper.GetAttributeSet<IDistributedTraceData>(coreObject);
                    if (distributedJobData != null)
                    {
                        distributedTraceId = distributedJobData.DistributedTraceId;
                    }
                }

                // This check runs after the standard case, so for an object that both helpers
                // accept, the LTT trace id wins.
                if (s_ObjectTypeHelper.IsLttJobObject(coreObject))
                {
                    if (s_AttributeSetHelper.GetAttributeSet<ILttDistributedTraceData>(coreObject) is { } lttDistributedJobData)
                    {
                        distributedTraceId = lttDistributedJobData.LttDistributedTraceId;
                    }
                }
            }
            // An object that is null, of neither job kind, or without the attribute set keeps
            // Guid.Empty and is reported as unrelated.
            return distributedTraceId != Guid.Empty;
        }

        private static bool IsStandardConfigurationDistributedTraceRelated(ICoreObject configurationCoreObject)
        {
            // Because of short-circuit evaluation, the linked-object lookup runs only for standard
            // configuration objects.
            return s_ObjectTypeHelper.IsStandardConfigurationObject(configurationCoreObject)
                   && configurationCoreObject.GetLinkedObject(TraceConfigurationData.DistributedTrace, GetLinkedObjectsFlags.Childs) != null;
        }

        private static bool IsLttConfigurationDistributedTraceRelated(ICoreObject configurationCoreObject)
        {
            return s_ObjectTypeHelper.IsLttConfigurationObject(configurationCoreObject)
                   && configurationCoreObject.GetLinkedObject(LttConfigurationData.LttDistributedTrace, GetLinkedObjectsFlags.Childs) != null;
        }
    }
}
