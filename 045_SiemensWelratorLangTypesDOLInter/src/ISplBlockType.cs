/*
 * Describes a block type by its block class, its number and whether it is a library block.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplBlockType : DOLExternal.TypeSystem.ISplType
    {
        DOLExternal.TypeSystem.BlockClass BlockClass { get; }

        ushort Number { get; }

        bool IsLibBlock { get; }
    }
}
