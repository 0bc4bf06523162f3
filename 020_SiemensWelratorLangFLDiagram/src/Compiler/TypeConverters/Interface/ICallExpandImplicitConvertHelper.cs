using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

#pragma warning disable 1591   // Missing XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// implicit convert helper used while expanding calls
    /// </summary>
    internal interface ICallExpandImplicitConvertHelper : IImplicitConvertHelper, IConvertHelperBase
    {
        /// <summary>
        /// sets wether the call has an EN resp. an ENO
        /// </summary>
        /// <param name="hasEn">the call has an EN</param>
        /// <param name="hasEno">the call has an ENO</param>
        void SetEnEno(bool hasEn, bool hasEno);

        /// <summary>
        /// converts the given input to the desired type if needed
        /// </summary>
        /// <returns>the statements that do the conversion</returns>
        List<IPlusStatement> ConvertInIfNeeded(IIdent input, TypeClass inputType, TypeClass desiredType, ref IIdent newParam, ConvertCallback convertCallback, int languageElementId);

        /// <summary>
        /// converts the given output to the desired type if needed
        /// </summary>
        /// <returns>the statements that do the conversion</returns>
        List<IPlusStatement> ConvertOutIfNeeded(IIdent output, TypeClass outputType, TypeClass desiredType, ref IIdent newParam, ConvertCallback convertCallback, int languageElementId);

        /// <summary>
        /// finishes the call
        /// </summary>
        /// <param name="languageElementId">the id of the language element</param>
        /// <returns>the final statement of the call</returns>
        IPlusStatement FinalizeCall(int languageElementId);
    }
}
