/*
 * Checks each structural constant of a non-instance block declaration against the ident it refers
 * to, which is looked up through an ident manager registered for the duration of CheckRepair. For
 * every constant it compares cross-reference usages, display text, value and the same-named member
 * of the Constant section with the ident. Every mismatch is logged. In repair mode the constant,
 * the ident locations or the member is updated; otherwise Result is cleared. Member paths of
 * repaired constants collect in a set that is processed once after the loop. CheckRepair resets
 * all per-run state, so one instance can serve several declarations.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Siemens.Welrator.Lang.BlockInterface.Common;
  using Siemens.Welrator.Lang.BlockInterface.Core;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
  using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// Checks and repairs structural constants by comparing them with the corresponding idents.
  /// </summary>
  internal sealed class CheckRepairStructuralConstantsByIdent
  {
    /// <summary>
    /// The ident utility.
    /// </summary>
    private readonly IdentUtility m_IdentUtility = new IdentUtility();

    /// <summary>
    /// Buffers the remembered constant members.
    /// </summary>
    private IList<IMember> m_ConstantMember;

    /// <summary>
    /// The logger used for errors.
    /// </summary>
    private readonly IConsistencyLogger m_Logger;

    /// <summary>
    /// Buffers invalid member paths for which declared variables must be repaired.
    /// </summary>
    private readonly HashSet<string> m_InvalidMembers = new HashSet<string>();

    /// <summary>
    /// Used to handle version element creation.
    /// </summary>
    private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

    /// <summary>
    /// Initializes a new instance of the <see cref="CheckRepairStructuralConstantsByIdent"/> class.
    /// </summary>
    /// <param name="versionElementWorkflowHandler">Used to handle version element creation.</param>
    /// <param name="logger">The logger used for errors.</param>
    public CheckRepairStructuralConstantsByIdent(IVersionElementWorkflowHandler versionElementWorkflowHandler, IConsistencyLogger logger)
    {
      this.m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
      this.m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Gets or sets the declaration.
    /// </summary>
    private IDeclaration Declaration { get; set; }

    /// <summary>
    /// Gets or sets the structural constant manager.
    /// </summary>
    private IStructuralConstantManager StructuralConstantManager { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to repair issues.
    /// </summary>
    private bool Repair { get; set; }

    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    private bool Result { get; set; }

    /// <summary>
    /// Gets the constant member.
    /// Remark: The member RefCounter might be reset in ConstantMemberMembers so we have to remember members that are referenced by constants.
    /// </summary>
    private IEnumerable<IMember> ConstantMember
    {
      // Filled lazily on first access and set back to null at the start of each CheckRepair, so
      // the Constant section is read once per run. A missing section yields an empty list, so name
      // lookups just find nothing.
      get
      {
        if (this.m_ConstantMember == null)
        {
          IMemberContainer section = this.Declaration.CreateStructuralView().GetSection(Section.Constant);
          this.m_ConstantMember = section?.Children ?? (IList<IMember>)new List<IMember>();
        }

        return this.m_ConstantMember;
      }
    }

    /// <summary>
    /// Checks and repairs structural constants by comparing them with the corresponding idents.
    /// </summary>
    /// <param name="declaration">The block declaration.</param>
    /// <param name="repair">A value indicating whether to repair issues.</param>
    /// <returns>True if there are no issues otherwise false.</returns>
    public bool CheckRepair(IDeclaration declaration, bool repair)
    {
      this.Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
      if (this.Declaration.IsInstanceDB)
      {
        return true;
      }

      this.StructuralConstantManager = this.Declaration.StorageManager.StructuralConstantManager;
      // A declaration without constants is consistent by definition, so Result, Repair and the
      // buffers are left untouched.
      if (!this.StructuralConstantManager.HasConstants)
      {
        return true;
      }

      this.Repair = repair;
      this.Result = true;

      // Clear buffers from a previous declaration so stale member paths or cached members are not
      // applied to this one.
      this.m_InvalidMembers.Clear();
      this.m_ConstantMember = null;

      // The registration is disposed when the loop and the repair pass finish, including on the
      // return inside the block.
      using (var identManager = this.Declaration.RegisterIdentManager())
      {
        foreach (IStructuralConstant constant in this.StructuralConstantManager.Constants)
        {
          IIdent ident = identManager.Get(constant.RefId, false);
          if (ident == null)
          {
            // A constant whose ident cannot be found is logged and skipped without changing
            // Result.
            this.m_Logger.LogMissingIdent("structural constant " + constant.Display, constant.RefId);
            continue;
          }

          // Usages are checked before the validity test, so an invalid ident still gets its
          // cross-reference locations verified. Value and member checks run only for valid idents.
          this.CheckRepairUsages(constant, ident);
          if (this.m_IdentUtility.IsInvalid(ident))
          {
            continue;
          }

          this.CheckRepairValue(constant, ident);
          this.CheckRepairLocalMember(constant, ident);
        }

        // Deferred until all constants are processed; the HashSet ensures a member path shared by
        // several constants is handled only once.
        if (this.Repair)
        {
          this.UpdateInvalidMember();
        }

        return this.Result;
      }
    }

    /// <summary>
    /// Updates invalid member to trigger recalculation on demand.
    /// </summary>
    private void UpdateInvalidMember()
    {
      // The root part is marked dirty on every repair run, even when no member path was collected.
      this.Declaration.RootPart.SetDirty(true);
      var container = (IAddOnDataContainer)this.StructuralConstantManager;
      bool updated = false;
      foreach (string memberPath in this.m_InvalidMembers)
      {
        // Paths that no longer resolve to a Member are skipped.
        var member = container.FindMemberByPath(memberPath) as Member;
        if (member == null)
        {
          continue;
        }

        IXmlPartLine line = member.GetLine();
        // Notifies the line that owns the member, so dependent data is recalculated on demand.
        line.OnStructuralConstantChange(member, false);
        updated = true;
      }

      if (updated)
      {
        // A free version element is requested only if at least one line was notified.
        this.m_VersionElementWorkflowHandler.GetFreeVersionElement(this.Declaration.StorageManager, null, false);
      }
    }

    /// <summary>
    /// Only constants with local scope have a counterpart in the Constant section, matched by name;
    /// only the first match is checked.
    /// </summary>
    private void CheckRepairLocalMember(IStructuralConstant constant, IIdent ident)
    {
      if (!constant.HasLocalScope)
      {
        return;
      }

      IMember first = this.ConstantMember.FirstOrDefault(x => x.Name == ident.Name);
      if (first == null || this.HasSameValue(first.GetValue(ValueSource.Projection), ident))
      {
        return;
      }

      this.m_Logger.LogMemberInConstantSectionInconsistentWithIdent("Value", first.Name, first.GetValue(ValueSource.Projection), ident.GetNormalizedIntegerValue(), this.Repair);
      if (this.Repair)
      {
        // The member takes the ident's raw value, not the normalized integer that was logged.
        first.SetValue(ident.GetValue(), true);
        return;
      }

      this.Result = false;
    }

    private void CheckRepairValue(IStructuralConstant constant, IIdent ident)
    {
      bool hasSamePropertyValues = true;

      // Named-value constants display the ident's fully qualified name; other kinds use the
      // ident's plain display text.
      string identDisplay = constant.ConstantKind == ConstantKind.NamedValue ? ((IIdentDisplay)ident).GetFullyQualifiedName(true) : ident.GetDisplay();
      if (constant.Display != identDisplay)
      {
        this.m_Logger.LogStructConstantInconsistentWithIdent("Display", constant.Display, constant.RefId, constant.Display, identDisplay, this.Repair);
        hasSamePropertyValues = false;
      }

      // Values are compared only for integer constants. Both mismatches are logged before the
      // single repair below.
      if (ident.IsIntegerConstant(out _) && !this.HasSameValue(constant, ident))
      {
        this.m_Logger.LogStructConstantInconsistentWithIdent("Value", constant.Display, constant.RefId, constant.Value, ident.GetNormalizedIntegerValue(), this.Repair);
        hasSamePropertyValues = false;
      }

      if (hasSamePropertyValues)
      {
        return;
      }

      if (this.Repair)
      {
        // One UpdateFromIdent call fixes display and value together. Every usage's member path is
        // then queued so its line is refreshed later.
        constant.UpdateFromIdent();
        constant.Usages.ForEach(
          usage => { this.m_InvalidMembers.Add(usage.GetMemberPath()); });
        return;
      }

      this.Result = false;
    }

    /// <summary>
    /// Empty values on both sides count as equal; an empty value on only one side counts as
    /// different. For example, constant "" with ident "" gives true, while constant "5" with ident
    /// "" gives false.
    /// </summary>
    private bool HasSameValue(IStructuralConstant constant, IIdent ident)
    {
      string identValue = ident.GetValue();
      string constantValue = constant.Value;
      if (constantValue.IsNullOrEmpty())
      {
        return identValue.IsNullOrEmpty();
      }

      return !identValue.IsNullOrEmpty() && this.HasSameValue(constantValue, ident);
    }

    private bool HasSameValue(string constantValue, IIdent ident)
    {
      // A text match that differs only in letter case counts as equal without parsing.
      if (constantValue.Equals(ident.GetValue(), StringComparison.OrdinalIgnoreCase))
      {
        return true;
      }

      // Otherwise the constant text is parsed by the block's syntax check under the ident's
      // constant type. It counts as equal when the resulting init info equals the ident's, so
      // differently written forms of the same value are not reported.
      return this.Declaration.GetSyntaxCheck().InitValue(constantValue, ident.GetConstantType(), out IInitInfo initInfo, false) && initInfo != null && initInfo.Equals(ident.GetInitInfo());
    }

    private void CheckRepairUsages(IStructuralConstant constant, IIdent ident)
    {
      foreach (StructuralConstant.Usage usage in constant.Usages)
      {
        CrossRefLocation location = ident.GetXRefLocation(usage.UId);
        // A location with a different UId means the ident has no location for this usage.
        if (location.UId != usage.UId)
        {
          // Logged with the repair flag fixed to true, and Result is not cleared for a missing
          // location.
          this.m_Logger.LogMissingXRefLocation("structural constant", constant.RefId, usage.UId, usage.Path, true);
          if (this.Repair)
          {
            // The added location carries only the expected access kind and the usage UId; its
            // position fields are zero or empty.
            var newLocation = new CrossRefLocation(this.GetAccessKind(usage), 0, string.Empty, 0, 0, usage.UId, false);
            ident.AddLocation(newLocation);
          }
        }
        else
        {
          this.CheckRepairAccessKind(usage, ident, location);
        }
      }
    }

    private void CheckRepairAccessKind(StructuralConstant.Usage usage, IIdent ident, CrossRefLocation location)
    {
      var expectedAccessKind = this.GetAccessKind(usage);
      if (expectedAccessKind == location.AccessKind)
      {
        return;
      }

      // An existing location with the wrong access kind is corrected in place in repair mode;
      // otherwise Result is cleared.
      this.m_Logger.LogWrongXRefAccessKind("structural constant", ident.RefId, location.UId, usage.Path, this.Repair);
      if (this.Repair)
      {
        location.AccessKind = expectedAccessKind;
        ident.UpdateLocation(location);
      }
      else
      {
        this.Result = false;
      }
    }

    private CrossRefAccessKind GetAccessKind(StructuralConstant.Usage usage)
    {
      int partOrAttributeId = -1;
      // The usage path is the container's member path, one separator character, then a numeric id.
      string containerPath = this.StructuralConstantManager.GetMemberPath(usage.Path);
      if (!containerPath.IsNullOrEmpty())
      {
        // TryParse leaves 0 on failure, which maps to the plain value use below. For example,
        // container "A.B" with usage path "A.B.20" yields the substring "20", so the reference
        // kind is used; "A.B.7" yields the plain value use.
        int.TryParse(usage.Path.Substring(containerPath.Length + 1), out partOrAttributeId);
      }

      // The default of -1, used when no container path is found, also falls through to the plain
      // value use.
      if (partOrAttributeId != 20)
      {
        // StructuralConstant.Usage.klPartId = 20
        return CrossRefAccessKind.STRUCTURE_CONSTANT_VALUE_USE_LOC;
      }

      return CrossRefAccessKind.STRUCTURE_CONSTANT_REF_VALUE_USE_LOC;
    }
  }
}
