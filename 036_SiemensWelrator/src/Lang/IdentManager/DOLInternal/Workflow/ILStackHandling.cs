using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
/// <summary>
/// Internal L Stack Handling for StatementList (IL).
/// </summary>
public interface ILStackHandling
{
    /// <summary>
    /// Updates LStackMax.
    /// </summary>
    [ReaderMode_NoAllowed]
    void RefreshMaxLStack();

    /// <summary>
    /// Go to initial Lstack level.
    /// </summary>
    /// <param name="refreshLStack">Specifies whether the L stack should be calculated too.</param>
    [ReaderMode_NoAllowed]
    void LStackReset(bool refreshLStack);

    /// <summary>
    /// Gets actual Lstack size.
    /// </summary>
    /// <returns>The value of the actual Lstack size.</returns>
    [ReaderMode_CallAllowed]
    long GetCurrentClassicLStack();

    /// <summary>
    /// Gets max Lstack size.
    /// </summary>
    /// <returns>The value of Max-Lstack.</returns>
    [ReaderMode_CallAllowed]
    long GetMaxClassicLStack();

    /// <summary>
    /// Gets max type safe L stack size.
    /// </summary>
    /// <returns>The max type safe L stack value.</returns>
    [ReaderMode_CallAllowed]
    long GetMaxTypeSafeLStack();

    /// <summary>
    /// Removes FBit and sets max value of L stack.
    /// </summary>
    [ReaderMode_NoAllowed]
    void ResetLStackToInit();

    /// <summary>
    /// Suspend L stack accounting for user commands.
    /// </summary>
    [ReaderMode_NoAllowed]
    void SuspendLStackAccountingForUser();

    /// <summary>
    /// Resume to account L stack for user commands.
    /// </summary>
    [ReaderMode_NoAllowed]
    void ResumeLStackAccountingForUser();

    /// <summary>
    /// This will setup the value for starting point of LStack
    /// </summary> 
    [ReaderMode_ReadAllowed]
    long ClassicLStackInitSize { get; set; }

    /// <summary>
    /// This will setup the value for starting point of LStack
    /// </summary>
    [ReaderMode_ReadAllowed]
    long TypeSafeLStackInitSize { get; set; }
}
