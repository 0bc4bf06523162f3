/*
 * Serves a Static-section line whose child part follows the declaration's current root part. The
 * constructor records the declaration's StructureChangeVersion. Each read of ChildrenPart compares
 * that version with the current one. On a mismatch, the line stores the new version and takes the
 * declaration's present RootPart as its ContainingPart, so the line keeps working after a
 * structure change.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLCore;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces.Types;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces.Values;
using Siemens.Welrator.Lang.NamedValueTypes.Internal.Values;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal.Values;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Symbols;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  internal sealed class StaticSectionLine : XmlPartLine
  {
    private readonly IDeclaration m_Declaration;
    private ushort m_Version;

    public StaticSectionLine(IDeclaration decl)
      : base((IXmlStructuralPartBase) decl.RootPart, 5u, Section.Static, 0)
    {
      this.m_Declaration = decl;
      this.m_Version = decl.StructureChangeVersion;
    }

    public override IXmlStructuralPartBase ChildrenPart
    {
      get
      {
        // For example, a line built at version 3 that is read after a change to 4 stores 4 and
        // swaps the part. Further reads at version 4 return the cached part.
        if ((int) this.m_Version != (int) this.m_Declaration.StructureChangeVersion)
        {
          this.m_Version = this.m_Declaration.StructureChangeVersion;
          this.ContainingPart = this.m_Declaration.RootPart;
        }
        return this.ContainingPart;
      }
    }
  }
}
