namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;

    /// <summary>
    /// The data type of a tag of a tag table, known by its name: an elementary type's name is its type class (any other is
    /// Undef); its size is the width of the tag's address.
    /// </summary>
    internal sealed class TableTagType : ITagType
    {
        public TableTagType(string name, int sizeInBits)
        {
            Name = name;
            SizeInBits = sizeInBits;
            // The languages' tables of widths and types key on the type classes spelled in capitals (BOOL for Bool).
            TypeClass = new[] { name?.ToUpperInvariant(), name }.Select(spelling => Enum.TryParse(spelling, false, out TypeClass typeClass) && !char.IsDigit(spelling[0]) ? typeClass : (TypeClass?)null)
                .FirstOrDefault(typeClass => typeClass != null) ?? TypeClass.Undef;
        }

        public string Name { get; }

        public string RawName => Name;

        public TypeClass TypeClass { get; }

        public int SizeInBits { get; }

        public ISplType BaseType => throw new NotSupportedException();

        public ISplType RootType => throw new NotSupportedException();

        public bool IsOfCategory(TypeCategory category) => throw new NotSupportedException();

        /// <summary>The runtime id of a simple type, as <see cref="RId"/> reads one: the system type's subclass with the type class in the low word.</summary>
        public uint Rid => new RId(0x02000000u | (uint)TypeClass);

        public ISplType SplType => throw new NotSupportedException();
    }
}
