using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    /// <summary>
    /// Creates EOM data for system type.
    /// </summary>
    internal class FactoryForSystemTypeDataEOM : FactoryForDataEOMBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identInfo">Ident source info.</param>
        /// <param name="factoryForIdentDataEOM">Ident data eom factory.</param>
        /// <param name="tryCreateIdentData">Delegate to create other ident info.</param>
        public FactoryForSystemTypeDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                      TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        /// <summary>
        /// Creates EOM data for SystemType.
        /// </summary>
        /// <param name="name">Name of SystemType.</param>
        /// <param name="blockNumber">Block number of SystemType.</param>
        /// <param name="blockType">Block type of SystemType.</param>
        /// <param name="userType">EOM data of SystemType.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateSystemTypeDataEOM(String name, int? blockNumber, BlockClass? blockType,
                                           out IIdentDataEOM userType)
        {
            // The name, block number and block kind are copied as given, so a null number or kind
            // stays null in the EOM data.
            SystemTypeDataEOM systemTypeType = new SystemTypeDataEOM { Name = name, BlockNumber = blockNumber, BlockType = blockType};
            // System type data goes in the eleventh argument, one slot after the user type data.
            // Swapping the two would create the other kind of ident.
            userType = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(FactoryForIdentDataEOM, null, null, null, null, null, null, null, null, null, systemTypeType);
            return userType != null;
        }

        /// <summary>
        /// Creates EOM data for SystemType.
        /// </summary>
        /// <param name="dataTypeBlock">System Type.</param>
        /// <param name="userType">EOM data of SystemType.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateSystemTypeDataEOM(IDataTypeBlock dataTypeBlock, out IIdentDataEOM userType)
        {
            // A null block throws here instead of producing an ident with empty fields.
            if (dataTypeBlock == null)
            {
                throw new ArgumentNullException("dataTypeBlock");
            }

            // A data type block becomes system type data through the same fields as a user type.
            // Only the factory chosen decides which kind it becomes.
            return TryCreateSystemTypeDataEOM(dataTypeBlock.Name, dataTypeBlock.Number, dataTypeBlock.BlockType, out userType);
        }

        /// <summary>
        /// Creates EOM data for SystemType.
        /// </summary>
        /// <param name="fbtBlock">Block Type.</param>
        /// <param name="userType">EOM data of SystemType.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateSystemTypeDataEOM(IFBTBlock fbtBlock, out IIdentDataEOM userType)
        {
            // Block type blocks get the same null check as data type blocks.
            if (fbtBlock == null)
            {
                throw new ArgumentNullException("fbtBlock");
            }

            // A block type block maps its name, number and block kind the same way as a data type
            // block, giving identical system type data for equal values.
            return TryCreateSystemTypeDataEOM(fbtBlock.Name, fbtBlock.Number, fbtBlock.BlockType, out userType);
        }
    }
}
