using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.SoftwareBracket
{
  /// <summary>
  /// Defines the description of a running normal block
  /// </summary>
  [PublicUse]
  public sealed class SWBracketAddDescription
  {
    private readonly ICoreObject m_ItemCore;

    /// <summary>
    /// Creates an instance of the SWBracketAddDescription class.
    /// </summary>
    /// <param name="coreObject">the reference core of a running normal block</param>
    /// <returns>A new instance of the SWBracketAddDescription class from the specified reference core of a running normal block</returns>
    /// <exception cref="System.ArgumentNullException">The specified parameter equals null</exception>
    public static SWBracketAddDescription FromCoreObject(ICoreObject coreObject)
    {
      // The null check is done here, so the private constructor can assume a non-null core.
      if (coreObject == null) { throw new ArgumentNullException("coreObject"); }
      return new SWBracketAddDescription(coreObject);
    }

    /// <summary>
    /// Creates an instance of the SWBracketAddDescription class.
    /// </summary>
    /// <param name="iecplObject">An object which represents Iecpl-object</param>
    /// <returns>A new instance of the SWBracketAddDescription class from the specified object</returns>
    /// <exception cref="System.ArgumentNullException">The specified parameter equals null</exception>
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters.", Justification = "User:devuser1 Source: Reason:limit to such types")]
    public static SWBracketAddDescription FromObject(IIECPLObject iecplObject)
    {
      if (iecplObject == null) { throw new ArgumentNullException("iecplObject"); }
      // A null CoreObject on the IEC-PL object is caught by FromCoreObject's check.
      return FromCoreObject(iecplObject.CoreObject);
    }

    /// <summary>
    /// Creates an instance of the SWBracketAddDescription class.
    /// </summary>
    private SWBracketAddDescription(ICoreObject itemCore)
    {
      this.m_ItemCore = itemCore;
    }

    /// <summary>
    /// Gets the reference core of the running normal block.
    /// </summary>
    internal ICoreObject ItemCore
    {
      get
      {
        return m_ItemCore;
      }
    }
  }
}
