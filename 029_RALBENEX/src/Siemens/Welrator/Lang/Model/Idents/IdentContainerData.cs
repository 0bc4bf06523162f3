namespace Siemens.Welrator.Lang.Model.Idents
{
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The container of a program object's idents: linked to its owner (IdentContainerInverse, and back by the
    /// owner's CoreObject2IdentContainer), holding the ident objects and parts, and linking global constants,
    /// simple accesses and type operands to the tags and program objects they stand for. The relations keep the
    /// numbers the ident types give them; the meta model's numbers of the type and of the relations no ident
    /// type names are not in this tree, these are free in it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IdentContainerData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2236928);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        public static readonly RelationId InstructionToInstrProxy = GeneratedCodeHelper.CreateRelationId(2236931);

        public static readonly RelationId GlobalConstDataToTagData = GeneratedCodeHelper.CreateRelationId(2236933);

        public static readonly RelationId IdentParts = GeneratedCodeHelper.CreateRelationId(2236935);

        public static readonly RelationId SimpleAccessDataToTagData = GeneratedCodeHelper.CreateRelationId(2236937);

        public static readonly RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);

        public static readonly RelationId IdentCoreObjects = GeneratedCodeHelper.CreateRelationId(2236944);

        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Idents.IdentContainerData";

        public static class InRelations
        {
            public static readonly RelationId InstructionToInstrProxyInverse = GeneratedCodeHelper.CreateRelationId(2236932);

            public static readonly RelationId TagData2GlobalConstIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236934);

            public static readonly RelationId TagData2SimpleAccessIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236938);

            public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);
        }
    }
}
