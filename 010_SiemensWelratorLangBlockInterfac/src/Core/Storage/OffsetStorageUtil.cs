/*
 * Extension helpers that resolve an OffsetStorage from a structural part or from a declaration's
 * temporary section, and that test OffsetContext flag bits.
 */
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.IXml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal static class OffsetStorageUtil
    {
        public static OffsetStorage GetRootStorage(this IXmlStructuralPartBase part)
        {
            return part.StorageRootPart.OffsetStorage;
        }
        public static bool Has(this OffsetContext c, OffsetContext f)
        {
            // True only when every bit of f is set in c, so an empty f always yields true.
            return (c & f) == f;
        }
        public static bool HasAny(this OffsetContext c, OffsetContext f)
        {
            // True when c and f share at least one bit, so an empty f always yields false.
            return (c & f) != 0;
        }
        // DI-60982
        public static OffsetStorage GetTempSectionStorage(this IDeclaration decl)
        {
            ILine temp = Utilities.GetSection(decl, DOLExternal.Section.Temporary);
            if (temp == null)
            {
                return null;
            }
            IXmlStructuralPartBase tempPart = temp.ChildrenPart;
            // An empty section returns null for instance DBs or when its root part is not from a
            // library; otherwise it is still loaded.
            if (tempPart.TotalMemberCount == 0)
            {
                // do not need to load if empty
                if (decl.IsInstanceDB || !tempPart.StorageRootPart.IsFromLib)
                {
                    // only applicable to FCs and FBs
                    return null;
                }
            }
            // DO60875: we just care about temp section property
            tempPart.Load(false);
            return tempPart.OffsetStorage;
        }

    }

}
