/*
 * A plain part inside a value-checking net; it implements ICheckTemplateVariableValuesCurrent so
 * the net's UpdateData can cast it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Impl
{
   internal class PartCheckTemplateVariableValuesCurrent : PartBaseCurrent, ICheckTemplateVariableValuesCurrent
   {
      public PartCheckTemplateVariableValuesCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
         : base(netBase, createPartExchangeToDecorate)
      {
      }

      /// <summary>
      /// Always returns true and logs nothing, so plain parts never fail the check.
      /// </summary>
      public bool CheckTemplateVariableValue()
      {
         return true;
      }
   }
}
