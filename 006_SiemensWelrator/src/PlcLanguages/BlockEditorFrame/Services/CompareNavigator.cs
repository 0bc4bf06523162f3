using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  /// <summary>
  /// Abstract base class for navigators used by the compare result, ordered by their sort value.
  /// </summary>
  public abstract class CompareNavigator : ILocationNavigator, IComparable
  {
    /// <summary>
    /// Raised when the navigator has changed.
    /// </summary>
    public event EventHandler Changed;

    /// <summary>
    /// Gets the text describing the navigation location.
    /// </summary>
    public abstract MultiLanguageString LocationText { get; }

    /// <summary>
    /// Gets whether the navigation is possible.
    /// </summary>
    public virtual bool CanGoto
    {
      get { return true; }
    }

    /// <summary>
    /// Gets the value used to order the navigators.
    /// </summary>
    protected virtual int SortValue
    {
      get { return 10000; }
    }

    /// <summary>
    /// Navigates to the location of the given message.
    /// </summary>
    /// <param name="info">The message cell.</param>
    public abstract void Goto(IMessageCell info);

    bool ILocationNavigator.CanGoto(IWorkingContext wc)
    {
      return CanGoto;
    }

    /// <summary>
    /// Navigates to the location of the given message.
    /// </summary>
    /// <param name="wc">The working context.</param>
    /// <param name="info">The message cell.</param>
    public void Goto(IWorkingContext wc, IMessageCell info)
    {
      Goto(info);
    }

    /// <inheritdoc/>
    public virtual int CompareTo(object obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException("obj");
      }

      var otherNavigator = obj as CompareNavigator;
      if (otherNavigator != null)
      {
        // Subtraction is exact for small sort values such as 10000 and 20000, but it can overflow
        // if an override returns values near int limits.
        return SortValue - otherNavigator.SortValue;
      }

      // Comparing a navigator with a non-navigator gives a result whose sign is not the reverse of
      // what CompareTo on the other object would give.
      return obj.GetType().FullName.CompareTo(GetType().FullName);
    }

    /// <summary>
    /// Raises the <see cref="Changed"/> event.
    /// </summary>
    protected virtual void OnChanged()
    {
      // The null check avoids a NullReferenceException when there are no subscribers.
      if (Changed != null)
      {
        Changed(this, EventArgs.Empty);
      }
    }
  }
}
