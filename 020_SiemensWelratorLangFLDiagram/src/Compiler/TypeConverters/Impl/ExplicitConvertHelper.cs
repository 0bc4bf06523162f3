namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl
{
   using System;
   using System.Collections.Generic;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
   using Siemens.Welrator.Lang.FLDiagram.Compiler;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.IncompatibleTypeConverters;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.OperationalConverters;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.ThrowAwayConverters;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.TodAdjust;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.WidenConverters;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
   using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
   using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
   using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
   using Siemens.Welrator.Lang.Model;
   using Siemens.Welrator.Lang.Types.DOLExternal.DataType;
   using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
   using Siemens.Welrator.PlcLanguages.BlockLogic;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// Class for explicit convert check and explicit convert code generation.
   /// </summary>
   internal class ExplicitConvertHelper
      : ConvertHelperBase, IExplicitConvertHelper
   {
      /// <summary>
      /// Constructs a <see cref="ExplicitConvertHelper"/>
      /// </summary>
      /// <param name="dependency">The dependency we need.</param>
      /// <param name="compiler">The <see cref="IPlusStatement"/> compiler to provide identManager and type system.</param>
      /// <param name="destTyp">Dest type of the converter.</param>
      public ExplicitConvertHelper( IConvertHelperBaseDependency dependency, IPlusStatementCompiler compiler, TypeClass destTyp )
       : base( dependency, compiler, destTyp )
      {
      }

      /// <summary>
      /// Gets the dictionary of explicit convert.
      /// </summary>
      public IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ExplicitConvertCastTable
      {
         get
         {
            return ExplicitConvertTable.GetTable();
         }
      }

      /// <summary>
      /// Gets the current converter dictionary.
      /// The returned dictionary will be exchanged if the enclosing LAD/FBD is explicit converting.
      /// </summary>
      public IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetCurrentConverterDictionary()
      {
         return this.GetMyTable();
      }

      /// <summary>
      /// Explicit convert from one typeClass to another
      /// </summary>
      /// <param name="srcTyp">Src Type of the converter.</param>
      /// <param name="dstTyp">Dest Type of the converter.</param>
      /// <param name="inIdent">The input ident for conversion.</param>
      /// <param name="outIdent">The temp ident for conversion.</param>
      /// <param name="genEN">True if need generate EN.</param>
      /// <param name="genENO">True if need generate ENO.</param>
      /// <param name="srcLanguagelementId">The source LADvalue LanguageElementId.</param>
      /// <param name="destLanguagelementId">The destination LADvalue LanguageElementId.</param>
      /// <param name="convertCallback">The callback action after convert.</param>
      /// <returns>The generated IPlusStatement.</returns>
      public IPlusStatement ExplicitConvert(
         TypeClass srcTyp,
         TypeClass dstTyp,
         IIdent inIdent,
         IIdent outIdent,
         bool genEN,
         bool genENO,
         int srcLanguagelementId,
         int destLanguagelementId,
         AfterConvertCallback convertCallback )
      {
         // Stays null when no pair exists for the type combination, so callers must handle a null
         // statement.
         IPlusStatement statement = null;
         // Get the suitable convert pair.
         IConvertiblePair convertPair = this.GetPairConverter( srcTyp, dstTyp );
         if ( convertPair != null )
         {
            // The SSetPair case first builds a set-length-to-one step for the output. Its
            // condition follows the EN request, and it never produces an ENO of its own.
            if ( convertPair is SSetPair )
            {
               var setOne = ( convertPair as SSetPair ).GenerateSetLenToOne(
                  this,
                  this.m_CompilerTempIdentProvider,
                  outIdent,
                  destLanguagelementId );
               setOne.Cond = genEN;
               setOne.Eno = false;
            }
            // Every found pair, SSetPair included, goes through the same pair generation, which
            // also invokes the callback.
            statement = this.GeneratePairConvert(
                  inIdent,
                  outIdent,
                  convertPair,
                  genEN,
                  genENO,
                  srcLanguagelementId,
                  destLanguagelementId,
                  convertCallback );
         }
         else if ( null != convertCallback )
         {
            // With no conversion, the input ident is reported as both source and result, so the
            // caller keeps using the unconverted value.
            convertCallback( ConvertCallbackData.ForNoConvert( inIdent, inIdent ) );
         }

         return statement;
      }

      /// <summary>
      /// Generate PlusStatement for a pair.
      /// </summary>
      /// <param name="inIdent">the input ident for convert pair.</param>
      /// <param name="tmpIdent">the temp ident for convert pair.</param>
      /// <param name="pairCvtr">the current convert pair.</param>
      /// <param name="bGenEn">True if require EN.</param>
      /// <param name="bGenEno">True if require ENO.</param>
      /// <param name="srcLanguagelementId">The source LADvalue LanguageElementId.</param>
      /// <param name="destLanguageElementId">The destination LADvalue LanguageElementId.</param>
      /// <param name="convertCallback">The callback action after convert.</param>
      /// <returns>The generated statement.</returns>
      protected IPlusStatement GeneratePairConvert(
         IIdent inIdent,
         IIdent tmpIdent,
         IConvertiblePair pairCvtr,
         bool bGenEn,
         bool bGenEno,
         int srcLanguagelementId,
         int destLanguageElementId,
         AfterConvertCallback convertCallback )
      {
         IPlusStatement genInst = null;
         // Time-of-day and ConvertTPair pairs are handled apart from the rest because their
         // generators also need the ident manager, which the generic Generate does not take.
         if ( pairCvtr is TODPair )
         {
            TODPair todAdj = ( pairCvtr as TODPair );
            genInst = todAdj.GenerateMove(
               this.CreateExplicitInstructionGenerator( srcLanguagelementId, destLanguageElementId ),
               this.IdentManager,
               inIdent,
               tmpIdent,
               bGenEn,
               bGenEno );// genMove needs ENO itself
            // The 24-hour range check is only emitted when ENO is requested, because its result
            // only matters for the ENO state.
            if ( bGenEno )
            {
               // The check uses the activation bit when this is the first converted input and the
               // enclosing box has no EN. It also uses it when the move was generated as a
               // direct/indirect ident load.
               bool bFirstInput24hcheckWithActivationBit = ( m_firstInputConvert && !m_hasEN ) || ( genInst.Operation == PlusOperator.LoadIdentDirectIndirect );
               todAdj.Gen24hourCheck(
                   this.CreateExplicitInstructionGenerator( srcLanguagelementId, destLanguageElementId ),
                   this.IdentManager,
                   tmpIdent,
                   bFirstInput24hcheckWithActivationBit );
               // The range check adds an ENO contribution of its own, so the count must grow here
               // to keep later ENO combining correct.
               m_countOfGeneratedENOs++;
            }
         }
         else if ( pairCvtr is ConvertTPair )
         {
            genInst = ( pairCvtr as ConvertTPair ).Generate(
               this.CreateExplicitInstructionGenerator( srcLanguagelementId, destLanguageElementId ),
               this.IdentManager,
               inIdent,
               tmpIdent,
               bGenEn,
               bGenEno );
         }
         else
         {
            genInst = pairCvtr.Generate(
               this.CreateExplicitInstructionGenerator( srcLanguagelementId, destLanguageElementId ),
               inIdent,
               tmpIdent,
               bGenEn,
               bGenEno );
         }

         // The callback runs only after the instructions exist, so it always receives the
         // generated statement together with the pair and both idents.
         if ( null != convertCallback )
         {
            convertCallback( ConvertCallbackData.ForConvert( pairCvtr, inIdent, tmpIdent, genInst ) );
         }

         return genInst;
      }

      /// <summary>
      /// Gets current convert table.
      /// Implementation of the abstract method.
      /// </summary>
      /// <returns>The current convert table.</returns>
      protected override IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetMyTable()
      {
         // This override makes every lookup in the base class go through the explicit table rather
         // than the implicit one.
         return this.ExplicitConvertCastTable;
      }

      /// <summary>
      /// Gets the conversion info.
      /// </summary>
      /// <param name="srcType">The source type.</param>
      /// <param name="destType">The destination type.</param>
      /// <returns>The convert info.</returns>
      public IConvertInfo GetConvertInfo( TypeClass srcType, TypeClass destType )
      {
         // Queries the explicit table directly, without generating code or touching per-conversion
         // state.
         return ConvertHelperBase.GetPairConverter( srcType, destType, this.ExplicitConvertCastTable, this.IdentInfo, this.IdentFactoryExtensions );
      }

      /// <summary>
      /// Generates statements from the given parameters.
      /// </summary>
      public IPlusStatement Generate( IFLDPartConnection con, TypeClass sTyp, TypeClass dTyp, IIdent srcIdent, IReference destReference, AfterConvertCallback afterConvertCallback )
      {
         // The source element id comes from the connection and the destination id from the
         // reference, so generated instructions map back to both diagram elements.
         var lCompiler = this.CreateExplicitInstructionGenerator( con.GetLanguageElementId(), destReference.UId );
         return this.Generate( con, sTyp, dTyp, srcIdent, destReference.Operand, afterConvertCallback, lCompiler );
      }
   }
}
