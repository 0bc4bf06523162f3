using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// Writes values to controller operands once, unlike forcing. Call Init first and dispose the
  /// handler when finished. A true result only means the modify job was scheduled; the result comes
  /// later through the handler. The single-argument ModifyToValue overloads write the operand's
  /// SuggestedValue, while the string overloads take an explicit constant or predefined value.
  /// </summary>
  public interface IModifyHandler : IDisposable
  {
    /// <summary>
    /// Holds the controller target this handler works on, as set up by Init.
    /// </summary>
    ICoreObject ControllerTarget { get; }

    /// <summary>
    /// Initializes the specified core object.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>  <c>true</c> if [is init done] [the specified core object]; otherwise, <c>false</c></returns>
    bool Init(ICoreObject coreObject);

    /// <summary>
    /// Determines whether the specified operand can be modified.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be modified; otherwise, <c>false</c></returns>
    bool CanModify(IOperand operand);

    /// <summary>
    /// Determines whether the specified operand can be modified.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be modified; otherwise, <c>false</c></returns>
    bool CanModify(IBLTag operand);

    /// <summary>
    /// Determines whether the specified operand can be modified.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <returns>   <c>true</c> if the specified operand can be modified; otherwise, <c>false</c></returns>
    bool CanModify(string operand);

    /// <summary>
    /// Modifies to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToZero(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToZero(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to zero (<c>false</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to zero scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToZero(string operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to one scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToOne(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to one scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToOne(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to one (<c>true</c>).
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify to one scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToOne(string operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to value.
    /// new value : operand.SuggestedValue
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify job was scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToValue(IOperand operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to value.
    /// new value : operand.SuggestedValue
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify job was scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToValue(IBLTag operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to value.
    /// new value : operand.SuggestedValue
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify job was scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToValue(string operand, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to value.
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="constant">The constant.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify job was scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToValue(string operand, string constant, JobResultHandler jobResultAsync);

    /// <summary>
    /// Modifies to value with suggested value.
    /// new value : variable
    /// </summary>
    /// <param name="operand">The operand.</param>
    /// <param name="predefinedValue">The predefined value.</param>
    /// <param name="jobResultAsync">Async result handler</param>
    /// <returns>
    /// <c>true</c> if the modify job was scheduled; otherwise <c>false</c>.
    /// </returns>
    bool ModifyToValueWithSuggestedValue(string operand, string predefinedValue, JobResultHandler jobResultAsync);
  }
}
