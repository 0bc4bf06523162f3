// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreLibraryType, as the PLC languages name it:
// the relations of a library type's objects (what they derive from and to, what they depend on, their target, a type's default version).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreLibraryType
    {
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(7743011);

        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(7743012);

        public static readonly RelationId DependsOn = GeneratedCodeHelper.CreateRelationId(7743013);

        public static readonly RelationId DependsOnInverse = GeneratedCodeHelper.CreateRelationId(7743014);

        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(7743015);

        /// <summary>From a type to the version it instantiates by default.</summary>
        public static readonly RelationId DefaultVersion = GeneratedCodeHelper.CreateRelationId(7743023);
    }
}
