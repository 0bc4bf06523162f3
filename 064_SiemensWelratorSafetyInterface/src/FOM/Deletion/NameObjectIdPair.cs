using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM.Deletion
{
    /// <summary>
    /// The compare service's match result: the name and object id of the matched right object; Null where none.
    /// </summary>
    public struct NameObjectIdPair
    {
        public static readonly NameObjectIdPair Null = default(NameObjectIdPair);

        public NameObjectIdPair(string name, ObjectId objectId)
        {
            Name = name;
            ObjectId = objectId;
        }

        public string Name { get; }

        public ObjectId ObjectId { get; }
    }
}
