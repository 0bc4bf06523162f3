// Stands in for the host framework's meta model type of the text lists (the meta model's relation numbers are not in
// this tree; the one here is free in it).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class TextlistData
    {
        public static class InRelations
        {
            /// <summary>The relation from an object to the text lists it uses.</summary>
            public static readonly RelationId Textlists = GeneratedCodeHelper.CreateRelationId(7743253);
        }
    }
}
