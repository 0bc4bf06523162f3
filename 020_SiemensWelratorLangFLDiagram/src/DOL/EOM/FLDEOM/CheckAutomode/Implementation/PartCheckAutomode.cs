using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{

  /// <summary>
  /// Class that implements the IPartBase
  /// It used as the ConcreteDecorator in the Decorator pattern
  /// </summary>
  internal class PartCheckAutomode :
    PartBaseCurrent, ICheckAutomode
  {
    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="netBase">Holdes all data for the net</param>
    /// <param name="createPartExchangeToDecorate">Methode that creates a part</param>
    public PartCheckAutomode(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
      : base(netBase, createPartExchangeToDecorate)
    { }
    #endregion //Constructors

    #region Properties
    /// <summary>
    /// Get the instance of IGateSupportsAutomode
    /// </summary>
    private IGateSupportsAutomode GateSupportsAutoModeInstance
    {
      get
      {
        // The cast assumes this part was created by FactoryCheckAutomode for a NetCheckAutomode.
        // Any other net type throws InvalidCastException.
        return ((NetCheckAutomode)this.NetBase).GateSupportsAutomode;
      }
    }
    #endregion //Properties

    #region Methods
    /// <summary>
    /// Check if instance is a DB- or interface block
    /// </summary>
    /// <returns>true, if one of them</returns>
    private bool GateSupportsAutomode()
    {
      // The decision belongs entirely to the injected IGateSupportsAutomode. It is called once per
      // automatic template type found before the loop breaks, which in practice means once.
      return GateSupportsAutoModeInstance.GateSupportsAutomode(PartData.Gate);
    }

    /// <summary>
    /// Shared by all three part kinds so the error kind and its extra info stay the same. Only the
    /// part UId and template type name are filled in, and every other field is null.
    /// </summary>
    public static void LogInvalidAutomodeUsageError(IErrorFeedback errorFeedback, int? partUId, string templateTypeName)
    {
      errorFeedback.LogPartError(ErrorKind.InvalidAutomodeUsage,
        ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, partUId, null, null, null, null, null, null, null, null,
          templateTypeName, (TemplateType?)null, null));
    }
    
    public bool CheckAutomode()
    {
      bool isValid = true;

      foreach (var tempType in PartData.TemplateTypes)
      {
        // The gate is only asked when the type is automatic. A part with no template types is
        // always valid.
        if (tempType.Auto && !GateSupportsAutomode())
        {
          PartCheckAutomode.LogInvalidAutomodeUsageError(NetBase.ErrorFeedback, PartData.UId, tempType.Name);
          isValid = false;
          // A single error per part, even if several template types are automatic.
          break;
        }
      }
      return isValid;
    }
    
    #endregion //Methods
  }
}
