using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    /// <summary>
    /// Represents a logical block, e.g. Function.
    /// </summary>
    public interface IBlockObject
    {
        string Name { get; }
        BlockClass Type { get; }
        /// <summary>
        /// Blocknumber, >0 if any instance,        
        /// 0xFFFF if SFC block or not in the System Section,
        /// 0 if no assinged number
        /// </summary>
        UInt16 Number { get; }

        bool IsLibBlock { get; }

        /// <summary>
        /// The block this object is an instance of.
        /// </summary>
        IBlockObject InstanceOf { get; }

        /// <summary>
        /// Gets the DOL structures definitions in case this instance is an array DB.
        /// </summary>
        /// <param name="ridOfElementType"></param>
        /// <param name="elementTypeName"></param>
        /// <param name="dimension"></param>
        /// <returns></returns>
        bool TryGetDataOfArrayDb(out UInt32 ridOfElementType, out String elementTypeName, out SplArrayDimension dimension);

        /// <summary>
        /// When true, TryGetDataOfArrayDb is expected to provide the element type and dimension.
        /// </summary>
        bool IsArrayDb { get; }
    }
}
