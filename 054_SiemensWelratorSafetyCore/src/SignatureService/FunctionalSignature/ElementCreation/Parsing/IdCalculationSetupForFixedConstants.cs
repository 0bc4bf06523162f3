/*
 * Setup for a constant fixed in code rather than looked up in the KB. It answers exactly one
 * argument id with one constant string and has no callable. Calculators that only read that
 * argument can run with it, but any calculator that calls GetCallable fails.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   internal class IdCalculationSetupForFixedConstants : IdCalculationSetupBase
   {
      private readonly string m_IdInKb;
      private readonly string m_Constant;

      public IdCalculationSetupForFixedConstants(IOfflineBlockBase relatedCodeBlock, SystemElreViatemSignatureIdentificatorType identificatorType, string idInKb, string constant) : base(relatedCodeBlock, identificatorType)
      {
         m_IdInKb = idInKb ?? throw new ArgumentNullException(nameof(idInKb));
         m_Constant = constant ?? throw new ArgumentNullException(nameof(constant));
      }


      public override ICallable GetCallable()
      {
         throw new FailsafeException("This identification setup has no callable!");
      }

      protected override string GetArgumentValueString(string argumentId)
      {
         // Uses ordinal string comparison. With idInKb "ID" and constant "42",
         // GetArgument<uint>("ID") returns 42, and every other id throws.
         if (argumentId == m_IdInKb)
         {
            return m_Constant;
         }

         throw new FailsafeException($"Error in Fixed constant definition. Cannot get {argumentId} for: {RelatedCodeBlock.BlockName}");
      }

      protected override bool AdditionalEquals(IIdentificatorCalculationSetup other)
      {
         if (!(other is IdCalculationSetupForFixedConstants idCalculationSetupForFixedConstants))
         {
            return false;
         }
         // Two setups are equal only if they have the same constant and argument id, in addition
         // to the base checks of type and block.
         return m_Constant == idCalculationSetupForFixedConstants.m_Constant && m_IdInKb == idCalculationSetupForFixedConstants.m_IdInKb;
      }

      protected override int GetAdditionalHashCode()
      {
         // Combines the same two strings that AdditionalEquals compares, so equal setups get equal
         // hashes.
         return ((m_IdInKb.GetHashCode() ^ m_Constant.GetHashCode()) * 11);
      }

      [UsedImplicitly]
      protected override string DebugConvertDisplay()
      {
         return base.DebugConvertDisplay() + " IdInKb: " + m_IdInKb + " No callable! Constant: " + m_Constant;
      }
   }
}
