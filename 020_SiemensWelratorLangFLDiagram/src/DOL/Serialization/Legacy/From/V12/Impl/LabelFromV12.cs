/*
 * Represents a label read from the V12 legacy format as a reference; it adds no members beyond its
 * V12 reference base.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
   internal class LabelFromV12 : ReferenceFromV12
   {
      /// <summary>
      /// Passes both arguments to the base constructor unchanged.
      /// </summary>
      public LabelFromV12(IExchangeReferenceV14 exchangeReference, IDependencyV12 dependency) :
         base(exchangeReference, dependency)
      {
      }
   }
}
