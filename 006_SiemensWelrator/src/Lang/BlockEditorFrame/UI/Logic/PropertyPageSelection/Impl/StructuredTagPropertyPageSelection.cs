/*
 * Gives a member property page selection the extra ability to supply the structured tag behind a
 * tag access. The tag is resolved lazily on the first request for the IBLTag service. The lookup
 * first checks that the access is valid, not deleted and indexed. It then takes the base tag from
 * the access's tag reference, climbs from that tag's structure item to its root, and searches the
 * root by the member's access path. Any step that finds nothing ends the lookup with null. This
 * selection offers no project texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IWorkingContextProvider=Siemens.Automation.Basics.IWorkingContextProvider;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
  internal sealed class StructuredTagPropertyPageSelection : MemberPropertyPageSelection
  {
    private readonly Lazy<IBLTag> m_LazyStructuredTag;

    private StructuredTagPropertyPageSelection(IStructuredTagAccess structuredTagAccess, IMember member,
      IWorkingContextProvider workingContextProvider) : base(member, workingContextProvider)
    {
      if (structuredTagAccess == null)
      {
        throw new ArgumentNullException(nameof(structuredTagAccess));
      }

      // Lazy defers the lookup until IBLTag is first requested. After that, it keeps the result,
      // including a null one, for the life of this selection.
      m_LazyStructuredTag = new Lazy<IBLTag>(() => TryGetStructuredTagFromIdent(structuredTagAccess));
    }

    /// <summary>
    /// The constructor is private, so instances are created only through this factory, which
    /// returns the interface type.
    /// </summary>
    internal static IPropertyPageSelection Create(IStructuredTagAccess structuredTagAccess, IMember member,
      IWorkingContextProvider workingContextProvider)
    {
      return new StructuredTagPropertyPageSelection(structuredTagAccess, member, workingContextProvider);
    }

    public override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IBLTag))
      {
        return m_LazyStructuredTag.Value;
      }

      return base.GetService(serviceType);
    }

    protected override IEnumerable<IBrowsable> GetProjectTextBrowsable()
    {
      return Enumerable.Empty<IBrowsable>();
    }

    private static IBLTag TryGetStructuredTagFromIdent(IStructuredTagAccess structuredTagAccess)
    {
      // null source
      if (structuredTagAccess == null || !structuredTagAccess.IsValid() || structuredTagAccess.IsDeleted)
      {
        return null;
      }

      // An access reported as having no index stops here with null, before any structure lookup.
      if (structuredTagAccess.HasIndex == HasIndex.HasNoIndex)
      {
        return null;
      }

      IStructureRoot structure = TryGetStructureRootOfStructuredTag(structuredTagAccess);
      // null object
      if (structure == null)
      {
        return null;
      }

      // A null member makes the path null through ?., which the next check then turns into a null
      // result.
      string accessPath = structuredTagAccess.GetMember()?.AccessPath.ToString();

      // something weird (i.e. UDT index)
      if (string.IsNullOrEmpty(accessPath))
      {
        return null;
      }

      IStructureItem item = structure.TryFindStructureItem(accessPath);
      IBLTag structuredTag = item?.GetService<IBLTag>();

      return structuredTag;
    }

    private static IStructureRoot TryGetStructureRootOfStructuredTag(IStructuredTagAccess structuredTagAccess)
    {
      IBLTag bLTagSource = TryGetBaseTagOfStructuredTag(structuredTagAccess);
      if (bLTagSource == null)
      {
        return null;
      }
      // Climbing from the base tag's structure item to its root means the later path search covers
      // the whole structure, not just the base tag's own item.
      return bLTagSource.GetService<IStructureItem>()?.Root;
    }

    private static IBLTag TryGetBaseTagOfStructuredTag(IStructuredTagAccess structuredTagAccess)
    {
      var core = structuredTagAccess.TagRef;
      
      // An invalid tag reference yields null, and the callers above pass that null on as "no
      // structured tag".
      if (core.IsValidObject())
      {
        var bLTag = core.GetService<IBLTag>();
        return bLTag;
      }

      return null;
    }
  }
}
