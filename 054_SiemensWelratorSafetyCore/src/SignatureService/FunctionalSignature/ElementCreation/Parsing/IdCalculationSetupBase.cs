/*
 * Base for identificator calculation setups. It holds the identificator type and the related code
 * block, and turns the raw string a subclass returns for an argument id into the requested type.
 * Equality and hashing combine both fields with hooks that subclasses override to add their own
 * data.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
   [DebuggerDisplay("{ DebugConvertDisplay() }")]
   internal abstract class IdCalculationSetupBase : IIdentificatorCalculationSetup, IEquatable<IIdentificatorCalculationSetup>
   {
      protected IdCalculationSetupBase(IOfflineBlockBase relatedCodeBlock, SystemElreViatemSignatureIdentificatorType identificatorType)
      {
         if (relatedCodeBlock == null)
         {
            throw new ArgumentNullException(nameof(relatedCodeBlock));
         }
         IdentificatorType = identificatorType;
         RelatedCodeBlock = relatedCodeBlock;
      }


      public SystemElreViatemSignatureIdentificatorType IdentificatorType { get; }
      public IOfflineBlockBase RelatedCodeBlock { get; }
      
      /// <summary>
      /// The code block is compared by reference, then AdditionalEquals decides, and the base
      /// version accepts any other setup.
      /// </summary>
      public bool Equals(IIdentificatorCalculationSetup other) => other != null && other.IdentificatorType == IdentificatorType && ReferenceEquals(other.RelatedCodeBlock, RelatedCodeBlock) && AdditionalEquals(other);
      
      public T GetArgument<T>(string argumentId)
      {
         if (argumentId == null)
         {
            throw new ArgumentNullException(nameof(argumentId));
         }
         
         var argumentValue = GetArgumentValueString(argumentId);
         var targetType = typeof(T);

         // Enums are parsed by name or numeric text and strings pass through unchanged. Every
         // other type is read as a long first and then converted, so "300" as byte throws
         // OverflowException and "1.5" throws FormatException.
         if (targetType.IsEnum)
         {
            return (T)Enum.Parse(targetType, argumentValue);
         }

         if (targetType == typeof(string))
         {
            return (T)Convert.ChangeType(argumentValue, targetType);
         }

         return (T)Convert.ChangeType(long.Parse(argumentValue), typeof(T));
      }

      public abstract ICallable GetCallable();

      protected abstract string GetArgumentValueString(string argumentId);

      public override bool Equals(object other) => Equals(other as IIdentificatorCalculationSetup);

      public override int GetHashCode()
      {
         // Equal setups share the type, the block reference and the subclass data, so their hashes
         // match as long as each subclass's hash hook agrees with its AdditionalEquals.
         return IdentificatorType.GetHashCode() ^ RelatedCodeBlock.GetHashCode() ^ (GetAdditionalHashCode() * 1511);
      }

      protected virtual int GetAdditionalHashCode()
      {
         return 1499;
      }

      protected virtual bool AdditionalEquals(IIdentificatorCalculationSetup other)
      {
         return true;
      }

      [UsedImplicitly]
      protected virtual string DebugConvertDisplay()
      {
         return IdentificatorType + " RelatedCodeBlock: " + RelatedCodeBlock.BlockName;
      }
   }
}
