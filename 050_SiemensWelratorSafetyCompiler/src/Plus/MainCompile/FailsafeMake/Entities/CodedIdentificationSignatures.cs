/*
 * Keeps one coded identification value per data member and checks that repeated calculations
 * agree. The first store adds the value, and a later store of the same value changes nothing. A
 * different value throws FailsafeException, for example storing 5 and then 7 for one member,
 * naming the member and both values.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationSignatures : ICodedIdentificationSignatures
  {
    /// <summary>
    /// Returned as a writable dictionary, so writes made directly through it bypass the consistency
    /// check in StoreCodedIdentification.
    /// </summary>
    public IDictionary<ICompileInterfaceMember, uint> StoredCodedIdentificationSignatures
    {
      get;
    }

    #region Construction

    public CodedIdentificationSignatures()
    {
      StoredCodedIdentificationSignatures = new Dictionary<ICompileInterfaceMember, uint>();
    }

    #endregion // Construction

    #region Public methods

    public void StoreCodedIdentification(ICompileInterfaceMember member, uint identification)
    {
      if (member == null)
      {
        throw new ArgumentNullException(nameof(member));
      }

      if (!StoredCodedIdentificationSignatures.ContainsKey(member))
      {
        StoredCodedIdentificationSignatures.Add(member, identification);
        return;
      }

      if (StoredCodedIdentificationSignatures[member] != identification)
      {
        throw new FailsafeException(
          $"The coded identification calculation yielded different results for the same data member {member.Name}. => ({StoredCodedIdentificationSignatures[member]} != {identification})");
      }
    }

    #endregion // Public methods
  }
}
