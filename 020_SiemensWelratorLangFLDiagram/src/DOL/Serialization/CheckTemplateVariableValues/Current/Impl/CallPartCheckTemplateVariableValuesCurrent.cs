/*
 * A call part inside a value-checking net; it implements ICheckTemplateVariableValuesCurrent so
 * the net can cast it, but it checks nothing.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Impl
{
   internal class CallPartCheckTemplateVariableValuesCurrent : CallPartBaseCurrent, ICheckTemplateVariableValuesCurrent
   {      
     public CallPartCheckTemplateVariableValuesCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      :base(netBase, createCallPartExchangeToDecorate)
     {
      // can be empty by intention
     }

      /// <summary>
      /// Always returns true and logs nothing, so call parts never make the net's UpdateData fail.
      /// </summary>
      public bool CheckTemplateVariableValue()
      {
         return true;
      }
   }
}
