/*
 * Tag predicates built from Parent, RootTag and IsStructuredTag. A tag counts as a child when it
 * has a parent and as a structured root when it has no parent and is structured.
 * HasInconsistentData combines these with a check that the tag's root is not structured.
 */
using System;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
  using Siemens.Automation.ObjectFrame.Util;

  internal static class TagExtensions
  {
    public static bool HasInconsistentData(this ITag tag)
    {
      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      // A true result therefore always requires a root tag whose IsStructuredTag is false.
      return (tag.IsStructuredRootTag() || tag.IsTagChildOfRootTag()) && tag.RootTagIsNotOfTypeUdt();
    }

    public static bool IsStructuredRootTag(this ITag tag)
    {
      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      return !tag.IsTagChildOfRootTag() && tag.IsStructuredTag;
    }

    public static bool IsTagChildOfRootTag(this ITag tag)
    {
      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      return tag.Parent != null;
    }

    public static bool RootTagIsNotOfTypeUdt(this ITag tag)
    {
      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      ITag rootTag = tag.RootTag;
      return !rootTag.IsStructuredTag;
    }
  }
}
