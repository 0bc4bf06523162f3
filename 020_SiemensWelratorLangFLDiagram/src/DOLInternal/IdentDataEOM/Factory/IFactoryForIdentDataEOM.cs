/*
 * Declares the factory that builds IIdentDataEOM holders, the inputs IFactoryForIdentsEOM later
 * turns into idents. Most members use the Try pattern: they return a bool and put the holder in an
 * out parameter. Nullable parameters let callers leave fields unset. Some holders nest another
 * IIdentDataEOM, such as a constant's simaticStorage or an accessed symbol, so inner holders must
 * be built first.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    public interface IFactoryForIdentDataEOM
    {
        /// <summary>
        /// Works in the opposite direction from the creators below: it derives a holder from an
        /// existing ident and reports through the bool whether that worked.
        /// </summary>
        bool TryCreateIdentData(IIdent ident, out IIdentDataEOM identData);

        #region First Step: Create IdentData 
        /// <summary>
        /// Takes the same inputs as TryCreateInstructionData but returns the holder directly
        /// instead of a success flag; enoIsDeactivateable may be left null.
        /// </summary>
        IIdentDataEOM CreateInstructionData(string name,
                                            string version,
                                            bool? enoIsDeactivateable,
                                            IEnumerable<ITemplateVariableEOM> templateVariables,
                                            IEnumerable<IGenericParameterEOM> genericInterface);


        /// <summary>
        /// Block type, parameter timestamp and block number are all nullable, and each call
        /// parameter arrives as an ICallParameterDataEOM carrying its name, section, type and
        /// flags.
        /// </summary>
        bool TryCreateCallData(System.Nullable<BlockClass> blockType,
                               string name,
                               System.DateTime? parameterModified,
                               System.Nullable<int> blockNumber,
                               IEnumerable<ICallParameterDataEOM> parameters,
                               out IIdentDataEOM callData);

        bool TryCreateInstructionData(string name,
                                      string version,
                                      bool? enoIsDeactivateable,
                                      IEnumerable<ITemplateVariableEOM> templateVariables,
                                      IEnumerable<IGenericParameterEOM> genericInterface,
                                      out IIdentDataEOM identData);

        /// <summary>
        /// Builds no holder; it returns a converter from a type-name string to an ISplSwType for
        /// the given plc info.
        /// </summary>
        Func<String, ISplSwType> GetStringToOperandSoftwareTypeConverter(VELVOTROInfo plc);

        bool TryCreateLabelData(string name,
                                out IIdentDataEOM label);

        /// <summary>
        /// simaticStorage takes an already built holder, passed alongside the plain
        /// simaticStorageName string.
        /// </summary>
        bool TryCreateConstantData(System.Nullable<ConstantKindEOM> kind,
                                   Format? constantFormat,
                                   FormatFlags? constantFormatFlags,
                                   string value,
                                   string type,
                                   string simaticStorageName,
                                   string symbol,
                                   ulong? bitOffset,
                                   IIdentDataEOM simaticStorage,
                                   out IIdentDataEOM constant);


        /// <summary>
        /// kind is a flags enum, so values can be combined; for example, TypeOperand | SimpleAccess
        /// gives 3.
        /// </summary>
        bool TryCreateGlobalData(IEnumerable<ISymbolPathData> symbolPath,
                                  OperandRange? range,
                                  uint? bitOffset,
                                  int? blockNumber,
                                  GlobalDataKindEOM? kind,
                                  SimpleAccessModifier? simpleAccessModifier,
                                  AccessModifier? accessModifier,
                                  string type,
                                  OperandWidth? width,
                                  string name,
                                  out IIdentDataEOM globalAccess);

        /// <summary>
        /// accessedSymbol is a holder that must exist before this call.
        /// </summary>
        bool TryCreateIndirectAccessData(uint? bitOffset,
                                          IIdentDataEOM accessedSymbol,
                                          string type,
                                          out IIdentDataEOM indirectAccess);


        /// <summary>
        /// Takes the global parameters minus range, block number, kind, simple access modifier and
        /// width.
        /// </summary>
        bool TryCreateLocalData(IEnumerable<ISymbolPathData> symbolPath,
                                 uint? bitOffset,
                                 AccessModifier? accessModifier,
                                 string type,
                                 string name,
                                 out IIdentDataEOM localAccess);

        bool TryCreateReferenceData(IIdentDataEOM accessedSymbol,
                                     out IIdentDataEOM referenceData);

        /// <summary>
        /// Has the same signature as TryCreateSystemTypeDataEOM; the two differ only by name.
        /// </summary>
        bool TryCreateUserTypeDataEOM(string name,
                                       int? blockNumber,
                                       BlockClass? blockType,
                                       out IIdentDataEOM userType);

        bool TryCreateSystemTypeDataEOM(string name,
                                         int? blockNumber,
                                         BlockClass? blockType,
                                         out IIdentDataEOM systemType);

        /// <summary>
        /// Ident creation reports ExpressionMissingBrivobexUId when brivoBex_UID is missing.
        /// </summary>
        bool TryCreateExpressionData(int? constantValue,
                                      int? brivoBex_UID,
                                      out IIdentDataEOM expression);
        #endregion
    }
}
