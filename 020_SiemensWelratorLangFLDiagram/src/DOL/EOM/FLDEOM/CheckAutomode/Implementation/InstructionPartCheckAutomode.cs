/*
 * Automode check for instruction parts, run from NetCheckAutomode.UpdateData. Like call parts,
 * instruction parts may not use automode at all, so the gate is never asked.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{
  internal class InstructionPartCheckAutomode : InstructionPartBaseCurrent, ICheckAutomode
  {

    #region Constructors
    public InstructionPartCheckAutomode(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    { }
    #endregion //Constructors

    #region Methods
    public bool CheckAutomode()
    {
      bool isValid = true;

      foreach (var tempType in PartData.TemplateTypes)
      {
        // The first Auto template type logs InvalidAutomodeUsage with the part's UId and that
        // type's name. The break keeps it to one error per part, and a part with no template types
        // counts as valid.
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
