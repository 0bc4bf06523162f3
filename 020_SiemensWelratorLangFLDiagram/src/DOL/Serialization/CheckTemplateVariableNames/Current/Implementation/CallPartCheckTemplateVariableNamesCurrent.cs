/*
 * Checks the template variable names stored on a call part by passing each kind of template list
 * to CheckTemplateVariableNamesAlgo, which reports problems through the net's error feedback under
 * the part's UId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Interface;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Algo;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

   internal class CallPartCheckTemplateVariableNamesCurrent : CallPartBaseCurrent, ICheckTemplateVariableNamesCurrent
   {
      public CallPartCheckTemplateVariableNamesCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
         :base(netBase, createCallPartExchangeToDecorate)
      {
      }

      public bool CheckTemplateVariableNames()
      {
         // Lists that are null or empty are skipped, so a call part without templates returns
         // true. The &= operator does not short-circuit, so all three lists are checked and each
         // failure is reported; for example, failing cardinality names with valid operation names
         // still yield false.
         bool result = true;

         CheckTemplateVariableNamesAlgo algo = new CheckTemplateVariableNamesAlgo(NetBase.ErrorFeedback, PartData.UId);

         if (PartData.TemplateCardinalities != null && PartData.TemplateCardinalities.Count > 0)
         {
            // Only the names are passed, and the second argument is null for every kind.
            result &= algo.CheckTemplateNames(TemplateType.Cardinality, null, PartData.TemplateCardinalities.Select(tc => tc.Name));
         }
         if (PartData.TemplateOperations != null && PartData.TemplateOperations.Count > 0)
         {
            result &= algo.CheckTemplateNames(TemplateType.Operation, null, PartData.TemplateOperations.Select(to => to.Name));
         }
         if (PartData.TemplateTypes != null && PartData.TemplateTypes.Count > 0)
         {
            result &= algo.CheckTemplateNames(TemplateType.Type, null, PartData.TemplateTypes.Select(tt => tt.Name));
         }
         return result;
      }
   }
}
