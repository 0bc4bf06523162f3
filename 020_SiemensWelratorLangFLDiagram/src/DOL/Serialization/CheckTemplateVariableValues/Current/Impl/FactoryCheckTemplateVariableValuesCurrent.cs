/*
 * Chooses the element objects that a value-checking net builds. Parts, call parts and instruction
 * parts get the value-checking classes, each implementing ICheckTemplateVariableValuesCurrent,
 * which the cast in NetCheckTemplateVariableValuesCurrent.UpdateData relies on. References and
 * wires get the plain base classes and take no part in the check.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Impl
{
   internal class FactoryCheckTemplateVariableValuesCurrent : FactoryCurrent
   {
      public FactoryCheckTemplateVariableValuesCurrent()
         :base()
      {

      }
      public override ReferenceBaseCurrent GetNewReferenceBase(
         NetBaseCurrent netBase, 
         Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
      {
         // Each method only wraps the given net and creation delegate; the delegate that creates
         // the underlying exchange element is passed on, not invoked here.
         return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
      }
      public override PartBaseCurrent GetNewPartBase(
         NetBaseCurrent netBase, 
         Func<IExchangePartCurrent> createPartExchangeToDecorate)
      {
         return new PartCheckTemplateVariableValuesCurrent(netBase, createPartExchangeToDecorate);
      }
      public override CallPartBaseCurrent GetNewCallPartBase(
         NetBaseCurrent netBase, 
         Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      {
         return new CallPartCheckTemplateVariableValuesCurrent(netBase, createCallPartExchangeToDecorate);
      }
      public override InstructionPartBaseCurrent GetNewInstructionPartBase(
         NetBaseCurrent netBase, 
         Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      {
         // Of the part kinds, only the instruction part carries real value checks.
         return new InstructionPartCheckTemplateVariableValuesCurrent(netBase, createInstructionPartExchangeToDecorate);
      }
      public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
      {
         return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
      }
   }
}
