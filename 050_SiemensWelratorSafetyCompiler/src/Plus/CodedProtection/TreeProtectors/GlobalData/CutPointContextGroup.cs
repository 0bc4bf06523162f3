/*
 * Marks a group as ICutPointContextGroup and adds no members. Storing of elements and identifiers
 * is left entirely to GlobalContextGroupBase.
 */
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;


namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class CutPointContextGroup : GlobalContextGroupBase, ICutPointContextGroup
  {
    /// <summary>
    /// The group type comes before the identifiers here, which is the reverse of the base
    /// constructor's order.
    /// </summary>
    public CutPointContextGroup(ICallAndAccessTreeFactory callAndAccessTreeFactory, GlobalContextGroupType globalContextGroupType, IEnumerable<GlobalContextGroupIdentifier> identifiers) 
      : base(callAndAccessTreeFactory, identifiers, globalContextGroupType)
    {
    }
  }
}
