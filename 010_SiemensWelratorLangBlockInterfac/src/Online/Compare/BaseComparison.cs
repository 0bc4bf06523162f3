using System.Collections.Generic;
using Siemens.Automation.Basics;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
  /// <summary>
  /// the default implementation for wrappers
  /// </summary>
  internal abstract class BaseComparison : IBaseComparison
  {
    /// <summary>
    /// the default implementation for wrappers
    /// </summary>
    /// <param name="options">Options for the comparison</param>
    protected BaseComparison(NameObjectCollection options)
    {
      // This collection is shared with the caller, and changes to Options are seen by both.
      this.Options = options;
    }

    /// <summary>
    ///  Error instance, in case of an error
    /// </summary>
    public IReportable SubConflictReporter { get { return this.ConflictReporter; } }

    /// <summary>
    /// Byte indicating the type of error occured
    /// </summary>
    internal Reporter.ConflictType Conflict { get; set; }

    /// <summary>
    /// Has reported any error or warning
    /// </summary>
    public bool HasSubConflict { get { return (int)this.Conflict > 0; } }


    /// <summary>
    /// A minor conflict is the same as any conflict being set.
    /// </summary>
    public bool IsMinorConflict { get { return this.HasSubConflict; } }

    /// <summary>
    /// Options list
    /// </summary>
    public NameObjectCollection Options { get; set; }

    /// <summary>
    /// Determines if the comparison object has the specified option
    /// </summary>
    /// <param name="optionName">Name of the option to check for</param>
    /// <returns>Returns true if the comparison object has the specified option</returns>
    public bool HasOption(string optionName)
    {
      // An option counts as present when its value is not null, whatever that value is.
      return this.Options[optionName] != null;
    }

    /// <summary>
    /// wrapper child instances
    /// </summary>
    public abstract List<IBaseComparison> Children { get; }

    /// <summary>
    /// Reporter Instance
    /// </summary>
    public IReportable ConflictReporter { get { return new Reporter(this); } }

    /// <summary>
    /// Returns List of Differences
    /// </summary>
    public List<ResultEntry> ChildrenResults { get; set; }

    /// <summary>
    /// indicates if any child has errors or warnings conflict set
    /// </summary>
    public bool HasChildrenConflict
    {
      get
      {
        // Tests the Children flag with a mask, so other flags may be set at the same time.
        return this.IsConflictSet(Reporter.ConflictType.Children);
      }
    }

    /// <summary>
    /// indicates if just the children needs to be checked.
    /// </summary>
    public bool HasJustChildrenConflict
    {
      get
      {
        // True only when Children is the only flag set.
        return this.Conflict == Reporter.ConflictType.Children;
      }
    }

    /// <summary>
    /// indicates if this is a child
    /// </summary>
    public virtual bool IsChild
    {
      get
      {
        return false;
      }
    }


    /// <summary>
    /// adds a comparison as children to this comparison
    /// </summary>
    /// <param name="comparison"></param>
    /// <returns></returns>
    public virtual bool AddChild(IBaseComparison comparison)
    {
      return false;
    }

    /// <summary>
    /// compares the children and sets the Children conflict if they didn't match
    /// </summary>
    /// <param name="rhs">the comparison to compare to</param>
    internal virtual void CheckChildren(BaseComparison rhs)
    {
      // Children are compared by the callers, and any call to this method fails on purpose.
      throw new System.InvalidOperationException("it is not allowed to CheckChildren anymore, childrens are checked extern.");
    }

    /// <summary>
    /// indicates if a conflict is set
    /// </summary>
    /// <param name="value">conflict id</param>
    /// <returns>true if conflict is set</returns>
    internal bool IsConflictSet(Reporter.ConflictType value)
    {
      return ((this.Conflict & value) == value);
    }

    /// <summary>
    /// sets a conflict
    /// </summary>
    /// <param name="value">conflict id to set</param>
    /// <returns>the set conflict value</returns>
    internal Reporter.ConflictType SetConflict(Reporter.ConflictType value)
    {
      // Conflict flags are OR-combined and never cleared here. Callers reset them by assigning
      // Conflict.
      this.Conflict |= value;
      // Returns the value it was given, not the combined flags, so a call can be nested as in
      // this.SetConflict(other.SetConflict(x)).
      return value;
    }

    /// <summary>
    /// Indicates if comparison is equal to the passed one. Empty list means equal. null or elements within list means not equal.
    /// </summary>
    /// <param name="evaluateTo">IBaseComparison to compare with</param>
    /// <param name="classicOnline">Compare in classic online mode?</param>
    /// <returns></returns>
    public abstract bool Equivalent(IBaseComparison evaluateTo, bool classicOnline);

    /// <summary>
    /// A unique identifier.
    /// </summary>
    public abstract object UniqueIdentifier { get; }
  }
}
