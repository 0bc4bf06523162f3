/*
 * Setup whose arguments come from an IKbArgumentResolver and whose callable is a fixed instance
 * given at construction. Two such setups are equal when the base fields match and their callables
 * are Equal, and a setup of another kind is never equal to it.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   internal class IdCalculationSetupKbDriven : IdCalculationSetupBase
   {
      private readonly IKbArgumentResolver m_ArgumentResolver;
      private readonly ICallable m_Callable;

      public IdCalculationSetupKbDriven(IOfflineBlockBase relatedCodeBlock, SystemElreViatemSignatureIdentificatorType identificatorType, IKbArgumentResolver argumentResolver, ICallable callable) : base(relatedCodeBlock, identificatorType)
      {
         m_ArgumentResolver = argumentResolver ?? throw new ArgumentNullException(nameof(argumentResolver));
         m_Callable = callable ?? throw new ArgumentNullException(nameof(callable));
      }


      public override ICallable GetCallable()
      {
         return m_Callable;
      }

      protected override string GetArgumentValueString(string argumentId)
      {
         // Passes lookups straight to the resolver, and the base class then converts the returned
         // string.
         return m_ArgumentResolver.ResolveStringArgument(argumentId);
      }

      protected override bool AdditionalEquals(IIdentificatorCalculationSetup other)
      {
         // The constructor rejects a null callable, so the null branch is never taken here.
         // Only another kb-driven setup carries a callable to compare against.
         var otherKbDriven = other as IdCalculationSetupKbDriven;
         return otherKbDriven != null && ((m_Callable == null) || otherKbDriven.m_Callable.Equals(m_Callable));
      }

      protected override int GetAdditionalHashCode()
      {
         // The constructor guarantees a callable, so the hash comes from the callable and matches
         // the Equals check on it.
         return m_Callable?.GetHashCode() ?? 397;
      }

      protected override string DebugConvertDisplay()
      {
         return base.DebugConvertDisplay() + " Callable: " + m_Callable.InstanceName;
      }
   }
}
