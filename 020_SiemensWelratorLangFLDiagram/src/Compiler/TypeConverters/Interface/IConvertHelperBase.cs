using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

#pragma warning disable 1591   // Missing XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// base interface for all convert helper
    /// </summary>
    internal interface IConvertHelperBase
    {
        /// <summary>
        /// Gets the type of the explicit conversion which must be done by Instance parts
        /// since we know nothing about the converted types they cant be located in the DOL.Resource.Impl.Conversions class.
        /// Note: REFERENCE (Pointer) CONVERSIONS FOR INSTANCE PARTS MUST BE CORRECTED IN FLGraph2XML (in this class only explicit/normal conversions are done)! 
        /// Available since: V13; IL#1342709
        /// </summary>
        TypeClass Type { get; }
        /// <summary>
        /// access to the <see cref="IPlusStatementCompiler"/>, only for internal (compiler-related) use.
        /// </summary>
        IPlusStatementCompiler Compiler { get; }

        /// <summary>
        /// access to the <see cref="IIdentManager"/>, only for internal (compiler-related) use.
        /// </summary>
        IIdentManager IdentManager { get; }

        /// <summary>
        /// gets the language level
        /// </summary>
        int LanguageLevel { get; }

        /// <summary>
        /// Gets a temp ident with the desired type
        /// </summary>
        /// <returns>a new-allocated IIdent </returns>
        IIdent GetTemp();

        /// <summary>
        /// Gets some ident usable as a temp ident for conversion from one data-type to another
        /// </summary>
        /// <returns>a new-allocated IIdent </returns>
        IIdent GetImplicitInputTemp();

        /// <summary>
        /// Allocates a new ident wich can be used as a temporary local variable in the scope the current FB/FC.
        /// </summary>
        /// <param name="desiredType">the type which the new variable must have</param>
        /// <param name="canUseShortString">if a well known MC7 SSTR is acceptable,<c>false</c> returns an assignable ident.</param>
        /// <returns>an ident that is assignable and that has the type <c>desiredType</c></returns>
        IIdent GetTemp(TypeClass desiredType, bool canUseShortString = false);

        /// <summary>
        /// Gets a free native ident (freed at the end of a segment)
        /// </summary>
        /// <returns>a new-allocated INativeIdent </returns>
        INativeIdent GetNF();

        /// <summary>
        /// Free the natives that was generated since the last free operation (or since this "helper" was created/provided)
        /// </summary>
        void FreeUsedNatives();

        /// <summary>
        /// Free the natives that was generated since the last free operation (or since this "helper" was created
        /// It uses the StatementWalker interface to find the natives that were used since last FreeUsedNatives
        /// (resp. the creation of the "helper"), because the natives are NOT freed.
        /// </summary>
        /// <param name="lastStatement">the created and inserted last statement (needed to find the inserted statements)</param>
        void FreeUsedNatives(IPlusStatement lastStatement);

        /// <summary>
        /// Creates a generator for the language element with the given id, used to produce implicit
        /// conversion instructions.
        /// </summary>
        IInstructionGenerator CreateImplicitInstructionGenerator(int languageElementId);


        /// <summary>
        /// determine if the resulting types is allowed for the given operator
        /// </summary>
        /// <param name="ot">the type to check</param>
        /// <param name="op">the operator to check</param>
        /// <param name="instructionOperandIndex">index of operand in instruction, zero based</param>
        /// <returns>true, if the given type could be the result type of the given instruction, that have to generate a instruction</returns>
        bool IsAllowedType(TypeClass ot, PlusOperator op, int instructionOperandIndex);

        /// <summary>
        /// IsAllowedType checks if the given type can be the result type of the given instruction.
        /// True means, that a part that generates this instruction with a result value of the given type
        /// can be instanciated.
        /// </summary>
        /// <param name="srcType">the "src" type of the conversion</param>
        /// <param name="destType">the destination type of the conversion</param>
        /// <param name="isCanFailConvert">set to <c>true</c> if and only if the conversion might fail te return value is <c>true</c> and we do an before-runtime check.</param>
        /// <returns>true, if the given type could be the result type of an conversion</returns>
        bool IsAllowedImplicitConversion(TypeClass srcType, TypeClass destType, out bool isCanFailConvert);

        /// <summary>
        /// uses the information in the connection to create a conversion
        /// </summary>
        /// <param name="con">the connection with the desired convert</param>
        /// <param name="sTyp">the source type</param>
        /// <param name="dTyp">the destination type</param>
        /// <param name="srcIdent">the original source ident</param>
        /// <param name="dstIdent">the destination where the converted thing will be put</param>
        /// <param name="afterConvertCallback">a callback which is called after the convert (see Generate(IIdent...)).</param>
        /// <returns>an IPlusStatement with the specified convert or null if no convert is neccessary</returns>
        IPlusStatement Generate(IFLDPartConnection con,
                                TypeClass sTyp, TypeClass dTyp,
                                IIdent srcIdent, IIdent dstIdent,
                                AfterConvertCallback afterConvertCallback);

        /// <summary>
        /// Generates a conversion statement to the given idents for the given IConvertiblePair as it is used in some language elements. E.g. Mux / Demux
        /// </summary>
        /// <param name="con">the connection to convert from in the FBD/KOP/.. network</param>
        /// <param name="inIdent">the ident to convert - may NOT be a constant</param>
        /// <param name="tmpIdent">the destination ident for the conversion - may be anything assignable</param>
        /// <param name="pairCvtr">the convertible pair as found via the FLD.Resource.Impl.Conversions dictionaries</param>
        /// <param name="afterConvertCallback">a callback to be donen after the convert</param>
        /// <returns>the statements that do the conversion</returns>
        IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent, IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback);

        /// <summary>
        /// Generates a conversion statement to the given idents for the given IConvertiblePair as it is used in some language elements. E.g. Mux / Demux
        /// </summary>
        /// <param name="con">the connection to convert from in the FBD/KOP/.. network</param>
        /// <param name="inIdent">the ident to convert - may NOT be a constant</param>
        /// <param name="tmpIdent">the destination ident for the conversion - may be anything assignable</param>
        /// <param name="pairCvtr">the convertible pair as found via the FLD.Resource.Impl.Conversions dictionaries</param>
        /// <param name="afterConvertCallback">a callback to be donen after the convert</param>
        /// <param name="bGenEn">wether the instructions need an EN operand or not</param>
        /// <param name="bGenEno">wether the instructions need an ENO operand or not</param>
        /// <returns>the statements that do the conversion</returns>
        IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent, IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback, bool bGenEn, bool bGenEno);
        /// <summary>
        /// Determin wether two types are castalbe but the conversion may fail in the respective language part (may be at runtime!).
        /// example: int and bool are castable, but the conversion may fail.
        /// </summary>
        /// <param name="sTyp">the source type</param>
        /// <param name="dTyp">the destination type</param>
        /// <returns><c>true</c> if the conversion is possible , but may fail. <c>false</c> otherwise.</returns>
        bool IsCanFailType(TypeClass sTyp, TypeClass dTyp);

        ///<summary>
        ///Determines, whether the given output needs an externally generated conversion.
        ///Be careful with this function! If an output has an assigned NfIdent or an output
        ///will be hardware conform, no conversion of this output is needed.
        ///</summary>
        ///<param name="outOperand">The output to check.</param>
        ///<param name="failMessage">The message to be shown, if a runtime only conversion is necessary.</param>
        ///<param name="part">The part, where the issue should be reported.</param>
        /// <returns>A <c>bool</c>: true if an output needs a <c>DOL.Resource.Impl.Conversions</c>, false otherwise.</returns>
        bool OutputNeedsConversion(IOperand outOperand, BlockLogicError failMessage, IFLDPart part);

        /// <summary>
        /// checks wether the "input" of a connection is a "string constant" WITHOUT any characters sytax.
        /// </summary>
        /// <param name="input">the IOperand to check</param>
        /// <returns>true iff the input is a constant string</returns>
        bool IsStringConstantWithSingleChar(IOperand input);

        /// <summary>
        /// Checks wether a constant is user and not type qualified 
        /// </summary>
        /// <param name="inOpd"></param>
        /// <returns>true if its a constant with user qualifier</returns>
        bool IsUserOrTypeQualifiedConstant(IOperand inOpd);

        /// <summary>
        /// checks wether the IOperand "inputOperand" is an IConstantIdent that is allowed to be left the way it is.
        /// This method returns FALSE if and ONLY IF the input has to be converted by the CONVERT BLOCK.
        /// </summary>
        /// <param name="inputOperand">the operand to check.</param>
        /// <param name="desiredType">The type the input wants

        /// to be.</param>
        /// <returns>TRUE if and ONLY if the connected source is
        /// <ul>
        ///     <li>NOT an elementary ConstantIdent</li>
        ///     <li>OR is a Constant, but PCMM says that the type is correct</li>
        /// </ul>
        /// <br/> FALSE means that an conversion is needed (e.g. CONVERT-Block)</returns>
        bool NeedsInputConversion(IOperand inputOperand, TypeClass desiredType);
                
        ///<summary>
        /// Determines, if an input should be converted.
        /// </summary>
        ///<param name="inputType">Type of the ownt output - should be set type of the input.</param>
        ///<param name="desiredType">Type of the input.</param>
        bool NeedsOutputConversion(TypeClass inputType, TypeClass desiredType);

        /// <summary>
        /// checks wether the IOperand "inputOperand" is an IConstantIdent that is allowed to be left the way it is.
        /// This method returns FALSE if and ONLY IF the input has to be converted by the CONVERT BLOCK.
        /// </summary>
        /// 
        /// <param name="inputOperand">the operand to check.</param> 
        /// <param name="desiredType">The type the input wants
        /// to be.</param>
        /// 
        /// <param name="CanConvert">
        /// <param name="isCanFailConvert">set to <c>true</c> if and only if the conversion might fail te return value is <c>true</c> and we do an before-runtime check.</param>
        /// <para>
        /// <c>CanConvert</c> will be set accordingly to the value returned by <see cref="IConvertHelperBase.IsAllowedImplicitConversion"/>.
        /// </para></param>
        /// <returns>TRUE if and ONLY if the connected source is<ul>
        ///                                                       <li>
        ///                                                          NOT an elementary
        ///                                                          ConstantIdent
        ///                                                       </li>
        ///                                                       <li>OR is a Constant, but PCMM says that the type is correct.</li>                                                    
        ///                                                      </ul><br/>
        /// FALSE means that an conversion is needed (e.g. CONVERT-Block)</returns>
        bool NeedsInputConversion(IOperand inputOperand, TypeClass desiredType, out bool CanConvert, out bool isCanFailConvert);

        /// <summary>
        /// Determines, whether the given constant can be casted to the given type. This is the case if the constant
        /// is a constant value, e.g., it is independent from any NFIdent, I-Port, O-Port, M-Port, D-Port or anything
        /// that is bound to any concrete location in the runtime. This kind of lazy conversion can be provided depending
        /// on the specific kind of constant as well as on the destination type to convert to and the language specific
        /// callback function that is responsible to distinguish between supported and not supported literals.
        /// </summary>
        /// <param name="languageSpecificCallback">The language specific callback function that is responsible to tell
        /// if a literal can be known unambiguously within the current context.</param>
        /// <param name="operand">The constant to check</param>
        /// <param name="desiredType">The destination type to convert to</param>
        /// <returns><c>true</c> is the constant can be casted to the given type, otherwise false</returns>
        bool IsCastableConstant(IsCastableLanguageSpecificCallback languageSpecificCallback, IOperand operand,
            TypeClass desiredType);

        // 1st lvl dictionary = source type
        // 2nd lvl dictionary = destination type
        /// <summary>
        /// gets the convertible pair (
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="dType"></param>
        /// <param name="ConvertersByTypes"></param>
        /// <returns></returns>
        IConvertiblePair GetPairConverter(TypeClass sType, TypeClass dType, IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ConvertersByTypes);


        // Conversions.ConvertsByType resp. Conversions.ConvertsWithElnstanceByType
        IConvertiblePair GetPairConverter(TypeClass sType, TypeClass dType);
    }
}
