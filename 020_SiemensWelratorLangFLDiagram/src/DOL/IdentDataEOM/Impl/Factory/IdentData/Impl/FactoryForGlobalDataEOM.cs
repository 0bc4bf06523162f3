using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Siemens.Automation.ObjectFrame.Meta.Contracts.Annotations;

using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    /// <summary>
    /// Builds identifier data whose only filled slot is the global-data part. Each overload maps
    /// one kind of operand onto the shared field set and passes null for the fields that have no
    /// meaning for that kind.
    /// </summary>
    [SiemensComponent]
    internal class FactoryForGlobalDataEOM : FactoryForDataEOMBase
    {
        // public
        public FactoryForGlobalDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        /// <summary>
        /// All fields are optional and stored as given. Because new never yields null, this always
        /// returns true; the return value only keeps the Try pattern.
        /// </summary>
        public bool TryCreateGlobalData(IEnumerable<ISymbolPathData> symbolPath, OperandRange? range, uint? bitOffset, int? blockNumber, GlobalDataKindEOM? kind, SimpleAccessModifier? simpleAccessModifier, AccessModifier? accessModifier, String type, OperandWidth? width, String name, [Out]out IIdentDataEOM globalAccess)
        {
            IGlobalDataEOM globalData = new GlobalDataEOM(this.FactoryForIdentDataEOM) { SymbolPath = symbolPath, Range = range, BitOffset = bitOffset, BlockNumber = blockNumber, Kind = kind, SimpleAccessModifier = simpleAccessModifier, AccessModifier = accessModifier, Type = type, Width = width, Name = name };
            globalAccess = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(this.FactoryForIdentDataEOM, instruction: null, call: null, label: null, constant: null, localVariable: null, globalVariable: globalData, indirectAccess: null, reference: null, userType: null, systemType: null, expression: null);
            return globalAccess != null;
        }

        /// <summary>
        /// A type operand has no symbol path and no bit offset. Its Number goes into BlockNumber,
        /// and its range is derived through IdentInfo rather than read from the operand.
        /// </summary>
        public bool TryCreateGlobalData(ITypeOperand typeOperand, [Out]out IIdentDataEOM identData)
        {
            if (typeOperand == null)
            {
                throw new ArgumentNullException("typeOperand");
            }

            return this.TryCreateGlobalData(
                null, // Hier ist kein Symbolpfad sinnvoll, weshalb der Wert null ist
                IdentInfo.GetOperandRangeFromIdent(typeOperand),
                null,
                typeOperand.Number,
                GlobalDataKindEOM.TypeOperand,
                null,
                null,
                typeOperand.Type.Name,
                typeOperand.Width,
                typeOperand.Name,
                out identData);
        }

        /// <summary>
        /// Kind is a flag combination, so a test for TypeOperand also matches an opened data block.
        /// AufDBBlock can then only be told apart by checking its own flag.
        /// </summary>
        public bool TryCreateGlobalData(IAufDBBlock aufDBBlock, [Out]out IIdentDataEOM identData)
        {
            if (aufDBBlock == null)
            {
                throw new ArgumentNullException("aufDBBlock");
            }

            return TryCreateGlobalData(
                null, // Hier ist kein Symbolpfad sinnvoll, weshalb der Wert null ist
                IdentInfo.GetOperandRangeFromIdent(aufDBBlock),
                null, // Hier ist kein Bitoffset sinnvoll, weshalb der Wert null ist
                aufDBBlock.Number,
                GlobalDataKindEOM.TypeOperand | GlobalDataKindEOM.AufDBBlock,
                null, // Hier ist kein SimpleAccessModifier sinnvoll, weshalb der Wert null ist
                null, // Hier ist kein AccessModifier sinnvoll, weshalb der Wert null ist
                aufDBBlock.Type.Name,
                aufDBBlock.Width,
                aufDBBlock.Name,
                out identData);
        }

        /// <summary>
        /// AbsOffset is stored as the bit offset and DBNumber as the block number. Unlike the
        /// simple access overload, the range comes from IdentInfo.
        /// </summary>
        public bool TryCreateGlobalData(IGlobalAccess globalAccess, [Out]out IIdentDataEOM identData)
        {
            if (globalAccess == null)
            {
                throw new ArgumentNullException("globalAccess");
            }

            return TryCreateGlobalData(
                GetSymbolPath(globalAccess),
                IdentInfo.GetOperandRangeFromIdent(globalAccess),
                globalAccess.AbsOffset,
                globalAccess.DBNumber,
                GlobalDataKindEOM.GlobalAccess,
                null, // Hier ist kein SimpleAccessModifier sinnvoll, weshalb der Wert null ist
                globalAccess.AccessModifier,
                globalAccess.Type.Name,
                globalAccess.Width,
                globalAccess.Name,
                out identData);
        }

        /// <summary>
        /// The range is read directly from the access, not derived through IdentInfo. A simple
        /// access carries no block number.
        /// </summary>
        public bool TryCreateGlobalData(ISimpleAccess simpleAccess, [Out]out IIdentDataEOM identData)
        {
            if (simpleAccess == null)
            {
                throw new ArgumentNullException("simpleAccess");
            }

            return TryCreateGlobalData(
                GetSymbolPath(simpleAccess),
                simpleAccess.Range,
                simpleAccess.AbsOffset,
                null, // Hier ist keine BlockNumber sinnvoll, weshalb der Wert null ist
                GlobalDataKindEOM.SimpleAccess,
                simpleAccess.SimAccModifier,
                simpleAccess.AccessModifier,
                simpleAccess.Type.Name,
                simpleAccess.Width,
                simpleAccess.Name,
                out identData);
        }

        /// <summary>
        /// Only the name survives, as a one-element symbol path with local access. Kind is null
        /// here, so this data matches no GlobalDataKindEOM flag.
        /// </summary>
        public bool TryCreateGlobalData(IIdent ident, [Out]out IIdentDataEOM identData)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            ISymbolPathData symbolPart = new SymbolPathData(this.FactoryForIdentDataEOM) { Name = ident.Name };

            return TryCreateGlobalData(
                new[] { symbolPart },
                null,  // Hier ist keine Range sinnvoll, weshalb der Wert null ist
                null,  // Hier ist kein Bitoffset sinnvoll, weshalb der Wert null ist
                null,  // Hier ist keine BlockNumber sinnvoll, weshalb der Wert null ist
                null,  // Hier ist keine GlobalDataKindEOM sinnvoll, weshalb der Wert null ist
                null,  // Hier ist kein SimpleAccessModifier sinnvoll, weshalb der Wert null ist
                AccessModifier.Local,
                null,  // Hier ist kein Type sinnvoll, weshalb der Wert null ist
                null,  // Hier ist keine Width sinnvoll, weshalb der Wert null ist
                null,  // Hier ist kein Name sinnvoll, weshalb der Wert null ist
                out identData);
        }
    }
}
