/*
 * The net of the value-checking decorator. It holds the ident manager and compile unit reference
 * id that its instruction parts read through NetBase, and on update it checks every part's
 * template values before the base update runs.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current.Impl
{
   using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
   internal class NetCheckTemplateVariableValuesCurrent : NetBaseCurrent
   {
      #region references and identifier
      private IIdentManager m_IdentManager;
      private int m_CompileUnitRefId;
      #endregion

      public NetCheckTemplateVariableValuesCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
                                                   IErrorFeedback errorFeedback, 
                                                   FactoryCurrent factory, IIdentManager identManager, int compileUnitRefId)
         :base(createExchangeToDecorateForFLD, errorFeedback, factory)
      { 
         // Only the ident manager is checked for null; the compile unit reference id is taken as
         // given.
         if(identManager == null)
         {
            throw new ArgumentNullException("identManager");
         }
         m_IdentManager = identManager;
         m_CompileUnitRefId = compileUnitRefId;
      }

      public IIdentManager IdentManager
      {
         get { return m_IdentManager; }
      }

      public int CompileUnitRefId
      {
         get { return m_CompileUnitRefId; }
      }

      protected override bool UpdateData()
      {
         bool result = true;
         // The foreach casts each element of Parts to ICheckTemplateVariableValuesCurrent and
         // throws InvalidCastException for a part that lacks it. Because of &=, base.UpdateData
         // still runs after a failed check, and any false makes the whole update false.
         foreach (ICheckTemplateVariableValuesCurrent part in Parts)
         {
            result &= part.CheckTemplateVariableValue();
         }
         result &= base.UpdateData();
         return result;
      }
   }
}
