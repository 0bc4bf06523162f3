/*
 * Describes an ISplSwType that holds only the values given to its constructor; it has no base type
 * and is its own root type, so walking up a type chain stops at it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

    internal class UnknownFLDType : ISplSwType
    {
        private readonly TypeCategory m_Category;
        /// <summary>
        /// Callers that have only the names and type class get category None, rid 0, bit length -1
        /// and checksum 0.
        /// </summary>
        public UnknownFLDType(string name, string unquotedName,  TypeClass typeClass,  TypeCategory category = TypeCategory.None, uint rid = 0, int bitLength = -1, int checksum = 0)
        {
            Name = name;
            UnquotedName = unquotedName;
            TypeClass = typeClass;
            m_Category = category;
            Rid = rid;
            BitLength = bitLength;
            Checksum = checksum;
        }
        public ISplSwType BaseType
        {
            get  { return null; }
        }
        public int BitLength { get; private set; }
        public int Checksum { get; private set; }
        public string Name { get; private set; }
        public uint Rid { get; private set; }
        public TypeClass TypeClass { get; private set; }
        public ISplSwType RootType
        {
            get { return this; }
        }
        public string UnquotedName { get; private set; }
        /// <summary>
        /// True only for an exact match with the one stored category; with the default None, only
        /// IsOfCategory(TypeCategory.None) is true.
        /// </summary>
        public bool IsOfCategory(TypeCategory category)
        {
            return m_Category == category;
        }
    }
}
