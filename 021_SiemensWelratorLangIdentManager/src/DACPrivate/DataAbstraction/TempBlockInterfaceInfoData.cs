/*
 * An ident-level record that describes a block interface: its parameter info list, three
 * modification times, the type operand ref id, the block class and a creation id. It is built from
 * an existing ident record. That record's name, scope, ref id, failsafe flag, dependencies, state,
 * cross-reference locations and storage id are copied into the base. This record does not sit on
 * an operand layer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal sealed class TempBlockInterfaceInfoData : TempIdentData
    {
        /// <summary>
        /// The list is stored as passed, not copied. Later changes the caller makes to it show
        /// here.
        /// </summary>
        internal List<IBlockParameterInfo> BlockParameterInfoList { get; set; }
        public DateTime ParameterModified { get; set; }
        public DateTime StructureModified { get; set; }
        public int TypeOperandRefId { get; set; }
        public BlockClass BlockType { get; set; }
        public long CreationId { get; set; }
        public DateTime InterfaceModified { get; set; }

        /// <summary>
        /// The DateTime parameters come in parameter, structure, interface order. Because they
        /// share a type, swapped arguments would compile.
        /// </summary>
        internal TempBlockInterfaceInfoData(List<IBlockParameterInfo> blockParameterInfoList, DateTime parameterModified,
                                            DateTime structureModified, DateTime interfaceModified, int typeOperandRefId,
                                            BlockClass blockType, long creationId, TempIdentData tmpIdentData)
            : base(tmpIdentData.Name, tmpIdentData.Scope, tmpIdentData.RefId, tmpIdentData.Failsafe,
                    tmpIdentData.IdentDependencies, tmpIdentData.IdentState, tmpIdentData.XRefLocationsEnumerable, tmpIdentData.StorageId)
        {
            BlockParameterInfoList = blockParameterInfoList;
            ParameterModified = parameterModified;
            StructureModified = structureModified;
            TypeOperandRefId = typeOperandRefId;
            BlockType = blockType;
            CreationId = creationId;
            InterfaceModified = interfaceModified;
        }
    }
}
