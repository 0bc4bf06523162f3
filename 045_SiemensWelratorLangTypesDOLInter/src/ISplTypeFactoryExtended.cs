namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeFactoryExtended : DOLExternal.TypeSystem.ISplTypeFactory
    {
        /// <summary>
        ///   <para>
        /// Attempts to create a <see cref="T:Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType" /> object corresponding to <paramref name="name" />.
        /// Returns <see langword="true" /> on success; otherwise, returns <see langword="false" />. Some type data might be returned even on failure.
        /// Callers should either check the returned value (via <paramref name="type" /> parameter), or inspect the returned type through its <see cref="P:Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType.IsError" /> property.
        /// </para>
        /// </summary>
        /// <param name="name">the name of the type as it appears in the a DOL source file.</param>
        /// <param name="type">the newly created type, or <see langword="null" /> if the function failed.</param>
        bool TryCreateTypeFromName(string name, out DOLExternal.TypeSystem.ISplType type);

        /// <summary>
        /// May return null when the type class has no common type.
        /// </summary>
        DOLExternal.TypeSystem.ISplType TryGetCommonTypeExtended(DOLExternal.TypeSystem.TypeClass operandType);

        /// <summary>
        /// The length should satisfy IsValidStringLength before calling.
        /// </summary>
        DOLExternal.TypeSystem.ISplStringType CreateStringTypeWithKnownLength(uint length);

        /// <summary>
        /// The length should satisfy IsValidWStringLength before calling.
        /// </summary>
        DOLExternal.TypeSystem.ISplStringType CreateWStringTypeWithKnownLength(uint length);

        ISplArrayType CreateArrayType(DOLExternal.TypeSystem.SplArrayDimension[] dimensions, DOLExternal.TypeSystem.ISplType elementType);

        /// <summary>
        ///   <para>
        /// Creates an anonymous structure type with given unique <paramref name="blockNumber" /> and <paramref name="structIndex" />.
        /// Note that the structIndex <em>must</em> be unique within the same block, since the function relies on this when deriving a RId for this type.
        /// </para>
        /// </summary>
        /// <param name="type">The block type in which this structure originates.</param>
        /// <param name="blockNumber">The block number in which this structure originates. This should be the block number of the parent <paramref name="type" />.</param>
        /// <param name="structIndex">A unique id for this structure. This id <em>must</em> be unique within the same block (i.e. must be unique for all structures within <paramref name="blockNumber" />.</param>
        DOLExternal.TypeSystem.ISplType CreateAnonymousStruct(DOLExternal.TypeSystem.BlockClass type, ushort blockNumber, byte structIndex);

        /// <summary>
        /// The name is passed without quotes; callers strip them first.
        /// </summary>
        ISplBlockType CreateBlockType(DOLExternal.TypeSystem.BlockClass blockType, ushort number, bool isLibBlock, string unquotedBlockName);

        DOLExternal.TypeSystem.ISplType CreateTypeFromBlock(IBlockObject blockObject);

        /// <summary>
        /// The name is optional and, when given, is used as the type's name alongside the id.
        /// </summary>
        DOLExternal.TypeSystem.ISplType CreateTypeFromRId(uint ridValue, string typeName = null);

        DOLExternal.TypeSystem.ISplType CreateIndirectCallType(DOLExternal.TypeSystem.TypeClass type);

        /// <summary>
        /// An empty name yields an unknown type with no name of its own.
        /// </summary>
        DOLExternal.TypeSystem.ISplType CreateUnknownType(string name = "");
    }
}
