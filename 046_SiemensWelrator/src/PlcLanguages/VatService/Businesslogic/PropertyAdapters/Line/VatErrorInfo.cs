using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Holds the result of the value validation
  /// </summary>
  internal class VatErrorInfo : IVatErrorInfo
  {
    /// <summary>
    /// Gets or sets the error state
    /// </summary>
    public ErrorState ErrorState
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the error description
    /// </summary>
    public MultiLanguageString ErrorDescription
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the error state id, which uniquely represents the error state
    /// </summary>
    public long ErrorStateId
    {
      get;
      private set;
    }

    /// <summary>
    /// Creates an instance of the <see cref="VatErrorInfo"/> class.
    /// </summary>
    /// <param name="errorState"></param>
    /// <param name="errorDescription"></param>
    /// <param name="errorStateId"></param>
    public VatErrorInfo(ErrorState errorState, MultiLanguageString errorDescription, long errorStateId)
    {
      // All three values are set only here, so an instance never changes after it is created.
      this.ErrorState = errorState;
      this.ErrorDescription = errorDescription;
      this.ErrorStateId = errorStateId;
    }
  }
}
