// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreObject, as the PLC languages name it: the
// relations every object has, to the object it was created under (Parent), the root of those (Environment) and its
// device (Target); objects in memory answer them from where they were created.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreObject
    {
        /// <summary>The type every object of the model derives from.</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(7700530);

        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(7700505);

        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(7700506);

        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(7700507);

        // The object's comment (the text ICoreAttributes.Comment holds).
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(7700509);

        // The objects created under the object.
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(7700520);

        // The object a visible part belongs to (a library type's part to its type, a version to its type ...).
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(7700521);

        // The type an instance was made from (an instance data block to its block, a type instance to its version).
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(7700522);

        // The object an object derives from (a copy to its original, a version to the one before).
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(7700523);

        // The objects derived from the object (InRelations.DerivesTo).
        public static readonly RelationId DerivesTo = InRelations.DerivesTo;

        // The type object of a typed object.
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(7700524);

        // The objects that name the object by text (references not resolved yet among them); the number the generated
        // types give it.
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        public static class InRelations
        {
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(7700508);

            // Inverse of IsDerivedFrom: the objects derived from the object.
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(7700525);

            // The parts of a library type.
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(7700526);
        }
    }
}
