/*
 * Holds the name, scope, reference id, failsafe flag, dependency ids, state, cross-reference
 * locations and storage identifier of one ident while it is being built, and is the root that the
 * other temporary data classes here extend. Each derived constructor takes an instance of its base
 * type and copies that instance's values up the chain, so a full object is assembled one layer at
 * a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempIdentData
  {
    #region public fields

    public string Name { get; set; }

    public OperandScope Scope { get; set; }

    public int RefId { get; set; }

    public bool Failsafe { get; set; }

    public IList<int> IdentDependencies { get; set; }

    public IdentStates IdentState { get; set; } 

    public bool Used { get; set; }

    public IEnumerable<CrossRefLocation> XRefLocationsEnumerable { get; set; }

    /// <summary>
    /// Returns the instance itself typed as TempIdentData, which derived constructors pass on when
    /// they copy the base values.
    /// </summary>
    internal TempIdentData TmpIdentData
    {
      get { return this;}
    }

    public StorageIdentifier StorageId { get; set; }
    #endregion // end of fields

    #region public properties
    /// <summary>
    /// Every read throws an IdentManagerException.
    /// </summary>
    public ICoreObject CoreObject
    {
      get
      {
        throw new Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException("This property must not be used !");
      }
    }
    #endregion // end of properties

    #region public functions
    public void ResetToDefaultValues()
    {
      throw new Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException("This property must not be used !");
    }
    #endregion // end of functions

    #region internal constructors

    internal TempIdentData(
      string name, OperandScope scope,
      int refId, bool failsafe, IList<int> identDependencies, 
      IdentStates identState,
      IEnumerable<CrossRefLocation> xRefLocations,
      StorageIdentifier storageId = null)
    {
      Name = name;
      Scope = scope;
      RefId = refId;
      Failsafe = failsafe;
      Used = false;
      // A null dependency list, null locations and a null storage id are replaced by an empty
      // list, an empty sequence and a new StorageIdentifier, so these three properties start
      // non-null.
      IdentDependencies = identDependencies ?? new List<int>();
      IdentState = identState;
      XRefLocationsEnumerable = xRefLocations ?? Enumerable.Empty<CrossRefLocation>();
      StorageId = storageId ?? new StorageIdentifier();
    }
    /// <summary>
    /// Gives no dependencies, no cross-reference locations and a new StorageIdentifier, and the
    /// state defaults to default(IdentStates).
    /// </summary>
    internal TempIdentData(
      string name, OperandScope scope,
      int refId, bool failsafe,
      IdentStates @is = default(IdentStates))
      : this(name, scope, refId, failsafe, new List<int>(), @is, null) { }
    #endregion // end of constructors

  }
}
