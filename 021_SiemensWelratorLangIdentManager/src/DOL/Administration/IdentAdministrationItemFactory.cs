/*
 * Builds an administration item for an ident. Create rejects null arguments and the Undef type,
 * then gathers up to three optional providers: a DB number for literal constants and addresses, a
 * name path for storage-style accesses, and a symbol key from the supplied factory. It finally
 * looks up the public interface type registered for the ident type in a fixed table. Each provider
 * helper returns null when it does not apply and throws ArgumentException when the ident type
 * calls for a provider but the ident cannot supply it.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    [SplContractImplementation(ContractType = typeof(IIdentAdministrationItemFactory))]
    internal class IdentAdministrationItemFactory : IIdentAdministrationItemFactory
    {
        /// <summary>
        /// Every ident type except Undef that Create should accept needs an entry here. A duplicate
        /// key in the initializer would throw when the factory is constructed.
        /// </summary>
        private readonly IDictionary<IdentBusinessLogics, Type> m_IdentTypesByIdentBl;

        internal IdentAdministrationItemFactory()
        {
            m_IdentTypesByIdentBl = new Dictionary<IdentBusinessLogics, Type>()
            {
                { IdentBusinessLogics.Ident, typeof(IIdent) },
                { IdentBusinessLogics.Label, typeof(ILabel) },
                { IdentBusinessLogics.BlockInterfaceInfo, typeof(IBlockInterfaceInfo) },
                { IdentBusinessLogics.Instruction, typeof(IInstruction) },
                { IdentBusinessLogics.Expression, typeof(IExpression) },

                { IdentBusinessLogics.ReferenceOperand,        typeof(IReferenceOperand) },
                { IdentBusinessLogics.DirectType,              typeof(IDirectType) },
                { IdentBusinessLogics.Constant,                typeof(IConstant) },

                { IdentBusinessLogics.ThisBlock,               typeof(IThisBlock) },
                { IdentBusinessLogics.Alarm,                   typeof(IAlarm) },
                { IdentBusinessLogics.LiteralConstant,         typeof(ILiteralConstant) },
                { IdentBusinessLogics.Address,                 typeof(IAddress) },
                { IdentBusinessLogics.LocalConstant,           typeof(ILocalConstant) },
                { IdentBusinessLogics.GlobalConstant,          typeof(IGlobalConstant) },
                { IdentBusinessLogics.DBBlock,                 typeof(IDBBlock) },
                { IdentBusinessLogics.DepDBBlock,              typeof(IDepDBBlock) },
                { IdentBusinessLogics.AufDBBlock,              typeof(IAufDBBlock) },
                
                { IdentBusinessLogics.CBBlock,                 typeof(ICBBlock) },
                { IdentBusinessLogics.FBBlock,                 typeof(IFBBlock) },
                { IdentBusinessLogics.FCBlock,                 typeof(IFCBlock) },  
                { IdentBusinessLogics.OBBlock,                 typeof(IOBBlock) },    
                { IdentBusinessLogics.MTHBlock,                typeof(IMTHBlock) },  
                { IdentBusinessLogics.DataTypeBlock,           typeof(IDataTypeBlock) },
                { IdentBusinessLogics.FBTBlock,                typeof(IFBTBlock) },

                { IdentBusinessLogics.SimaticStorage,          typeof(ISimaticStorage) },

                { IdentBusinessLogics.SimpleAccess,            typeof(ISimpleAccess) },
                { IdentBusinessLogics.StructuredTagAccess,     typeof(IStructuredTagAccess) },
                { IdentBusinessLogics.GlobalAccess,            typeof(IGlobalAccess) },
                { IdentBusinessLogics.DataTypeAccess,          typeof(IDataTypeAccess) },
                { IdentBusinessLogics.InterfaceAccess,         typeof(IInterfaceAccess) },
                { IdentBusinessLogics.MultInstAccess,          typeof(IMultInstAccess) },
                { IdentBusinessLogics.IndirectDBAccess,        typeof(IIndirectDBAccess) },
                { IdentBusinessLogics.NamedValueType,          typeof(INamedValueTypeIdent) },
                { IdentBusinessLogics.NamedValue,              typeof(INamedValueIdent) },
            };
        }

        public IIdentAdministrationItemPrivate Create(IIdentPrivate ident, ISymbolKeyFactory symbolKeyFactory)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            if (symbolKeyFactory == null)
            {
                throw new ArgumentNullException("symbolKeyFactory");
            }

            if (ident.IdentBl == IdentBusinessLogics.Undef)
            {
                throw new ArgumentException("Undef identBl is not supported", "ident");
            }

            // The providers are built before the table lookup, so a provider's ArgumentException
            // is raised before any missing-type failure.
            var dbNumberProvider = TryGetDbNumberProvider(ident);
            var namepathProvider = TryGetNamePathProvider(ident);
            var symbolKeyProvider = TryGetSymbolKeyProvider(ident, symbolKeyFactory);

            // The indexer throws KeyNotFoundException for any ident type that has no entry in the
            // table.
            return new IdentAdministrationItem(ident, ident.RefId, m_IdentTypesByIdentBl[ident.IdentBl], dbNumberProvider, namepathProvider, symbolKeyProvider);
        }

        private IDbNumberProvider TryGetDbNumberProvider(IIdentPrivate ident)
        {
            // check if it is needed at all
            if (ident.IdentBl != IdentBusinessLogics.LiteralConstant && ident.IdentBl != IdentBusinessLogics.Address)
            {
                return null;
            }

            // Addresses must also implement ILiteralConstantPrivate, since both types read their
            // DB number through it.
            if (!(ident is ILiteralConstantPrivate))
            {
                throw new ArgumentException(String.Format("An ident with identBl {0} must also implement interface ILiteralConstantPrivate", ident.IdentBl), "ident");
            }

            var dbNumber = (ident as ILiteralConstantPrivate).GetConstDbAccNum();

            // Only positive numbers yield a provider. A value of 12 gives a provider holding 12u,
            // while 0 or a negative value gives null.
            if (dbNumber > 0)
            {
                return new DbNumberProvider(Convert.ToUInt32(dbNumber));
            }

            return null;
        }

        private INamePathProvider TryGetNamePathProvider(IIdentPrivate ident)
        {
            // check if it is needed at all
            if (ident.IdentBl != IdentBusinessLogics.InterfaceAccess && ident.IdentBl != IdentBusinessLogics.MultInstAccess && ident.IdentBl != IdentBusinessLogics.SimaticStorage)
            {
                return null;
            }

            // All three qualifying types must implement ISimaticStorage and carry at least one
            // BaseAccessObject, otherwise ArgumentException is thrown.
            if (!(ident is ISimaticStorage))
            {
                throw new ArgumentException(string.Format("An ident with identBl {0} must also implement interface ISimaticStorage", ident.IdentBl), "ident");
            }

            var simaticStorageIdent = ident as ISimaticStorage;

            if (simaticStorageIdent.BaseAccessObjects == null || simaticStorageIdent.BaseAccessObjects.Length == 0)
            {
                throw new ArgumentException(string.Format("An ident with identBl {0} must at least provide one BaseAccessObject", ident.IdentBl), "ident");
            }

            IList<string> names = new List<string>();
                    
            // The path keeps the array order of the base access objects: objects named A then B
            // give the path A, B.
            foreach (var baseAccessObject in simaticStorageIdent.BaseAccessObjects)
            {
                names.Add(baseAccessObject.Name);
            }

            return new NamePathProvider(names);
        }

        private ISymbolKeyProvider TryGetSymbolKeyProvider(IIdentPrivate ident, ISymbolKeyFactory keyFactory)
        {
            var key = keyFactory.CreateFromIdent(ident);

            // When the key factory yields no key, null is returned instead of a
            // NullSymbolKeyProvider.
            if (key == null)
            {
                return null;
            }

            return new SymbolKeyProvider(key);
        }
    }
}
