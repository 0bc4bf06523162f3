/*
 * Automode check for call parts, run for each part from NetCheckAutomode.UpdateData. Call parts
 * reject automode outright: unlike PartCheckAutomode, they never ask the gate whether it supports
 * automode.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{
  internal class CallPartCheckAutomode : CallPartBaseCurrent, ICheckAutomode
  {

    #region Constructors
    public CallPartCheckAutomode(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      : base(netBase, createCallPartExchangeToDecorate)
    { }
    #endregion //Constructors

    #region Methods
    public bool CheckAutomode()
    {
      bool isValid = true;

      foreach (var tempType in PartData.TemplateTypes)
      {
        // Any template type marked Auto is an error here. Only the first one is logged, and then
        // the loop stops, so a part gets at most one error.
        if (tempType.Auto)
        {
          PartCheckAutomode.LogInvalidAutomodeUsageError(NetBase.ErrorFeedback, PartData.UId, tempType.Name);
          isValid = false;
          break;
        }
      }
      return isValid;
    }
  #endregion //Methods
  }
}
