using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// Explicit conversions that use cast tables indexed first by source type, then by destination
    /// type.
    /// </summary>
    internal interface IExplicitConvertHelper : IConvertHelperBase
    {
        /// <summary>
        /// the dictionary type for explicit converters:
        /// 1st lvl dictionary = source type
        /// 2nd lvl dictionary = destination type
        ///</summary>
        IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ExplicitConvertCastTable { get; }

        /// <summary>
        /// Returns the table currently in use, which may differ from ExplicitConvertCastTable.
        /// </summary>
        IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetCurrentConverterDictionary();

        /// <summary>
        /// generates list of statements that does an explicit conversion of the given idents from the source type to the destination type
        /// </summary>
        /// <param name="srcTyp">the type of the source of the conversion</param>
        /// <param name="dstTyp">the type at the destination of the conversion</param>
        /// <param name="inIdent">the source ident</param>
        /// <param name="outIdent">the destination ident</param>
        /// <param name="genEN">do we need an EN flag?</param>
        /// <param name="genENO">do we need an ENO flag</param>
        /// <param name="srcLanguagelementId">the IS sequencenumber of the source part (to check for a name change)</param>
        /// <param name="destLanguagelementId">the IS sequencenumber of the destination part (to check for a name change)</param>
        /// <param name="convertCallback">a delegate to call after the convert was done</param>
        /// <returns>a possible empty list of statements</returns>
        IPlusStatement ExplicitConvert(TypeClass srcTyp, TypeClass dstTyp,
                                       IIdent inIdent, IIdent outIdent,
                                       bool genEN, bool genENO,
                                       int srcLanguagelementId, int destLanguagelementId,
                                       AfterConvertCallback convertCallback);
        /// <summary>
        /// uses the information in the connection to create a conversion
        /// </summary>
        /// <param name="con">the connection with the desired convert</param>
        /// <param name="sTyp">the source type</param>
        /// <param name="dTyp">the destination type</param>
        /// <param name="srcIdent">the original source ident</param>
        /// <param name="destReference">the destination where the converted thing will be put</param>
        /// <param name="afterConvertCallback">a callback which is called after the convert (see Generate(IIdent...)).</param>
        /// <returns>an IPlusStatement with the specified convert or null if no convert is neccessary</returns>
        IPlusStatement Generate(DOL.DOLPrivate.FLDInterface.IFLDPartConnection con,
                                TypeClass sTyp, TypeClass dTyp,
                                IIdent srcIdent, IReference destReference,
                                AfterConvertCallback afterConvertCallback);
    }
}
