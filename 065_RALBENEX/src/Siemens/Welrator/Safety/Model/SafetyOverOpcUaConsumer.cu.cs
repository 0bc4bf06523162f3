/*
 * Names the consumer object type for the object frame. It holds the type id, the full name, the
 * outgoing relation ids, the ids of the relations pointing back (in InRelations), and a creator
 * that places an instance below a parent with no create parameters. The client interface,
 * interface list, request schema and request instance, and both cover blocks, each have a
 * counterpart in InRelations. The com schema, the signal UDTs, the user type data links and the
 * link to the failsafe info have none.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Model
{
	/// <summary>
	/// Type information for SafetyOverOpcUaConsumer, the F-OPC UA consumer the controller target's failsafe info holds (FOpcUaConsumer's core object).
	/// Its link to the failsafe info carries the id FailsafeInfo's InRelations give it; the other ids are its own.
	/// </summary>
	public static class SafetyOverOpcUaConsumer
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6319110);

		public static readonly string FullName = "Siemens.Welrator.Safety.Model.SafetyOverOpcUaConsumer";

		/// <summary>
		/// The consumer's own link back to the failsafe info; its id differs from
		/// FailsafeInfo.FailsafeInfoToSafetyOverOpcUaConsumer, which points the other way.
		/// </summary>
		public static readonly RelationId SafetyOverOpcUaConsumerToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319140);
		/// <summary>
		/// Outgoing ids, none shared with InRelations below or with FailsafeInfo's ids.
		/// </summary>
		public static readonly RelationId ConsumerToClientInterface = GeneratedCodeHelper.CreateRelationId(6319151);
		public static readonly RelationId ConsumerToComSchema = GeneratedCodeHelper.CreateRelationId(6319152);
		public static readonly RelationId ConsumerToInterfaceList = GeneratedCodeHelper.CreateRelationId(6319153);
		public static readonly RelationId ConsumerToRequestSchema = GeneratedCodeHelper.CreateRelationId(6319154);
		public static readonly RelationId ConsumerToRequestInstance = GeneratedCodeHelper.CreateRelationId(6319155);
		public static readonly RelationId ConsumerToInputSignalsUdt = GeneratedCodeHelper.CreateRelationId(6319156);
		public static readonly RelationId ConsumerToOutputSignalsUdt = GeneratedCodeHelper.CreateRelationId(6319157);
		public static readonly RelationId SafetyOverOpcUaConsumerToCoverFunctionBlock = GeneratedCodeHelper.CreateRelationId(6319158);
		public static readonly RelationId SafetyOverOpcUaConsumerToCoverInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(6319159);
		public static readonly RelationId SafetyOverOpcUaConsumerToUserTypeData = GeneratedCodeHelper.CreateRelationId(6319160);
		public static readonly RelationId SafetyOverOpcUaConsumerToNonSafetyUserTypeData = GeneratedCodeHelper.CreateRelationId(6319161);

		/// <summary>
		/// Ids of the links from the referenced objects back to the consumer, each paired by name
		/// with an outgoing relation above.
		/// </summary>
		public static class InRelations
		{
			public static readonly RelationId ClientInterfaceToConsumer = GeneratedCodeHelper.CreateRelationId(6319162);
			public static readonly RelationId InterfaceListToConsumer = GeneratedCodeHelper.CreateRelationId(6319163);
			public static readonly RelationId RequestSchemaToConsumer = GeneratedCodeHelper.CreateRelationId(6319164);
			public static readonly RelationId RequestInstanceToConsumer = GeneratedCodeHelper.CreateRelationId(6319165);
			public static readonly RelationId CoverFunctionBlockToSafetyOverOpcUaConsumer = GeneratedCodeHelper.CreateRelationId(6319166);
			public static readonly RelationId CoverInstanceDataBlockToSafetyOverOpcUaConsumer = GeneratedCodeHelper.CreateRelationId(6319167);
		}

		/// <summary>
		/// Always passes null create parameters; no overload here takes them.
		/// </summary>
		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
		}
	}
}
