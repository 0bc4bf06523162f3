/*
 * Decides whether a diagram part's operands need an implicit type conversion and emits the
 * conversion statements, using converters looked up in a source-to-destination type table that
 * subclasses supply through GetMyTable. The constructor validates the dependency bundle and runs
 * Init, which creates the temp ident provider, builds the language-specific constant-castability
 * callback and reads the target language level. NeedsInputConversion, NeedsOutputConversion and
 * OutputNeedsConversion feed into the same IsAllowedImplicitConversion and GetPairConverter
 * lookup. Generate and GeneratePairConvert then build the statement, honouring the EN/ENO flags
 * held in protected fields, and count the ENO outputs they generate.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension.TypeConverters;
using Siemens.Welrator.Lang.FLDiagram.Extension.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Facade;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ConstFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl
{
   
   /// <summary>
   /// Abstract base for conversion helpers bound to one destination type class; the conversion
   /// table, EN/ENO state and temp ident provider are per instance, so each part being compiled
   /// uses its own helper.
   /// </summary>
   [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "suppressed to remove unnecessary warning in an official file")]
   
   internal abstract class ConvertHelperBase : IConvertHelperBase
   {
      /// <summary>
      /// Evaluated in int arithmetic as 86,400,000, which still fits in an int before being stored
      /// as a long.
      /// </summary>
      public const long DayInMilliSeconds = 24 * 60 * 60 * 1000;
      /// <summary>
      /// The leading 24L forces long arithmetic; the product 86,400,000,000,000 would overflow if
      /// it were computed as int.
      /// </summary>
      public const long DayInNanoSeconds = 24L * 60 * 60 * 1000 * 1000000;
            
      /// <summary>
      /// Smallest positive normal single-precision value; IsCastableConstant rejects nonzero LReal
      /// constants whose magnitude is below it when they target Real.
      /// </summary>
      protected const float REAL_MIN = 1.1754944e-38f;
      /// <summary>
      /// Largest finite single-precision value, the upper magnitude bound for an LReal constant
      /// cast to Real.
      /// </summary>
      protected const float REAL_MAX = 3.4028235e+38f;

      /// <summary>
      /// Set only by the public constructor; when the protected constructor is used alone it stays
      /// null, which the parameterless FreeUsedNatives checks for.
      /// </summary>
      private readonly IPlusStatementCompiler m_compiler;
      /// <summary>
      /// Destination type class; used by Type, by the GetTemp overloads and as the source type in
      /// OutputNeedsConversion.
      /// </summary>
      private readonly TypeClass m_type;
      
      [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "suppressed to remove unnecessary warning in an official file")]
      public ConvertHelperBase(IConvertHelperBaseDependency dependency, IPlusStatementCompiler compiler, TypeClass destTyp)
         : this(dependency)
      {
         if (compiler == null)
         {
            throw new ArgumentNullException("compiler");
         }

         m_type = destTyp;
         m_compiler = compiler;
      }

      protected IIdentInfo IdentInfo
      {
         get
         {
            return m_Dependency.IdentInfo;
         }
      }

      public IIdentManager IdentManager
      {
         get
         {
            return m_Dependency.IdentManager;
         }
      }

      public IBlock Block
      {
         get
         {
            return m_Dependency.Block;
         }
      }

      public int LanguageLevel
      {
         get { return m_languageLevel; }
      }

      protected Func<int, int> Mc7UidProvider
      {
         get
         {
            return m_Dependency.MC7UidProvider;
         }
      }

      protected ICompilerUtility CompilerUtility
      {
         get
         {
            return m_Dependency.CompilerUtility;
         }
      }

      protected IInstructionInfoManagerInternal InstructionInfoManager
      {
         get
         {
            return m_Dependency.InstructionInfoManager;
         }
      }

      protected IIdentFactoryExtensions IdentFactoryExtensions
      {
         get
         {
            return m_Dependency.IdentFactoryExtensions;
         }
      }

      /// <summary>
      /// Builds a new ConvertiblePairDependency on every read from the current IdentInfo and
      /// IdentFactoryExtensions.
      /// </summary>
      protected IConvertiblePairDependency ConvertiblePairDependency
      {
         get
         {
            return new ConvertiblePairDependency(IdentInfo, IdentFactoryExtensions);
         }
      }

      /// <summary>
      /// In Ladder, a constant headed for Real or LReal is accepted only if it is already Real or
      /// LReal, so an Int constant going to Real yields false. Every other case goes to the block's
      /// syntax checker. parentBlock is captured, and its language and service are read on each
      /// call.
      /// </summary>
      public static IsCastableLanguageSpecificCallback CreateIsCastableLanguageSpecificCallback(ICodeBlock parentBlock)
      {
         return (IConstant operandConstant, TypeClass desiredType) =>
         {
            if (parentBlock.Language == ProgrammingLanguage.Ladder &&
                (desiredType == TypeClass.LReal || desiredType == TypeClass.Real))
            {
               if ((operandConstant.Type.TypeClass != TypeClass.LReal) &&
                   (operandConstant.Type.TypeClass != TypeClass.Real))
               {
                  return false;
               }
            }
            
            // A direct cast, so a service object that does not implement ISyntaxCheck raises
            // InvalidCastException instead of reaching the null check below.
            ISyntaxCheck syncheck = (ISyntaxCheck)parentBlock.GetLanguageService(typeof(IFLGCompileSyntaxCheck));
            if (syncheck == null)
            {
               throw new Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.PlusGeneratorException("Could not get syntax checker for implicit convert.");
            }

            return syncheck.CheckConstant(operandConstant.ConstantValue, desiredType);
         };
      }

      /// <summary>
      /// Temp of the helper's own destination type, with no short-string handling.
      /// </summary>
      public IIdent GetTemp()
      {
         return m_CompilerTempIdentProvider.GetTempIdent(Type);
      }

      /// <summary>
      /// Same as GetTemp() but lets String and WString destinations use a length-1 temp.
      /// </summary>
      public IIdent GetImplicitInputTemp()
      {
         return GetTemp(Type, true);
      }

      /// <summary>
      /// canUseShortString matters only for String and WString; any other type class takes the
      /// plain GetTempIdent path.
      /// </summary>
      public IIdent GetTemp(TypeClass desiredType, bool canUseShortString = false)
      {
         // use string length 1 if possible
         if (desiredType == TypeClass.WString && canUseShortString)
         {
            return m_CompilerTempIdentProvider.GetTempWStringIdent(1, LocalStackStorageType.Unknown, null);
         }
         if (desiredType == TypeClass.String && canUseShortString)
         {
            return m_CompilerTempIdentProvider.GetTempStringIdent(1, LocalStackStorageType.Unknown, null);
         }

         return m_CompilerTempIdentProvider.GetTempIdent(desiredType);
      }

      /// <summary>
      /// Boolean native ident from the same provider as the temps, so FreeUsedNatives also covers
      /// it.
      /// </summary>
      public INativeIdent GetNF()
      {
         return m_CompilerTempIdentProvider.GetNativeIdent(TypeClass.Bool);
      }

      public virtual void FreeUsedNatives(IPlusStatement lastStatement)
      {
         if (lastStatement == null)
         {
            throw new ArgumentNullException("lastStatement");
         }

         // Frees the natives relative to the given statement, which the null check above requires.
         m_CompilerTempIdentProvider.FreeUsedNatives(lastStatement);
      }

      /// <summary>
      /// FreeUsedNatives() is called by FLD base class.  However, its object might also not have a compiler member.
      /// In this case, FreeUsedNatives() can't be done.
      /// </summary>
      public void FreeUsedNatives()
      {
         if (this.Compiler == null)
         {
            throw CreateNewPlusExpandException("You used the wrong ctor to use this version of FreeUsedNatives()");
         }
         // The as cast yields null when the last statement is not an IPlusStatement, and that null
         // is passed on without the check the other overload makes.
         var lastStatement = this.Compiler.GetLastStatement() as IPlusStatement;
         m_CompilerTempIdentProvider.FreeUsedNatives(lastStatement);
      }
      
      /// <summary>
      /// creates the implicit (reference counters are increased for better switching to explicit)
      /// instruction generator
      /// </summary>
      public IInstructionGenerator CreateImplicitInstructionGenerator(int languageElementId)
      {
         // Every operand index maps to the same element id, so source and destination operands
         // share one UID.
         return new InstructionGenerator(IdentInfo, Compiler, IdentManager,
            operandIndex => Mc7UidProvider(languageElementId));
      }

      /// <summary>
      /// creates the explicit instruction generator
      /// </summary>
      public IInstructionGenerator CreateExplicitInstructionGenerator(int srcLanguageElementId, int destLanguageElementId)
      {
         // Operand index 1 gets the source element's UID, and any other index, for example 0 or 2,
         // gets the destination's.
         return new InstructionGenerator(IdentInfo, Compiler, IdentManager,
            operandIndex => operandIndex == 1 ? 
            Mc7UidProvider(srcLanguageElementId) : Mc7UidProvider(destLanguageElementId));
      }

      public virtual bool IsAllowedType(TypeClass ot, PlusOperator op, int instructionOperandIndex)
      {
         // True only if the instruction info manager lists ot among the allowed types for that
         // operator and operand index.
         return InstructionInfoManager.GetAllowedTypes(op, instructionOperandIndex).Contains(ot);
      }
            
      /// <summary>
      /// Returns true only when a converter exists and is not a MoveCastPair. With no converter,
      /// isCanFailConvert stays true; with a MoveCastPair, it reports that pair's CanFail while the
      /// result is false.
      /// </summary>
      public virtual bool IsAllowedImplicitConversion(TypeClass srcType, TypeClass destType, out bool isCanFailConvert)
      {
         isCanFailConvert = true; // assume "true" in worst case
         IConvertiblePair conv = this.GetPairConverter(srcType, destType);
         if (conv != null)
         {
            isCanFailConvert = conv.CanFail();
            return !(conv is MoveCastPair);
         }

         return false;
      }
      
      public virtual IPlusStatement Generate(IFLDPartConnection con, TypeClass sTyp, TypeClass dTyp,
         IIdent srcIdent, IIdent dstIdent, AfterConvertCallback afterConvertCallback)
      {
         // Uses the implicit generator, so all operands of the conversion get the connection's
         // element UID.
         return Generate(con, sTyp, dTyp, srcIdent, dstIdent, afterConvertCallback,
            CreateImplicitInstructionGenerator(con.GetLanguageElementId()));
      }

      public virtual IPlusStatement Generate(IFLDPartConnection con, TypeClass sTyp, TypeClass dTyp,
         IIdent srcIdent, IIdent dstIdent, AfterConvertCallback afterConvertCallback, 
         IInstructionGenerator instructionGenerator)
      {
         if (con == null)
         {
            throw new ArgumentNullException("con");
         }

         IPlusStatement st = null;

         // If no converter exists, st stays null and that null is still handed to
         // ConvertOperandTypes below.
         IConvertiblePair pairCvtr = this.GetPairConverter(sTyp, dTyp);
         if (pairCvtr != null)
         {
            st = GeneratePairConvert(con, srcIdent, dstIdent, pairCvtr, afterConvertCallback, instructionGenerator);
            // Counts a generated ENO only when the returned statement carries one.
            if (st.Eno) m_countOfGeneratedENOs++;
         }
         con.Part.GateFacade.ConvertOperandTypes(st);
         return st;
      }

      public IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent,
         IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback)
      {
         return GeneratePairConvert(con, inIdent, tmpIdent, pairCvtr, afterConvertCallback,
            CreateImplicitInstructionGenerator(con.GetLanguageElementId()));
      }

      private IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent,
         IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback, IInstructionGenerator instructionGenerator)
      {
         // ENO is generated only for a part with ENO, when ENO is not disabled and the conversion
         // can fail; EN follows m_hasEN alone.
         bool bGenEno = m_hasENO && !m_disableENO && pairCvtr.CanFail();
         bool bGenEn = m_hasEN;
      
         return GeneratePairConvert(con, inIdent, tmpIdent, pairCvtr, afterConvertCallback, bGenEn, bGenEno, 
            instructionGenerator);
      }

      public virtual IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent,
         IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback, bool bGenEn, bool bGenEno)
      {
         return GeneratePairConvert(con, inIdent, tmpIdent, pairCvtr, afterConvertCallback, bGenEn, bGenEno, 
            CreateImplicitInstructionGenerator(con.GetLanguageElementId()));
      }

      private IPlusStatement GeneratePairConvert(IFLDPartConnection con, IIdent inIdent, IIdent tmpIdent,
         IConvertiblePair pairCvtr, AfterConvertCallback afterConvertCallback, bool bGenEn, bool bGenEno, 
         IInstructionGenerator instructionGenerator)
      {
         IPlusStatement st;
         // Time-of-day pairs are tested first, so a converter that is both an ITODPair and a
         // ConvertTPair takes this path. TOD and ConvertTPair generation also need the net's ident
         // manager.
         if (pairCvtr is ITODPair) // handle time-of-day
         {
            ITODPair todPair = pairCvtr as ITODPair;
            st = todPair.GenerateMove(instructionGenerator, con.Net.Dependency.IdentManager, inIdent, tmpIdent, 
               bGenEn, bGenEno);

            // The 24:00 check is added only when ENO is generated, since its result only matters
            // for ENO.
            if (bGenEno)
            {
               GenCheck24(con, tmpIdent, st, todPair, con.GetLanguageElementId());
            }
         }
         else if (pairCvtr is ConvertTPair)
         {
            st = (pairCvtr as ConvertTPair).Generate(instructionGenerator, con.Net.Dependency.IdentManager, inIdent, tmpIdent, bGenEn, bGenEno);
         }
         else
         {
            st = pairCvtr.Generate(instructionGenerator, inIdent, tmpIdent, bGenEn, bGenEno);
         }

         // Called after the statement exists, so the callback sees the converter, both idents and
         // the finished statement.
         if (afterConvertCallback != null)
         {
            afterConvertCallback(ConvertCallbackData.ForConvert(pairCvtr, inIdent, tmpIdent, st));
         }

         return st;
      }

      // generate 24:00 check for a time-of-day or date-and-time value
      protected virtual void GenCheck24(IFLDPartConnection con, IIdent tmpIdent, IPlusStatement st, 
         ITODPair todPair, int languageElementId)
      {
         // && binds tighter than ||, so this is (first input convert and no EN) or a MoveL
         // statement; a MoveL statement always counts as first.
         bool firstStatement = m_firstInputConvert && !m_hasEN || st.Operation == PlusOperator.MoveL;
         todPair.Gen24hourCheck(CreateImplicitInstructionGenerator(languageElementId), 
            con.Net.Dependency.IdentManager, tmpIdent, firstStatement);
         // Counted separately from the increment in Generate, so one TOD conversion can add two to
         // the ENO count.
         m_countOfGeneratedENOs++;
      }
      

      /// <summary>
      /// Pairs with no converter count as unable to fail.
      /// </summary>
      public bool IsCanFailType(TypeClass sTyp, TypeClass dTyp)
      {
         IConvertiblePair cvtr = this.GetPairConverter(sTyp, dTyp);
         if (cvtr == null)
         {
            return false;
         }

         return cvtr.CanFail();
      }

      /// <summary>
      /// Returns true at once for any converter from the helper's type to the output type that is
      /// not a MoveCastPair, unless the output is a Pointer. Otherwise, with implicit conversion
      /// enabled and differing non-native types, constants and castable types return false. With
      /// the base lookups, the later allowed-conversion test can only succeed for a Pointer output.
      /// </summary>
      public bool OutputNeedsConversion(IOperand outOperand, BlockLogicError failMessage, 
         IFLDPart part)
      {
         if (outOperand == null)
         {
            return false;
         }

         IConvertiblePair cvtr = this.GetPairConverter(this.Type, outOperand.Type.TypeClass);
         if (cvtr != null && !(cvtr is MoveCastPair) && outOperand.Type.TypeClass != TypeClass.Pointer)
         {
            return true;
         }
         
         if (FLDUnitCompilerImplHelper.ImplicitConvertEnabled && outOperand.Type.TypeClass != Type && !(outOperand is INativeIdent))
         {
            TypeClass sTyp = outOperand.Type.TypeClass;
            if (outOperand is IConstant)
            {
               return false;
            }
            if (part.Net.Dependency.IdentInfo.IsTypeCastable(Type, sTyp))
            {
               return false;
            }
            bool canConvert;
            // The out value here is the can-fail flag, so canConvert is true both when no
            // converter exists and when the found converter can fail.
            if (IsAllowedImplicitConversion(this.Type, sTyp, out canConvert))
            {
               return true;
            }
            if (canConvert)
            {
               // Logs failMessage with the output's type as the bad type and the helper's type as
               // the desired one; the method still returns false.
               GenCompileError(part, sTyp, failMessage, Type);
            }
         }
         
         return false;
      }

      /// <summary>
      /// A null input never qualifies; otherwise implicit conversion must be enabled, the types
      /// must differ and the input must not be a native ident.
      /// </summary>
      protected virtual bool ConvertFlagsOk(IOperand input, TypeClass desiredType)
      {
         if (input == null)
         {
            return false;
         }
         return FLDUnitCompilerImplHelper.ImplicitConvertEnabled && input.Type.TypeClass != desiredType && !(input is INativeIdent);
      }
      
      public bool IsStringConstantWithSingleChar(IOperand input)
      {
         // All conditions must hold: a String constant of exactly 24 bits whose first two value
         // bytes both equal 1. The casts run only after the IConstant test has passed.
         return input.Type.TypeClass == TypeClass.String && input is IConstant &&
                input.BitSize == 24 && ((IConstant)input).ConstantValue.StringVal[0] == 1 &&
                ((IConstant)input).ConstantValue.StringVal[1] == 1;
      }

      // User-defined or "ANY" styled constant
      public bool IsUserOrTypeQualifiedConstant(IOperand inOpd)
      {
         if (inOpd is IConstant)
         {
            IConstant cInput = inOpd as IConstant;
            // Any one of UDT scope, constant-block scope or the Prefixed format flag marks the
            // constant as user or type qualified.
            return (cInput.Scope == OperandScope.UDT
                || cInput.Scope == OperandScope.ConstantBlock
                || (cInput.ConstantValue.ConstantFormatFlags & ConstFormatFlags.Prefixed) != 0);
         }

         return false;
      }
      /// <summary>
      /// Returns true if a convert is needed.  This applies to the type conversions of input pin, left rail and output pin.
      /// If you call this for something that doesn't apply to these (like a function block), this will return false.
      /// </summary>
      public virtual bool NeedsInputConversion(IOperand inputOperand, TypeClass desiredType)
      {
         bool isCanFailConvert;
         bool canConvert;
         
         return NeedsInputConversion(inputOperand, desiredType, out canConvert, out isCanFailConvert);
      }
      
      /// <summary>
      /// Returns true if a convert is needed.  This applies to the type conversions of input pin, left rail and output pin.
      /// If you call this for something that doesn't apply to these (like a function block), this will return false.
      /// </summary>
      public virtual bool NeedsInputConversion(IOperand inputOperand, TypeClass desiredType,
         out bool CanConvert, out bool isCanFailConvert)
      {
         // Both outs are reset first, so a null input or an early return reports false for each.
         isCanFailConvert = false;
         CanConvert = false;
         if (inputOperand == null)
         {
            return false;
         }
         // A constant that IsCastableConstant accepts returns false, because it needs no
         // conversion statement; otherwise the table lookup decides and also sets the can-fail
         // flag.
         if (ConvertFlagsOk(inputOperand, desiredType) )
         {
            TypeClass sTyp = inputOperand.Type.TypeClass;
            // constant conversion doesn't depend on a cast or typed constant,
            // so there's no need to go further besides applying language-specific,
            // or maybe hard-coded (in-class) logic
            if (IsCastableConstant(m_IsCastableLanguageSpecificCallback, inputOperand, desiredType))
            {
               return false;
            }
            if (IsAllowedImplicitConversion(sTyp, desiredType, out isCanFailConvert))
            {
               CanConvert = true;
               return true;
            }
         }
         return false;
      }
      
      public virtual bool NeedsOutputConversion(TypeClass inputType, TypeClass desiredType)
      {
         bool canConvert;
         bool isCanFailConvert;
         
         return NeedsOutputConversion(inputType, desiredType, out canConvert, out isCanFailConvert);
      }
      /// <summary>
      /// Unlike the input check, this takes bare type classes, so there is no null, native or
      /// constant filtering; only the global flag and the table lookup apply.
      /// </summary>
      public virtual bool NeedsOutputConversion(TypeClass inputType, TypeClass desiredType,
         out bool CanConvert, out bool isCanFailConvert)
      {
         isCanFailConvert = false;
         CanConvert = false;
         if (FLDUnitCompilerImplHelper.ImplicitConvertEnabled && IsAllowedImplicitConversion(inputType, desiredType, out isCanFailConvert))
         {
            CanConvert = true;
            return true;
         }
         return false;
      }
      
      /// <summary>
      /// Checks in order: non-constants fail, constant-block constants fail, and user or prefixed
      /// constants of a different type fail. Then LReal to Real is range-checked, and anything else
      /// goes to the callback, or passes when no callback is given.
      /// </summary>
      public bool IsCastableConstant(IsCastableLanguageSpecificCallback languageSpecificCallback, IOperand operand, TypeClass desiredType)
      {
         IConstant constant = operand as IConstant;
         if (constant == null) return false;
         
         // cast is required with constant blocks without validation of the connected operand
         if (constant.Scope == OperandScope.ConstantBlock)
            return false;
            
         // don't cast user constant
         if (constant.Type.TypeClass != desiredType && IsUserOrTypeQualifiedConstant(constant))
         {
            return false;
         }
                  
         // The LReal-to-Real case skips the language callback: 0.0 and -2.5 pass, while 1e-40
         // (below REAL_MIN) and 1e39 (above REAL_MAX) fail.
         if (constant.Type.TypeClass == TypeClass.LReal && desiredType == TypeClass.Real)
         {
            bool valCastable = false;
            double lrealval = constant.ConstantValue.LRealVal;
            if (lrealval == 0.0)    // allow all zero constants to be cast to a Real
            {
               valCastable = true;
            }
            else if (Math.Abs(lrealval) >= REAL_MIN && Math.Abs(lrealval) <= REAL_MAX)
            {
               valCastable = true;	// this is the typical scenario allowing for casting to a real
            }
            
            return valCastable;
         }
         return languageSpecificCallback == null || languageSpecificCallback(constant, desiredType);
      }
      
      protected Exception CreateNewPlusExpandException(string message)
      {
         return m_Dependency.CreateNewPlusExpandException(message);
      }

      protected Exception CreateNewInstructionCompilerException(string message)
      {
         return m_Dependency.CreateNewInstructionCompilerException(message);
      }

      protected IReference CreateNewInstructionCompilerReference(IReference source)
      {
         return m_Dependency.CreateNewInstructionCompilerReference(source);
      }

      /// <summary>
      /// The base table is null, and GetPairConverter(sType, dType) calls TryGetValue on it, so a
      /// subclass used through that overload must return a table.
      /// </summary>
      protected virtual IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>
         GetMyTable()
      {
         return null;
      }

      public virtual IConvertiblePair GetPairConverter(TypeClass sType, TypeClass dType)
      {
         var mytable = GetMyTable();

         return GetPairConverter(sType, dType, mytable, IdentInfo, IdentFactoryExtensions);
      }

      /// <summary>
      /// Explicit interface form that lets a caller supply its own table while keeping this
      /// helper's ident services.
      /// </summary>
      IConvertiblePair IConvertHelperBase.GetPairConverter(TypeClass sType, TypeClass dType, 
         IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ConvertersByTypes)
      {
         return GetPairConverter(sType, dType, ConvertersByTypes, IdentInfo, IdentFactoryExtensions);
      }

      public static IConvertiblePair GetPairConverter(TypeClass sType, TypeClass dType,
         IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ConvertersByTypes,
         IIdentInfo identInfo, IIdentFactoryExtensions identFactoryExtensions)
      {
         IDictionary<TypeClass, ConvertiblePairFactory> pairMatches;
         ConvertiblePairFactory pair;
         // Both levels must contain the key. A present key whose factory is null returns null with
         // no trace, and a fresh converter is built on each successful call.
         if (ConvertersByTypes.TryGetValue(sType, out pairMatches)
             && pairMatches.TryGetValue(dType, out pair))
         {
            if(pair != null)
            {
               return pair(identInfo, identFactoryExtensions);
            }
            return null;
         }
        
         // Traces only for differing types, so a missing Int-to-Int entry returns null silently.
         Trace.WriteLineIf(sType != dType, string.Concat("No convert found for ",
            EnumConverter.ToString<TypeClass>(sType),
            " to ", EnumConverter.ToString<TypeClass>(dType)));
         return null;
      }

      /// <summary>
      /// Sends out the given failure message for bad operand types
      /// </summary>
      protected static void GenCompileError(IFLDPart part, TypeClass badType, BlockLogicError failMessage, TypeClass desiredType)
      {
         Trace.WriteLine("Sent " + failMessage + " to Net.CompileUnit.LogMessage()");
         // Reports to the net's compile unit with the part's UId and both type names as message
         // arguments.
         part.Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", BlockLogicErrorConverter.GetString(failMessage),
            Siemens.Automation.CommonServices.DisplayStrategy.Default, part.UId,
            badType.ToString(), desiredType.ToString());
      }


      /// <summary>
      /// Assigned once in the protected constructor, after every required member has been checked.
      /// </summary>
      private readonly IConvertHelperBaseDependency m_Dependency = null;

      /// <summary>
      /// Stays 2 unless the block's compiler settings contain Target.LanguageLevel.
      /// </summary>
      private int m_languageLevel = 2;

      /// <summary>
      /// Starts true; GenCheck24 combines it with m_hasEN to decide whether the 24-hour check is
      /// the first statement.
      /// </summary>
      protected bool m_firstInputConvert = true;

      protected IIdent m_EnNF = null;
      protected IIdent m_EnoNF = null;
      /// <summary>
      /// m_hasEN and m_hasENO drive the EN/ENO flags chosen in GeneratePairConvert.
      /// </summary>
      protected bool m_hasEN = false;
      protected bool m_hasENO = false;
      protected bool m_storedEnAlready = false;
      /// <summary>
      /// Incremented by Generate for each statement with ENO and by GenCheck24 for each 24-hour
      /// check.
      /// </summary>
      protected int m_countOfGeneratedENOs = 0;
      /// <summary>
      /// When true, GeneratePairConvert never requests ENO, whatever m_hasENO says.
      /// </summary>
      protected bool m_disableENO = false;
      /// <summary>
      /// Created in Init with virtual natives turned off; all temp and native idents come from it.
      /// </summary>
      protected ICompilerTempIdentProvider m_CompilerTempIdentProvider;

      /// <summary>
      /// Built in Init from the block and passed by NeedsInputConversion to IsCastableConstant.
      /// </summary>
      protected IsCastableLanguageSpecificCallback m_IsCastableLanguageSpecificCallback;

      /// <summary>
      /// Checks the dependency and then six of its members in a fixed order, throwing for the first
      /// one found null, before storing it and running Init.
      /// </summary>
      protected ConvertHelperBase(IConvertHelperBaseDependency dependency)
      {
         if (dependency == null)
         {
            throw new ArgumentNullException("dependency");
         }

         if (dependency.IdentInfo == null)
         {
            throw new ArgumentException("dependency.IdentInfo == null", "dependency");
         }

         if (dependency.IdentManager == null)
         {
            throw new ArgumentException("dependency.IdentManager == null", "dependency");
         }

         if (dependency.Block == null)
         {
            throw new ArgumentException("dependency.Block == null", "dependency");
         }

         if (dependency.MC7UidProvider == null)
         {
            throw new ArgumentException("dependency.MC7UidProvider == null", "dependency");
         }

         if (dependency.CompilerUtility == null)
         {
            throw new ArgumentException("dependency.CompilerUtility == null", "dependency");
         }

         if (dependency.InstructionInfoManager == null)
         {
            throw new ArgumentException("dependency.InstructionInfoManager == null", "dependency");
         }

         m_Dependency = dependency;

         Init();
      }
      
      private void Init()
      {
         // The provider is created first because later temp and native requests depend on it.
         m_CompilerTempIdentProvider = m_Dependency.CreateCompilerTempIdentProvider();
         m_CompilerTempIdentProvider.UseVirtualNatives = false;
         // Block is cast directly, so a block that is not an ICodeBlock throws
         // InvalidCastException during construction.
         m_IsCastableLanguageSpecificCallback = CreateIsCastableLanguageSpecificCallback((ICodeBlock)Block);
         
         var languageLevel = Block.GetCompilerSettings().Get("Target.LanguageLevel");
         if (languageLevel != null)
         {
            // int.Parse throws FormatException if the setting is present but not numeric.
            m_languageLevel = int.Parse(languageLevel);
         }
      }

      public TypeClass Type
      {
         get
         {
            return m_type;
         }
      }

      /// <summary>
      /// Null when the helper was built with the protected constructor alone.
      /// </summary>
      public IPlusStatementCompiler Compiler
      {
         get
         {
            return m_compiler;
         }
      }
   }
}
