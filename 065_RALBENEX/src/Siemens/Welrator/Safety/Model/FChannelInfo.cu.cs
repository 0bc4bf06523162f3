/*
 * Type and relation ids for the channel safety information object, with a way to create one below
 * a parent. Outgoing ids point to the module info, the channel's blocks and an analog convert
 * schema. The nested class holds the ids of relations that point to this object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// Type information for FChannelInfo, the safety information of a channel of an F-module (its module info and the
    /// channel's blocks). The ids are its own.
    /// </summary>
    public static class FChannelInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6302450);

        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FChannelInfo";

        public static readonly RelationId FChannelInfoToFModuleInfo = GeneratedCodeHelper.CreateRelationId(6302451);
        public static readonly RelationId FChannelInfoToChannelFunctionBlock = GeneratedCodeHelper.CreateRelationId(6302452);
        public static readonly RelationId FChannelInfoToChannelInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(6302453);
        public static readonly RelationId FChannelInfoToQAnalogConvertSchema = GeneratedCodeHelper.CreateRelationId(6302454);

        /// <summary>
        /// These are the ids of relations whose target is an FChannelInfo object, kept apart from
        /// the outgoing ones above.
        /// </summary>
        public static class InRelations
        {
            public static readonly RelationId FModuleInfoToFChannelInfo = GeneratedCodeHelper.CreateRelationId(6302461);
            public static readonly RelationId ChannelFunctionBlockToFChannelInfos = GeneratedCodeHelper.CreateRelationId(6302462);
        }

        /// <summary>
        /// Passes no create parameters. Unlike some other model types, no overload that takes them
        /// is offered here.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
    }
}
