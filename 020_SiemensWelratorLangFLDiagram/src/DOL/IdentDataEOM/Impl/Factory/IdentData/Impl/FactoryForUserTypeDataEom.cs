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
    /// Creates EOM data for user type 
    /// </summary>
    internal class FactoryForUserTypeDataEOM : FactoryForDataEOMBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="identInfo">Ident source info.</param>
        /// <param name="factoryForIdentDataEOM">Ident data eom factory.</param>
        /// <param name="tryCreateIdentData">Delegate to create other ident info.</param>
        public FactoryForUserTypeDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                      TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        /// <summary>
        /// Creates EOM data for UserType.
        /// </summary>
        /// <param name="name">Name of UserType.</param>
        /// <param name="blockNumber">Block number of UserType.</param>
        /// <param name="blockType">Block type of UserType.</param>
        /// <param name="userType">EOM data of UserType.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateUserTypeDataEOM(String name, int? blockNumber, BlockClass? blockType, out IIdentDataEOM userType)
        {
            // The values are stored unchanged, so a missing block number or block kind stays null.
            UserTypeDataEOM udtType = new UserTypeDataEOM { Name = name, BlockNumber = blockNumber, BlockType = blockType};
            // User type data goes in the tenth argument, with every argument after the factory
            // except that one left null. System type data uses the next slot.
            userType = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(FactoryForIdentDataEOM, null, null, null, null, null, null, null, null, udtType);
            return userType != null;
        }

        /// <summary>
        /// Creates EOM data for UserType.
        /// </summary>
        /// <param name="dataTypeBlock">User type.</param>
        /// <param name="userType">EOM data of UserType.</param>
        /// <returns>True if eom data generated otherwise false.</returns>
        public bool TryCreateUserTypeDataEOM(IDataTypeBlock dataTypeBlock, out IIdentDataEOM userType)
        {
            // A null block throws rather than returning false.
            if (dataTypeBlock == null)
            {
                throw new ArgumentNullException("dataTypeBlock");
            }

            // The same IDataTypeBlock fields feed the system type factory. The caller's choice of
            // factory alone decides whether the block becomes a user type or a system type.
            return TryCreateUserTypeDataEOM(dataTypeBlock.Name, dataTypeBlock.Number, dataTypeBlock.BlockType, out userType);
        }
    }
}
