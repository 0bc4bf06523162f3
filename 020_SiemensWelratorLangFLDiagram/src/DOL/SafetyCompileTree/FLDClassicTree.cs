/*
 * Turns the diagram content of a compile unit into a classic compile tree and returns its root
 * node. TryGetClassicRootNode drives the steps in order: it checks the language, starts the ident
 * manager's compile procedures if needed, reads the net from the compile unit's XML, converts
 * FbdCoFc to Fbd on plus PLCs, refreshes compiler settings, deletes reference wires left without
 * an ident at line-out connections, and then builds the tree. The tree is built in plus or classic
 * form, with a further AWL conversion for MC7 targets when needed. All collaborators come from the
 * one dependency object passed to Create. FreeAllocatedNativeTemps later releases temporaries held
 * by a tree built this way.
 */
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree
{
  using System.Linq;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
  using Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree.Tree;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

  /// <summary>
  /// create a classic FLD Tree from FLD diagram (safe)
  /// </summary>
  internal class FLDClassicTree : IFLDClassicTreeInternal
  {
    /// <summary>
    /// Supplies every collaborator; the helper properties below read it on each access, so this
    /// class caches nothing itself.
    /// </summary>
    private readonly IFLDClassicTreeDependency m_Dependency;

    /// <summary>
    /// Private, so instances come only from Create; a null dependency is rejected here so later
    /// property reads cannot fail on it.
    /// </summary>
    private FLDClassicTree(IFLDClassicTreeDependency dependency)
    {
      if (dependency == null)
      {
        throw new ArgumentNullException(nameof(dependency));
      }

      m_Dependency = dependency;
    }

    #region helper

    private IBlock Parent
    {
      get
      {
        return m_Dependency.Parent;
      }
    }
    private IIdentManager IdentManager
    {
      get
      {
        return m_Dependency.IdentManager;
      }
    }
    private IIECPLBlockCompiler BlockCompiler
    {
      get
      {
        return m_Dependency.BlockCompiler;
      }
    }
    private bool IsPlusPLC
    {
      get
      {
        return m_Dependency.IsPlusPLC;
      }
    }
    #endregion

    public static IFLDClassicTreeInternal Create(IFLDClassicTreeDependency dependency)
    {
      return new FLDClassicTree(dependency);
    }

    /// <summary>
    /// Only the Root is returned; FreeAllocatedNativeTemps later reaches the tree again through the
    /// root's Tree property.
    /// </summary>
    private IClassicNode GetClassicRootNode(IFLDFldToTree fldToTree)
    {
      return ClassicTree.Create(fldToTree).Root;
    }

    /// <summary>
    /// Gets a fresh converter from the net and converts it in one of two modes chosen by PLC kind.
    /// Any failing step returns false, with fldToTree still set to the partly converted object,
    /// which the caller discards. For MC7 targets a second AWL conversion runs only when the
    /// converter reports it is needed; other targets stop after the first conversion.
    /// </summary>
    private bool TryCreateClassicTree(IFLDNet net, out IFLDFldToTree fldToTree)
    {
      fldToTree = net.AccessHelper.GetNewFldToTree();
      if (IsPlusPLC)
      {
        // Converts the FLD Net to compile tree
        if (!fldToTree.ToPlusCompileTree())
        {
          return false;
        }
      }
      else
      {
        // Converts the FLD Net to classic compile tree
        if (!fldToTree.ToCompileTree())
        {
          return false;
        }
      }
      if (m_Dependency.GetTargetType(net) == TargetType.MC7)
      {
        // Specifies an AWL-type compilation tree
        if (fldToTree.NeedsSpecialAwlCompileTree())
        {
          if (!fldToTree.ConvertToAwlCompileTree())
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Returns false when the compile unit offers no block compiler service, which aborts tree
    /// building; otherwise settings are refreshed from the parent block before the net is
    /// converted.
    /// </summary>
    private bool TryInitCompilerSettings()
    {
      if (BlockCompiler == null)
      {
        return false;
      }
      BlockCompiler.UpdateCompilerSettings(Parent);
      return true;
    }

    /// <summary>
    /// Skips setup when compile procedures are already running, so repeated or nested calls do not
    /// initialise them again.
    /// </summary>
    private void InitNativeHeap()
    {
      if (!IdentManager.InsideCompileProcedures)
     {
      // Initializes the memory
      IdentManager.DoPreCompileProcedures();
     }
    }

    /// <summary>
    /// A Logical Wiring Operator "=" can't be at an instruction lineout at a AWL.
    /// The copy order can be present, when a corresponding block reference is not available.
    /// These situation can occur while moving elements of net by cut & paste.
    /// Then remove those wires with that connections.
    /// </summary>
    private void FixWireConnectionInconsistency(IFLDNet net)
    {
      // Only instructions whose EN attribute is false are examined; instructions with EN are left
      // untouched.
      foreach (IFLDInstructionPart instructionPart in GetInstructionWithoutEnEno(net))
      {
        IFLDReference lineOutReference;

        if (!IsEmptyReferenceAtLineOutConnection(instructionPart, out lineOutReference))
        {
          continue;
        }

        if (lineOutReference != null)
        {
          // The wire is deleted first, then the reference it led to.
          lineOutReference.Wire.WireBuilder.Delete(true, true);
          lineOutReference.ReferenceBuilder.Delete(true, true);
        }
      }
    }

    /// <summary>
    /// Returns true only when the part has a line-out connection that is a short wire to a
    /// reference the connection does not permit, and the first reference on that wire has no ident.
    /// lineOutReference is set whenever a reference was found, even when the result is false
    /// because the reference has an ident.
    /// </summary>
    private bool IsEmptyReferenceAtLineOutConnection(IFLDInstructionPart part, out IFLDReference lineOutReference)
    {
      lineOutReference = null;
      IFLDPartConnection lineOutConnection;

      if (!part.AccessHelper.TryGetLineOutConnection(out lineOutConnection))
      {
        return false;
      }

      if (!IsReferenceAtLineOutConnection(lineOutConnection))
      {
        return false;
      }

      lineOutReference = lineOutConnection.Wire.AccessHelper.GetReferences().FirstOrDefault();

      return lineOutReference != null && lineOutReference.Ident == null;
    }

    /// <summary>
    /// All three conditions must hold: the current wiring is a short wire, it connects part to
    /// reference, and the connection's allowed kinds exclude part-to-reference. For example, a
    /// short wire to a reference gives true on a connection whose possibilities lack
    /// PartToReference and false on one that allows it.
    /// </summary>
    private static bool IsReferenceAtLineOutConnection(IFLDPartConnection lineOutConnection)
    {
      PartConnectedWiringKind connectedWiringKind = lineOutConnection.AccessHelper.ConnectionWiringInfo.ConnectedWiringKind;
      PartConnectedWiringState state = lineOutConnection.AccessHelper.ConnectionWiringInfo.ConnectedWiringState;
      PartConnectionWiringKind possiblityKind = lineOutConnection.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringKind;

      return state == PartConnectedWiringState.ShortWire &&
             connectedWiringKind.HasFlag(PartConnectedWiringKind.PartToReference) &&
             !possiblityKind.HasFlag(PartConnectionWiringKind.PartToReference);
    }

    /// <summary>
    /// Null entries and parts that are not instruction parts are filtered out before EN is read, so
    /// the EN check never sees null.
    /// </summary>
    private static IEnumerable<IFLDInstructionPart> GetInstructionWithoutEnEno(IFLDNet net)
    {
      return net.Parts.Values.Where(a => a?.AsInstructionPart != null).Select(a => a.AsInstructionPart).
        Where(a => a.PartAttributes.EN == false);
    }

    #region IFLDFLDToCompileTree

    public bool TryGetClassicRootNode(out IClassicNode root)
    {
      root = null;

      // Compile units that are not FLD are refused with false and a null root before any
      // initialisation runs.
      if (!(m_Dependency.CompileUnitLanguage.IsAnyFLD()))
      {
        return false;
      }

      InitNativeHeap();

      IFLDNet net = m_Dependency.GetNewFLDNetInstance();
      // On unreadable XML a message is logged and no tree is built.
      if (net.Serialization.TryReadXmlFromCompileUnit().Error == true)
      {
        net.Serialization.LogMessageForInvalidXml();
        return false;
      }

      // An empty net counts as success but leaves root null, so callers must check root as well as
      // the return value.
      if (net.AccessHelper.IsEmpty())
      {
        return true;
      }
      // The conversion changes the net in place before settings and tree building see it.
      if (IsPlusPLC && (net.Language == ProgrammingLanguage.FbdCoFc))
      {
        net.Convert(ProgrammingLanguage.Fbd, IsPlusPLC);
      }
      if (!TryInitCompilerSettings())
      {
        return false;
      }

      // Runs before conversion, so the deleted wires never reach the compile tree.
      FixWireConnectionInconsistency(net);

      IFLDFldToTree fldToTree;
      if (!TryCreateClassicTree(net, out fldToTree))
      {
        return false;
      }

      root = GetClassicRootNode(fldToTree);

      // Also false when tree creation yields no root.
      return root != null;
    }

    /// <summary>
    /// Throws for a null root, and the cast throws if root does not implement IClassicNodeInternal;
    /// when the node has no Tree nothing is freed. lastStatementUsingTemps is passed on unchanged
    /// and defaults to null.
    /// </summary>
    public void FreeAllocatedNativeTemps(IClassicNode root, IPlusStatement lastStatementUsingTemps = null)
    {
      if (root == null)
      {
        throw new ArgumentNullException(nameof(root));
      }
      ((IClassicNodeInternal)root).Tree?.FreeAllocatedNativeTemps(lastStatementUsingTemps);
    }

    #endregion

  }
}
