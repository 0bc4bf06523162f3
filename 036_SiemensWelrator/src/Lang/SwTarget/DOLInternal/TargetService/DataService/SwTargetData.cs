using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService
{
    /// <summary>
    /// The sw target data, as its users build and read it: the target's name and its id.
    /// </summary>
    public class SwTargetData
    {
        public SwTargetData(string name, ISwTargetId id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }

        public ISwTargetId Id { get; }
    }
}
