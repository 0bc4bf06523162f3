/*
 * Extension helpers for the multi-instance checks. They fetch the TOProxy, block, subtype and
 * resolver behind a core object, work out a member's library subtype, match access paths by prefix
 * and walk member parent chains. GetSubType tries external block logic first and falls back to
 * GetTOSubType, which looks the library type up by name and version. HasValidLibType treats a
 * proxy as valid only when that yields a non-empty subtype.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    using System;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    using DOLExternal;

    internal static class Extensions
    {
        /// <summary>
        /// Yields null when the object has no ITOProxy service or the service is not an
        /// ITOProxyDOL.
        /// </summary>
        internal static ITOProxyDOL GetTOProxyDOL(this ICoreObject coreObject)
        {
            return coreObject.GetService<ITOProxy>() as ITOProxyDOL;
        }

        internal static IBlock GetBlock(this ICoreObject coreObject)
        {
            return IecplUtilities.GetIECPLObject(coreObject) as IBlock;
        }

        internal static string GetSubType(this ICoreObject coreObject)
        {
            return coreObject.GetAttributeSet<ICoreAttributes>().Subtype;
        }

        /// <summary>
        /// Tries a direct cast first. Only if that fails does it ask the object, when it is an
        /// IServiceProvider, for a service of type T; the result is null when neither step yields a
        /// T.
        /// </summary>
        internal static T GetInterface<T>(this object foo) where T : class
        {
            T foo2 = foo as T;
            if (foo2 == null)
            {
                var serviceProvider = foo as IServiceProvider;
                if (serviceProvider != null)
                {
                    foo2 = serviceProvider.GetService(typeof(T)) as T;
                }
            }

            return foo2;
        }

        internal static IResolver GetResolver(this ICoreObject coreObject)
        {
            return (coreObject.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider)
                ?.WorkingContext.DlcResolver;
        }

        internal static string GetSubType(this IMember member, IBlock block)
        {
            var isLibBlockRef = false;
            return GetSubType(member, block, out isLibBlockRef);
        }

        /// <summary>
        /// Returns null only for a null member. Anything else with no subtype found gives an empty
        /// string, including non-library types and arrays of library types. isLibBlockRef is set
        /// for every non-array library type, even when both lookups below fail.
        /// </summary>
        internal static string GetSubType(this IMember member, IBlock block, out bool isLibBlockRef)
        {
            isLibBlockRef = false;
            if (member == null)
            {
                return null;
            }

            var typeData = member.TypeData;
            if (typeData.IsLibraryType && !typeData.IsArray)
            {
                isLibBlockRef = true;
                // A subtype from external block logic takes precedence over the library lookup by
                // name and version.
                var externalBlockLogic = typeData.GetExternalBlockLogic();
                if (externalBlockLogic != null)
                {
                    return externalBlockLogic.Subtype;
                }
                var subType = GetTOSubType(block, typeData.LibBlockRef);
                if (subType != null)
                {
                    return subType;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A proxy whose member or block gives a null or empty subtype counts as not valid.
        /// </summary>
        internal static bool HasValidLibType(this ITOProxyDOL toProxy)
        {
            return !GetSubType(toProxy.Member, toProxy.Block).IsNullOrEmpty();
        }

        /// <summary>
        /// With a null member, all proxies of the block are returned. Otherwise only proxies whose
        /// access path starts with the member's path are kept, e.g. member A.B keeps A.B and A.B.C.
        /// </summary>
        internal static ICoreObjectCollection GetTOProxyChilds(this IIECPLObject block, IMember member)
        {
            // find all TOProxies of the block and keep those below the member.
            var toProxies = DOLExternal.TOProxy.GetTOProxies(block.CoreObject);
            if (member == null)
            {
                return toProxies;
            }

            // Runs backwards so that RemoveAt does not shift entries still to be visited.
            for (var index = toProxies.Count - 1; index >= 0; index--)
            {
                if (!toProxies[index].GetTOProxyDOL().AccessPath.StartsWith(member.AccessPath))
                {
                    toProxies.RemoveAt(index);
                }
            }

            return toProxies;
        }

        /// <summary>
        /// Positions are left out of the data view, and a lookup that does not resolve fully yields
        /// null.
        /// </summary>
        internal static IMember GetMember(this ICoreObject block, AccessPath accessPath)
        {
            var result = IecplUtilities.GetIECPLObject(block).BlockInterface
                .CreateDataView(ViewElements.All & ~ViewElements.Positions).Lookup(accessPath);

            if (result.State == AccessLookupResult.FullyResolved)
            {
                return result.Member;
            }

            return null;
        }

        /// <summary>
        /// Returns the first proxy, in collection order, whose member is the given member or one of
        /// its ancestors. Proxies without an ITOProxyDOL are skipped.
        /// </summary>
        internal static ICoreObject GetContainingTO(this ICoreObjectCollection toProxies, IMember member)
        {
            if (member == null)
            {
                return null;
            }

            foreach (ICoreObject toProxy in toProxies)
            {
                var toProxyDol = toProxy.GetTOProxyDOL();
                if (toProxyDol != null && toProxyDol.Member.IsParent(member))
                {
                    return toProxy;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up the parent chain of member comparing MemberIDs. For parent X and member X.Y.Z
        /// it tests Z, then Y, then X, and returns true; running out of parents gives false.
        /// </summary>
        internal static bool IsParent(this IMemberContainer parent, IMemberContainer member)
        {
            if (parent == null || member == null)
            {
                return false;
            }

            if (parent.MemberID == member.MemberID)
            {
                return true;
            }

            return parent.IsParent(member.Parent);
        }

        /// <summary>
        /// An empty prefix never matches, nor does a prefix longer than the tested path. All prefix
        /// parts except the last must equal the test parts. The last part needs the same name, and
        /// the same array indices only when the prefix has indices, so prefix A.B matches A.B[2].C.
        /// </summary>
        internal static bool StartsWith(this AccessPath testAccessPath, AccessPath prefixAccessPath)
        {
            if (!prefixAccessPath.Any() || testAccessPath.Count() < prefixAccessPath.Count())
            {
                return false;
            }

            // check, whether test path is like prefix path
            for (var partIndex = 0; partIndex < prefixAccessPath.Count() - 1; partIndex++)
            {
                if (prefixAccessPath[partIndex] != testAccessPath[partIndex])
                {
                    return false;
                }
            }

            // check, whether last part of prefix : the array indices and the name, matches the last part of the test path
            var lastIndex = prefixAccessPath.Count() - 1;
            var prefixPart = prefixAccessPath[lastIndex];
            var testPart = testAccessPath[lastIndex];

            if (prefixPart.Name != testPart.Name)
            {
                return false;
            }

            var arrayIndices = prefixPart.ArrayIndices;
            return arrayIndices == null || arrayIndices == testPart.ArrayIndices;
        }

        /// <summary>
        /// An empty first path returns appendAccessPath itself; otherwise a new path holds both
        /// part lists in order.
        /// </summary>
        internal static AccessPath Append(this AccessPath accessPath, AccessPath appendAccessPath)
        {
            if (!accessPath.Any())
            {
                return appendAccessPath;
            }

            return new AccessPath(accessPath.AccessParts.Concat(appendAccessPath.AccessParts));
        }

        internal static bool IsNullOrEmpty(this ICoreObjectCollection coreObjectCollection)
        {
            return coreObjectCollection == null || coreObjectCollection.Count == 0;
        }

        /// <summary>
        /// Yields null when any step fails: no block, empty name or version, no element or concrete
        /// part, not a function block, not a technology object, or an empty postfix. Otherwise a
        /// code block with postfix P gets FB.P, and any other block gets DB.P.
        /// </summary>
        private static string GetTOSubType(IBlock block, LibBlockRef libBlockRef)
        {
            if (block == null)
            {
                return null;
            }

            var entryName = libBlockRef.DisplayName;
            var version = libBlockRef.DisplayVersion;

            if (entryName.IsNullOrEmpty() || version.IsNullOrEmpty())
            {
                return null;
            }

            var lookupCriteria = new Lang.PlcLibrary.DOLExternal.LookupByTypeName(entryName,
                Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LibElementVersion.Parse(version));
            var plcLibElement = ((VELVOTROInfo)IecplUtilities.GetTargetInfo(block.CoreObject))?.PlcLibrary?.LookupInLibrary(
                lookupCriteria,
                Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LookupContext.LoadConcreteInfo);

            if ((plcLibElement?.ConcretePart) == null)
            {
                return null;
            }

            if (plcLibElement.ConcretePart.Blocktype !=
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock)
            {
                return null;
            }

            var instanceInfo = plcLibElement.InstanceInfo;
            if (instanceInfo == null || !instanceInfo.IsTechnologyObject)
            {
                return null;
            }

            var postFix = instanceInfo.DBSubtypePostFix;
            if (string.IsNullOrEmpty(postFix))
            {
                return null;
            }

            return (block is ICodeBlock ? "FB." : "DB.") + postFix;
        }
    }
}
