/*
 * Decorates an FLD content exchange so that every net it creates checks the names of template
 * variables. The constructor keeps an ident manager, a gate library and a compile unit.
 * GetNewBaseNet hands them to each new net it builds, together with the error feedback and a
 * factory for name-checking elements.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current
{
   internal class FLDCheckTemplateVariableNamesCurrent : FLDBaseCurrent
   {
      #region references and identifier

      private IIdentManager m_IdentManager;
      private IFLDGateLib m_GateLib;
      private ICompileUnit m_CompileUnit;
      #endregion

      public FLDCheckTemplateVariableNamesCurrent(IExchangeFLDContentCurrent fldExchangeToDecorate,
                                                  IErrorFeedback errorFeedback,
                                                  IIdentManager identManager,
                                                  IFLDGateLib gateLib,
                                                  ICompileUnit compileUnit,
                                                  SerializationSzenario szenario)
         :base(errorFeedback, fldExchangeToDecorate, szenario)
      {
         // Error feedback, the exchange to decorate and the scenario go to the base constructor
         // first. The three dependencies kept here are required, and a null one throws
         // ArgumentNullException naming that parameter.
         if(identManager == null)
         {
            throw new ArgumentNullException("identManager");
         }
         if(gateLib == null)
         {
            throw new ArgumentNullException("gateLib");
         }
         if(compileUnit == null)
         {
            throw new ArgumentNullException("compileUnit");
         }
         m_IdentManager = identManager;
         m_GateLib = gateLib;
         m_CompileUnit = compileUnit;
      }

      protected override NetBaseCurrent GetNewBaseNet()
      {
         // The lambda leaves the call of AddNet on the decorated exchange to the net object, and
         // each call of the lambda adds one more net to that exchange.
         return new Implementation.NetCheckTemplateVariableNamesCurrent(
            () => { return FldExchangeToDecorate.AddNet(); },
            new Implementation.FactoryCheckTemplateVariableNamesCurrent(),
            ErrorFeedback,
            m_IdentManager,
            m_GateLib,
            m_CompileUnit);
      }
   }
}
