using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox.Tia.Toolbox
{
  /// <summary>
  /// Every class referencing a CoreObj or required to have a CoreObj (e.g. for Lazy DataBinding, will inherit this)
  /// Provides basic a reference to a CoreObj and getter and setter functions to access it.
  /// </summary>
  public interface ICoreObjectWrapper
  {
    /// <summary>
    /// CoreObj getter/setter.
    /// </summary>
    ICoreObject CoreObj
    {
      get;
      set;
    }

    /// <summary>
    /// Returns the working context.
    /// </summary>
    IWorkingContext GetWorkingContext();
  }

  /// <summary>
  /// Every class referencing a CoreObj or required to have a CoreObj (e.g. for Lazy DataBinding, will inherit this)
  /// Provides basic a reference to a CoreObj and getter and setter functions to access it.
  /// </summary>
  public class CoreObjectWrapper : ICoreObjectWrapper
  {
    private ICoreObject m_CoreObject;

    internal CoreObjectWrapper(ICoreObject coreObject)
    {
      // A null core object is accepted; GetWorkingContext then fails when called.
      m_CoreObject = coreObject;
    }

    ICoreObject ICoreObjectWrapper.CoreObj
    {
      get { return m_CoreObject; }
      // The object can be replaced through the interface, so GetWorkingContext always uses the
      // current one.
      set { m_CoreObject = value; }
    }

    /// <summary>
    /// Returns working context.
    /// </summary>
    public virtual IWorkingContext GetWorkingContext()
    {
      return m_CoreObject.GetWorkingContext();
    }
  }
}
