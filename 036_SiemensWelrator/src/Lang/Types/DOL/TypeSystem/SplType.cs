using System.Diagnostics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// A type of the type system: its name, type class and runtime id. It is also the software type of
    /// an operand (ISplSwType), as the ident manager's ImType and the block interface's members take
    /// the one for the other.
    /// </summary>
    [DebuggerDisplay("{Name} ({TypeClass}, {Rid})")]
    internal class SplType : ISplType, ISplSwType, ISplTypeInternal
    {
        internal SplType(TypeClass typeClass, uint rid, string name)
        {
            TypeClass = typeClass;
            Rid = rid;
            Name = name;
        }

        public string Name { get; }

        public TypeClass TypeClass { get; }

        public uint Rid { get; }

        /// <summary>A type of its own: it derives from none, so it is its own root.</summary>
        public virtual ISplType BaseType => null;

        public ISplType RootType => BaseType?.RootType ?? this;

        public virtual int BitLength => (int)TypeClass.TypeToBitsize();

        /// <summary>An elementary type is a simple runtime id without array or reference.</summary>
        public virtual bool IsOfCategory(TypeCategory category)
        {
            var rid = new RId(Rid);
            return category == TypeCategory.ELEMENTARYTYPE && rid.IsValid && rid.Kind == Kind.Simple && rid.Modifier == RidModifier.None;
        }

        public override string ToString() => Name;
    }
}
