using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.TechTrace.Device.Plc.Model.V14
{
    /// <summary>
    /// The type of the S7-1500 device's part of a trace configuration in the trace model, held by the trace (standard or
    /// long-term) through its device configuration aggregation. The meta model's numbers of the trace types are not in this
    /// tree; these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class TracePlcConfigurationData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(7700113);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static class InRelations
        {
            /// <summary>From a trace configuration to its device configuration.</summary>
            public static readonly RelationId TraceDeviceConfigurationAggregation = GeneratedCodeHelper.CreateRelationId(7700509);

            /// <summary>From a long-term trace configuration to its device configuration.</summary>
            public static readonly RelationId LttTraceDeviceConfigurationAggregation = GeneratedCodeHelper.CreateRelationId(7700510);
        }
    }
}
