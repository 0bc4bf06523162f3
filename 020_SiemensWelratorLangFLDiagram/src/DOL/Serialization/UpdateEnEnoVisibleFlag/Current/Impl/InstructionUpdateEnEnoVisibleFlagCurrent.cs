/*
 * Sets whether an instruction box shows its EN and ENO pins. UpdateData resolves the instruction's
 * ident through the net's ident manager. It takes the default from the library element, and for a
 * fixed set of timer and counter names it instead checks whether any wire connects to the part's
 * en or eno parameter. The net must implement INetworkInfo, since the ident manager and the wire
 * lookup are both reached through that cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Impl
{
  internal class InstructionUpdateEnEnoVisibleFlagCurrent : InstructionPartBaseCurrent
  {
    public InstructionUpdateEnEnoVisibleFlagCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    {

    }

    private IIdentManager IdentManager
    {
      get { return NetworkInfo.IdentManager; }
    }

    /// <summary>
    /// Throws InvalidCastException if the owning net does not implement INetworkInfo.
    /// NetUpdateEnEnoVisibleFlagCurrent does.
    /// </summary>
    private INetworkInfo NetworkInfo
    {
      get { return (INetworkInfo)NetBase; }
    }

    private IErrorFeedback ErrorFeedback
    {
      get { return NetBase.ErrorFeedback; }
    }

    private IEnumerable<string> GetConnectedParametersOfPart(int uId)
    {
      return NetworkInfo.GetConnectedParametersOfPart(uId);
    }

    /// <summary>
    /// Without an instruction reference id the pin flags are left as they are, and only the base
    /// update runs.
    /// </summary>
    protected override bool UpdateData()
    {
      bool isOk = true;
      if (InstructionData.InstructionIdentRefId != null)
      {
        // The ident is resolved inside a DOLExternal registration. The cookie is disposed when the
        // block ends, even if the lookup throws.
        using (IIdentManagerCookie cookie = IdentManager.Register(IdentManagerRegisterMode.DOLExternal))
        {
          IIdent instruction = cookie.IdentManager.Get(InstructionData.InstructionIdentRefId.Value);

          // An ident that is not an IInstruction logs UnhandledValue and marks the result as
          // failed. The flags are left unchanged, but the base update still runs.
          if ((instruction is IInstruction) == false)
          {
            LogInstructionPartError(ErrorKind.UnhandledValue);
            isOk = false;
          }
          else
          {
            IInstruction instructionDOL = (IInstruction)instruction;

            bool isDisplayed = instructionDOL.LibraryElementServices.EnEno;
            // For these names, pin display follows the wiring, not the library setting. Example: a
            // TON whose wire connects to "EN" gets both flags true, while an unwired TON gets both
            // false.
            if (IsIECStar(instructionDOL))
            {
              isDisplayed = IsEnOrEnoPinConnected(PartData.UId.GetValueOrDefault());
            }
            // EN and ENO are always set to the same value.
            InstructionData.IsEnoPinDisplayed = InstructionData.IsEnPinDisplayed = isDisplayed;
          }
        }
      }
      // The &= keeps an earlier failure: if the ident check failed, a successful base update still
      // returns false.
      isOk &= base.UpdateData();
      return isOk;
    }

    private bool IsEnOrEnoPinConnected(int uId)
    {
      // Example: connected parameters "IN", "ENO" give true, and "IN", "PT" give false.
      return GetConnectedParametersOfPart(uId).Any(
         a =>
         {
           if (string.Equals("en", a, StringComparison.InvariantCultureIgnoreCase)) return true;
           if (string.Equals("eno", a, StringComparison.InvariantCultureIgnoreCase)) return true;
           return false;
         });
    }

    private static bool IsIECStar(IInstruction instruction)
    {
      // A null instruction or name gives null, which matches none of the names, so the result is
      // false. Lowercasing first makes "TON" and "ton" both match.
      var name = instruction?.Name?.ToLowerInvariant();
      if (name == "ton" || name == "tof" || name == "tp" || name == "ctu"
        || name == "ctd" || name == "ctud")
        return true;
      return false;
    }

    private void LogInstructionPartError(ErrorKind errorKind)
    {
      ErrorFeedback.LogPartError(errorKind, ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: PartData.UId, refId : InstructionData.InstructionIdentRefId));
    }
  }
}
