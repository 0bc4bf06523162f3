/*
 * Decorates an FLD content exchange so that every net it creates checks the values given to
 * template variables. The ident manager and compile unit reference id kept here go to each
 * NetCheckTemplateVariableValuesCurrent, whose instruction parts use them to look up their
 * instruction and its usage at a location.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableValues.Current
{
   internal class FLDCheckTemplateVariableValuesCurrent : FLDBaseCurrent
   {
      #region references and identifier

      private IIdentManager m_IdentManager;
      private int m_CompileUnitRefId;
      #endregion

      /// <summary>
      /// Error feedback comes first here, unlike in the name-checking decorator. Only the ident
      /// manager is checked for null, and any int is accepted as the compile unit reference id.
      /// </summary>
      public FLDCheckTemplateVariableValuesCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario , IIdentManager identManager, int compileUnitRefId)
         :base(errorFeedback, fldExchangeToDecorate, szenario)
      {
         if(identManager == null)
         {
            throw new ArgumentNullException("identManager");
         }
         m_IdentManager = identManager;
         m_CompileUnitRefId = compileUnitRefId;
      }

      protected override NetBaseCurrent GetNewBaseNet()
      {
         // The factory passed here makes the net build value-checking parts instead of plain ones.
         return new Impl.NetCheckTemplateVariableValuesCurrent(
            () => { return FldExchangeToDecorate.AddNet(); },
            ErrorFeedback, 
            new CheckTemplateVariableValues.Current.Impl.FactoryCheckTemplateVariableValuesCurrent(),
            m_IdentManager,
            m_CompileUnitRefId);
      }
   }
}
