using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// Type information for FModuleInfo, the safety information of an F-module that the failsafe info holds (its
    /// relations to the module's device item, cover blocks, driver schemas and F-signatures). Its link to the failsafe
    /// info carries the id FailsafeInfo's InRelations give it; the other ids are its own.
    /// </summary>
    public static class FModuleInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6302400);

        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FModuleInfo";

        public static readonly RelationId FModuleInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302301);
        public static readonly RelationId FModuleInfoToDeviceItemData = GeneratedCodeHelper.CreateRelationId(6302401);
        public static readonly RelationId FModuleInfoToCoverFunctionBlock = GeneratedCodeHelper.CreateRelationId(6302402);
        public static readonly RelationId FModuleInfoToCoverInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(6302403);
        public static readonly RelationId FModuleInfoToSecondCoverFunctionBlock = GeneratedCodeHelper.CreateRelationId(6302404);
        public static readonly RelationId FModuleInfoToSecondCoverInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(6302405);
        public static readonly RelationId FModuleInfosToBlockInfoDriverSchema = GeneratedCodeHelper.CreateRelationId(6302406);
        public static readonly RelationId FModuleInfoToFSignatures = GeneratedCodeHelper.CreateRelationId(6302407);

        public static class InRelations
        {
            public static readonly RelationId DeviceItemDataToFModuleInfo = GeneratedCodeHelper.CreateRelationId(6302411);
            public static readonly RelationId CoverInstanceDataBlockToFModuleInfo = GeneratedCodeHelper.CreateRelationId(6302413);
            public static readonly RelationId BlockInfoDriverSchemasToFModuleInfo = GeneratedCodeHelper.CreateRelationId(6302416);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
    }
}
