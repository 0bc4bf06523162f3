/*
 * Value type recording an object's TypeId plus independent created and deleted flags, all set once
 * by the constructor.
 */
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public struct TRefDescription
  {
    public TypeId ObjectType { get; }

    public bool Created { get; }

    public bool Deleted { get; }

    public TRefDescription(TypeId typeId, bool created, bool deleted)
    {
      this.ObjectType = typeId;
      this.Created = created;
      this.Deleted = deleted;
    }
  }
}
