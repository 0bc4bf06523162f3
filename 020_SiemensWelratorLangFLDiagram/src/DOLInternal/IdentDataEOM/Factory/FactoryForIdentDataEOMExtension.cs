/*
 * Import-side shortcuts over IFactoryForIdentDataEOM. Each extension method checks that the
 * factory is non-null, then forwards to the factory's full creation method with the arguments it
 * has and null for every other optional parameter. The Try variants return the factory's bool
 * result and out value unchanged, so the factory alone decides success.
 * CreateInstructionDataForImport returns the created object directly. Overloads that share a name
 * differ only in which arguments they supply, so C# overload resolution on argument count and
 * types picks which null pattern is sent on.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
{
    /// <summary>
    /// This class contains some IDEs, which are used for the Import DOL.
    /// </summary>
    public static class FactoryForIdentDataEOMExtension
    {
        #region Constant Data
        /// <summary>
        /// Try to create a Constant Data
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="symbol"></param>
        /// <param name="constant"></param>
        /// <returns></returns>
        public static bool TryCreateConstantDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                          ConstantKindEOM? kind,
                                                          string? value,
                                                          string type,
                                                          string? symbol,
                                                          out IIdentDataEOM? constant)
        {
            // An extension method can be called on a null reference without failing at the call
            // site. This explicit check is what turns a null factory into an ArgumentNullException
            // before any forwarding, and every method below repeats it.
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Only kind, value, type and symbol are supplied; format, format flags, storage name,
            // bit offset and storage are null. A null literal in fourth place selects this
            // overload over the bitOffset one, because null converts to string? but not to ulong.
            return factoryForIdentDataEOM.TryCreateConstantData(kind, constantFormat: null, constantFormatFlags: null, value, type, simaticStorageName: null, symbol, bitOffset: null, simaticStorage: null, out constant);
        }

        /// <summary>
        /// Try to create a Constant Data
        /// Overload for bitOffset and type
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="bitOffset"></param>
        /// <param name="constant"></param>
        /// <returns></returns>
        public static bool TryCreateConstantDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                          ConstantKindEOM? kind,
                                                          string? value,
                                                          string type,
                                                          ulong bitOffset,
                                                          out IIdentDataEOM? constant)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // This forwards like the symbol overload, but with the bit offset set and symbol null.
            // A constant such as 8 in fourth place also selects this overload, since an int
            // constant converts implicitly to ulong but not to string.
            return factoryForIdentDataEOM.TryCreateConstantData(kind, constantFormat: null, constantFormatFlags: null, value, type, simaticStorageName: null, symbol: null, bitOffset, simaticStorage: null, out constant);
        }

        /// <summary>
        /// Try to create a Constant Data
        /// Overload for DB
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <param name="symbol"></param>
        /// <param name="constant"></param>
        /// <returns></returns>
        public static bool TryCreateConstantDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                          ConstantKindEOM? kind,
                                                          string? value,
                                                          string type,
                                                          string? symbol,
                                                          IIdentDataEOM? welratorStorageScope,
                                                          out IIdentDataEOM? constant)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // This differs from the symbol overload only by the scope argument, which is forwarded
            // as simaticStorage while simaticStorageName stays null. With a null scope, the
            // factory call is identical to the symbol overload's.
            return factoryForIdentDataEOM.TryCreateConstantData(kind, constantFormat: null, constantFormatFlags: null, value, type, simaticStorageName: null, symbol, bitOffset: null, simaticStorage: welratorStorageScope, out constant);
        }
        #endregion

        #region InstructionData
        /// <summary>
        /// Create an Intruction Data
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <param name="enoIsDeactivateable"></param>
        /// <returns></returns>
        public static IIdentDataEOM CreateInstructionDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                                   string? name,
                                                                   string? version,
                                                                   bool? enoIsDeactivateable)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Template variables and the generic interface are passed as null. The factory's
            // result is returned as is, so how a failed creation shows up depends on
            // CreateInstructionData.
            return factoryForIdentDataEOM.CreateInstructionData(name, version, enoIsDeactivateable, templateVariables: null, genericInterface: null);
        }

        /// <summary>
        /// Try to create a Intruction Data
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <param name="enoIsDeactivateable"></param>
        /// <param name="identData"></param>
        /// <returns></returns>
        public static bool TryCreateInstructionDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                             string? name,
                                                             string? version,
                                                             bool? enoIsDeactivateable,
                                                             out IIdentDataEOM? identData)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // It takes the same arguments as CreateInstructionDataForImport but calls the
            // factory's Try method, returning its bool and identData unchanged.
            return factoryForIdentDataEOM.TryCreateInstructionData(name, version, enoIsDeactivateable, templateVariables: null, genericInterface: null, out identData);
        }
        #endregion

        #region Call Data
        /// <summary>
        /// Try to create a Call Data
        /// </summary>
        /// <param name="blockType"></param>
        /// <param name="name"></param>
        /// <param name="blockNumber"></param>
        /// <param name="callData"></param>
        /// <returns></returns>
        public static bool TryCreateCallDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                      BlockClass blockType,
                                                      string name,
                                                      int? blockNumber,
                                                      out IIdentDataEOM? callData)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Block type, name and the optional block number are forwarded. The parameter-modified
            // flag and the parameter list are null, so no parameters are passed in from this path.
            return factoryForIdentDataEOM.TryCreateCallData(blockType, name, parameterModified: null, blockNumber, parameters: null, out callData);
        }
        #endregion

        #region Local Data

        /// <summary>
        /// Try to create a Local access
        /// </summary>
        /// <param name="accessModifier"></param>
        /// <param name="localAccess"></param>
        /// <returns></returns>
        public static bool TryCreateLocalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                       Lang.IdentManager.DOLExternal.Ident.AccessModifier accessModifier,
                                                       out IIdentDataEOM? localAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Only the access modifier is supplied; symbol path, bit offset, type and name are
            // null. This overload and the bitOffset one take different numbers of arguments, so
            // they never compete in overload resolution.
            return factoryForIdentDataEOM.TryCreateLocalData(symbolPath: null, bitOffset: null, accessModifier, type: null, name: null, out localAccess);
        }

        /// <summary>
        /// Try to create a Local access Overload for GetLocator
        /// </summary>
        /// <param name="bitOffset"></param>
        /// <param name="type"></param>
        /// <param name="localAccess"></param>
        /// <returns></returns>
        public static bool TryCreateLocalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                       uint bitOffset,
                                                       string type,
                                                       out IIdentDataEOM? localAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // This is the opposite fill of the modifier overload: bit offset and type go through,
            // while access modifier, symbol path and name are null.
            return factoryForIdentDataEOM.TryCreateLocalData(symbolPath: null, bitOffset, accessModifier: null, type, name: null, out localAccess);
        }
        #endregion

        #region Global Data
        /// <summary>
        /// Try to create a Global access
        /// </summary>
        /// <param name="range"></param>
        /// <param name="bitOffset"></param>
        /// <param name="simpleAccessModifier"></param>
        /// <param name="type"></param>
        /// <param name="globalAccess"></param>
        /// <returns></returns>
        public static bool TryCreateGlobalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                        Lang.IdentManager.DOLExternal.Ident.OperandRange range,
                                                        uint bitOffset,
                                                        Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier,
                                                        string? type,
                                                        out IIdentDataEOM? globalAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Range, bit offset, simple access modifier and type are supplied; block number, kind,
            // access modifier, width, symbol path and name are null. This overload and the
            // range/bitOffset/blockNumber one both take four arguments before out, so the third
            // argument's type decides. A SimpleAccessModifier value lands here, and an int such as
            // 0 selects the blockNumber overload because int is an exact match.
            return factoryForIdentDataEOM.TryCreateGlobalData(symbolPath: null, range, bitOffset, blockNumber: null, kind: null, simpleAccessModifier, accessModifier: null, type, width: null, name: null, out globalAccess);
        }

        /// <summary>
        /// Try to create a Global access Overload for null
        /// </summary>
        /// <param name="simpleAccessModifier"></param>
        /// <param name="accessModifier"></param>
        /// <param name="globalAccess"></param>
        /// <returns></returns>
        public static bool TryCreateGlobalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                        Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier,
                                                        Lang.IdentManager.DOLExternal.Ident.AccessModifier accessModifier,
                                                        out IIdentDataEOM? globalAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Only the two modifiers are supplied; range, bit offset, block number, kind, type,
            // width, symbol path and name are all null.
            return factoryForIdentDataEOM.TryCreateGlobalData(symbolPath: null, range: null, bitOffset: null, blockNumber: null, kind: null, simpleAccessModifier, accessModifier, type: null, width: null, name: null, out globalAccess);
        }

        /// <summary>
        /// Try to create a Global access Overload for name and accessModifier
        /// </summary>
        /// <param name="simpleAccessModifier"></param>
        /// <param name="accessModifier"></param>
        /// <param name="name"></param>
        /// <param name="globalAccess"></param>
        /// <returns></returns>
        public static bool TryCreateGlobalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
            Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier simpleAccessModifier,
            Lang.IdentManager.DOLExternal.Ident.AccessModifier accessModifier,
                                                        string? name,
                                                        out IIdentDataEOM? globalAccess)
        {
            // This is the two-modifier overload with name also forwarded, so a null name produces
            // exactly the same factory call as that overload.
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // This overload passes name where the other overloads pass welratorStorageScope, so
            // what name means depends on that parameter of TryCreateGlobalData.
            return factoryForIdentDataEOM.TryCreateGlobalData(symbolPath: null, range: null, bitOffset: null, blockNumber: null, kind: null, simpleAccessModifier, accessModifier, type: null, width: null, name, out globalAccess);
        }

        /// <summary>
        /// Overload for GetLocator
        /// </summary>
        /// <param name="range"></param>
        /// <param name="blockNumber"></param>
        /// <param name="type"></param>
        /// <param name="globalAccess"></param>
        /// <returns></returns>
        public static bool TryCreateGlobalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                        Lang.IdentManager.DOLExternal.Ident.OperandRange range,
                                                        int blockNumber,
                                                        string type,
                                                        out IIdentDataEOM? globalAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Range, block number and type are supplied; bit offset, kind, both modifiers, width,
            // symbol path and name are null. This is the only overload here that sets a block
            // number without a bit offset.
            return factoryForIdentDataEOM.TryCreateGlobalData(symbolPath: null, range, bitOffset: null, blockNumber, kind: null, simpleAccessModifier: null, accessModifier: null, type, width: null, name: null, out globalAccess);
        }

        /// <summary>
        /// Overload for GetLocator
        /// </summary>
        /// <param name="range"></param>
        /// <param name="bitOffset"></param>
        /// <param name="blockNumber"></param>
        /// <param name="type"></param>
        /// <param name="globalAccess"></param>
        /// <returns></returns>
        public static bool TryCreateGlobalDataForImport(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                        Lang.IdentManager.DOLExternal.Ident.OperandRange range,
                                                        uint bitOffset,
                                                        int blockNumber,
                                                        string type,
                                                        out IIdentDataEOM? globalAccess)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // This is the block-number overload with the bit offset also forwarded. Range, bit
            // offset, block number and type are all set, and kind, both modifiers, width, symbol
            // path and name stay null.
            return factoryForIdentDataEOM.TryCreateGlobalData(symbolPath: null, range, bitOffset, blockNumber, kind: null, simpleAccessModifier: null, accessModifier: null, type, width: null, name: null, out globalAccess);
        }
        #endregion

        #region Type Data
        /// <summary>
        /// Try to create a Customized data type
        /// </summary>
        /// <param name="name"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        public static bool TryCreateUserTypeDataEOM(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                    string name,
                                                    out IIdentDataEOM? userType)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // Only the name is forwarded, with blockNumber and blockType null. Those named
            // arguments are not parameters of this extension, so the call binds to the factory's
            // own method of the same name rather than back to this one.
            return factoryForIdentDataEOM.TryCreateUserTypeDataEOM(name, blockNumber: null, blockType: null, out userType);
        }

        /// <summary>
        /// Try to create a System data type
        /// </summary>
        /// <param name="name"></param>
        /// <param name="systemType"></param>
        /// <returns></returns>
        public static bool TryCreateSystemTypeDataEOM(this IFactoryForIdentDataEOM factoryForIdentDataEOM,
                                                      string name,
                                                      out IIdentDataEOM? systemType)
        {
            if (factoryForIdentDataEOM is null)
                throw new ArgumentNullException(nameof(factoryForIdentDataEOM));

            // As with the user type, only the name is forwarded and the block number and block
            // type are null. Those named arguments keep the call from resolving back to this
            // extension.
            return factoryForIdentDataEOM.TryCreateSystemTypeDataEOM(name, blockNumber: null, blockType: null, out systemType);
        }
        #endregion
    }
}
