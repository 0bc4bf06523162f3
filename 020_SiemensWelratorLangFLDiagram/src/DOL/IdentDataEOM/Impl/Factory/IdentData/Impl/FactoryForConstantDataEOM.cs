/*
 * Converts an ident-manager constant into constant ident data. TryCreateConstantData(IConstant)
 * gathers every field from the constant: its kind, display symbol, storage ident and storage name
 * for address constants, bit offset, value text and type name. It then hands them to the raw-value
 * overload, which wraps a ConstantDataEOM in a new IdentDataEOM. The private helpers only read the
 * constant. The storage helper also resolves a referenced ident through the constant's
 * IdentManager and the base class's TryCreateIdentData delegate.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

    internal class FactoryForConstantDataEOM : FactoryForDataEOMBase
    {
        #region Construction

        public FactoryForConstantDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
          : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        #endregion

        /// <summary>
        /// The first matching test wins. IAlarm and IAddress type checks run before the local,
        /// named-value, global and type-qualified predicates, and anything matching none is a
        /// literal. A constant that is an IAddress and also reports local is therefore classified
        /// as AddressConstant.
        /// </summary>
        private ConstantKindEOM GetConstantKindEOM(IConstant constant)
        {
            ConstantKindEOM retValue;

            if (constant is IAlarm)
            {
                retValue = ConstantKindEOM.AlarmConstant;
            }
            else if (constant is IAddress)
            {
                retValue = ConstantKindEOM.AddressConstant;
            }
            else if (constant.IsLocalConstant())
            {
                retValue = ConstantKindEOM.LocalConstant;
            }
            else if (constant.IsNamedValueConstant())
            {
                retValue = ConstantKindEOM.NamedValueConstant;
            }
            else if (constant.IsGlobalConstant())
            {
                retValue = ConstantKindEOM.GlobalConstant;
            }
            else if (constant.IsTypeQualifiedLiteralConstant())
            {
                retValue = ConstantKindEOM.TypedConstant;
            }
            else
            {
                retValue = ConstantKindEOM.LiteralConstant;
            }
            return retValue;
        }

        /// <summary>
        /// Returns null for alarms, addresses, type-qualified literals and plain literals. Local
        /// constants give their member name, global constants their tag constant name, and named
        /// values their Display text. Each falls back to constant.Display() when the name is null
        /// or whitespace. Global is tested before named value here, while GetConstantKindEOM tests
        /// named value first, so a constant matching both gets its kind and its symbol from
        /// different branches.
        /// </summary>
        private string GetSymbol(IConstant constant)
        {
            string retValue = null;
            if (!(constant is IAlarm) && !(constant is IAddress))
            {
                if (constant.IsLocalConstant())
                {
                    var iconstLocc = constant as ILocalConstant;
                    retValue = (constant as ILocalConstant)?.GetMember()?.Name;
                    if (string.IsNullOrWhiteSpace(retValue))
                    {
                        retValue=constant.Display();
                    }
                }
                else if (constant.IsGlobalConstant())
                {
                    var iconstGlob = constant as IGlobalConstant;
                    retValue = (constant as IGlobalConstant)?.GetTagConstant()?.Name;
                    if (string.IsNullOrWhiteSpace(retValue))
                    {
                        retValue=constant.Display();
                    }
                }
                else if (constant.IsNamedValueConstant())
                {
                    var namedValueIdn = constant as INamedValueIdent;
                    retValue = (constant as INamedValueIdent)?.Display();
                    if (string.IsNullOrWhiteSpace(retValue))
                    {
                        retValue=constant.Display();
                    }
                }
                else if (constant.IsTypeQualifiedLiteralConstant())
                {
                }
            }
            return retValue;
        }

        /// <summary>
        /// Only acts on constants that are IAddress and whose type class is Address. Otherwise it
        /// returns null with a null storage name. The referenced ident is fetched by
        /// SimaticStorageRefID and converted through the TryCreateIdentData delegate. A missing
        /// IdentManager makes interfaceAccess null.
        /// </summary>
        private IIdentDataEOM GetSimaticStorageFromAddressConstant(IConstant constant, out string simaticStorageName)
        {
            IIdentDataEOM retValue = null;
            simaticStorageName=null;

            if (constant is IAddress && constant.Type.TypeClass==TypeClass.Address)
            {
                var interfaceAccess = constant.IdentManager?.Get(((IAddress)constant).SimaticStorageRefID);
                TryCreateIdentData(interfaceAccess,out retValue);
                // The storage name depends on the access kind: the member name for an interface
                // access, the tag name for a simple access, and Display text otherwise.
                if (interfaceAccess is IInterfaceAccess)
                {
                    simaticStorageName = ((interfaceAccess as IInterfaceAccess)?.GetMember() as IMemberBase)?.Name;
                }
                else if (interfaceAccess is ISimpleAccess)
                {
                    simaticStorageName = ((ISimpleAccess)interfaceAccess).TagBL?.Name;
                }
                else
                {
                    simaticStorageName = interfaceAccess?.Display();
                }
                // Falls back to the ident's own Name when the kind-specific name is null or
                // whitespace.
                if (string.IsNullOrWhiteSpace(simaticStorageName))
                {
                    simaticStorageName = interfaceAccess?.Name;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Raw-value overload that stores each argument unchanged, nulls included, in a
        /// ConstantDataEOM.
        /// </summary>
        public bool TryCreateConstantData(ConstantKindEOM? kind, Format? constantFormat, FormatFlags? constantFormatFlags, string value, string type,
                                             string simaticStorageName, string symbol, ulong? bitOffset,
                                             IIdentDataEOM simaticStorage, out IIdentDataEOM constant)
        {
            var constantDataEOM = new ConstantDataEOM()
            {
                Kind=kind,
                ConstantFormat=constantFormat,
                ConstantFormatFlags=constantFormatFlags,
                Value=value,
                Type=type,
                SimaticStorageName=simaticStorageName,
                Symbol=symbol,
                BitOffset=bitOffset,
                SimaticStorage=simaticStorage
            };

            // The ConstantDataEOM goes into the fourth constructor argument and every other data
            // argument is null.
            constant = new IdentDataEOM(FactoryForIdentDataEOM, null, null, null, constantDataEOM, null, null, null, null, null, null, null);
            return constant!=null;
        }

        public bool TryCreateConstantData(IConstant constant, out IIdentDataEOM identData)
        {
            // Throws ArgumentNullException for a null constant before any member is read.
            if (constant==null)
                throw new ArgumentNullException(nameof(constant));

            Format? constantFormat = constant.ConstantFormat;
            FormatFlags formatFlags = constant.FormatFlags;

            ConstantKindEOM constKindEOM = GetConstantKindEOM(constant);
            string constantSymbol = GetSymbol(constant);
            string simaticStorageName;
            ulong? constBitoffset = null;
            IIdentDataEOM simaticStorage = GetSimaticStorageFromAddressConstant(constant,out simaticStorageName);

            // Only Address-typed constants get a bit offset, read as the constant value's
            // ULIntVal; all others keep null.
            if (constant.Type.TypeClass==TypeClass.Address)
            {
                constBitoffset=constant.ConstantValue.ULIntVal;
            }


            // Uses AbsDispString unless it is null, empty, or equal to "X#()" ignoring case, in
            // which case the constant's Display text is used.
            string value = constant.AbsDispString;
            if (string.IsNullOrEmpty(value)||string.Equals(value, "X#()", StringComparison.InvariantCultureIgnoreCase))
            {
                value=constant.Display();
            }

            return TryCreateConstantData(constKindEOM, constantFormat, formatFlags, value, constant.Type.Name, simaticStorageName, constantSymbol, constBitoffset,
                                           simaticStorage, out identData);
        }
    }
}
