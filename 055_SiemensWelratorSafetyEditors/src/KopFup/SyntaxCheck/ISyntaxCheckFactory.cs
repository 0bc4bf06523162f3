/*
 * Returns the syntax check rules as delegates, each creating an ISyntaxCheckRule. The rules draw
 * on one set of context arguments: feedback context, ident wrapper, operand check, external ident
 * manager, failsafe CPU and identification. Because delegates are returned instead of rules, a
 * caller creates each rule only when it invokes that delegate.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck
{
    internal interface ISyntaxCheckFactory
    {
        IEnumerable<Func<ISyntaxCheckRule>> GetSyntaxCheckRules(
          IFeedbackContext feedbackContext,
          IIdentWrapper identWrapper,
          ICheckOperand checkOperand,
          IIdentManagerExternal identManagerExternal,
          IFCpu fCpu,
          IIdentification identification);
    }
}
