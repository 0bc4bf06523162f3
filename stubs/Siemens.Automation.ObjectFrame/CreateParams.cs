// Stands in for the host framework's object frame: the parameters of creating an object: whether it is
// transient, and the relation through which its parent links to it.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public class CreateParams : ICreateParams
    {
        public bool Transient { get; set; }

        public RelationId? ChildRelationId { get; set; }
    }
}
