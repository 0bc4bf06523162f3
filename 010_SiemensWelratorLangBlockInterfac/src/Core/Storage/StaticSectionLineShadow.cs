/*
 * Serves a Static-section line fixed to a single XmlDBPart. That part is both its containing part
 * and its children part, and it is never replaced when the structure changes.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLCore;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  internal sealed class StaticSectionLineShadow : XmlPartLine
  {
    private readonly XmlDBPart m_XmlDbPart;

    public StaticSectionLineShadow(XmlDBPart xmlDbPart)
      : base((IXmlStructuralPartBase) xmlDbPart, 5u, Section.Static, 0)
    {
      this.m_XmlDbPart = xmlDbPart;
    }

    public override IXmlStructuralPartBase ChildrenPart
    {
      get
      {
        return (IXmlStructuralPartBase) this.m_XmlDbPart;
      }
    }
  }
}
