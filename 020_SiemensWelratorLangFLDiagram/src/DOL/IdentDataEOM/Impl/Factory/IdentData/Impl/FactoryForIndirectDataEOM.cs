/*
 * Builds identifier data for indirect data-block accesses. The IIndirectDBAccess overload first
 * resolves the accessed interface ident through the TryCreateIdentData callback held by the base
 * class. It then passes the access's offset, the resolved symbol and its type name to the raw
 * overload. That overload wraps an IndirectAccessDataEOM in an IdentDataEOM whose other slots are
 * all null.
 */
using System;
using System.Runtime.InteropServices;

using Siemens.Automation.ObjectFrame.Meta.Contracts.Annotations;

using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    [SiemensComponent]
    internal class FactoryForIndirectDataEOM : FactoryForDataEOMBase
    {
        // public
        public FactoryForIndirectDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        public bool TryCreateIndirectAccessData(uint? bitOffset, IIdentDataEOM accessedSymbol, String type, [Out]out IIdentDataEOM indirectAccess)
        {
            IIndirectAccessDataEOM indirectAccessData = new IndirectAccessDataEOM { BitOffset = bitOffset, AccessedSymbol = accessedSymbol, Type = type };
            indirectAccess = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(this.FactoryForIdentDataEOM, instruction: null, call: null, label: null, constant: null, localVariable: null, globalVariable: null, indirectAccess: indirectAccessData, reference: null, userType: null, systemType: null, expression: null);
            // A constructor result is never null, so this always returns true.
            return indirectAccess != null;
        }

        public bool TryCreateIndirectAccessData(IIndirectDBAccess indirectDBAccess, [Out]out IIdentDataEOM identData)
        {
            if (indirectDBAccess == null)
            {
                // Null is rejected here, before GetInterfaceAccessIdent or Type is dereferenced.
                throw new ArgumentNullException("indirectDBAccess");
            }

            IIdentDataEOM accessedSymbol;
            // The callback's boolean result is not used. accessedSymbol keeps whatever the
            // callback assigned, which may be null, and is stored as is.
            this.TryCreateIdentData(indirectDBAccess.GetInterfaceAccessIdent(), out accessedSymbol);

            return TryCreateIndirectAccessData(indirectDBAccess.AbsOffset, accessedSymbol, indirectDBAccess.Type.Name, out identData);
        }
    }
}
