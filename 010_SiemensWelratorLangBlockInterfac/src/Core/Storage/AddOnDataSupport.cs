using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.PlcLanguages.Private.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Extension helpers that keep add-on data keyed by member path strings in step with changes of
    /// the member structure.
    /// </summary>
    internal static class AddOnDataSupport
    {
        /// <summary>
        ///    Called when a member including optional child members are deleted from an owner parent.
        /// </summary>
        public static void OnMemberDeleted(this IStorageManager storageManager, MemberID id)
        {
            var idInfo = id.ToString();

            var children = new List<string>(8);

            foreach (var addon in storageManager.AddOnDataContainers)
            {
                foreach (var path in addon.Paths)
                {
                    var pathWithoutIndices = GetStartingPathWithoutIndices(path);
                    // The match is done on the path without inner indices, so entries under any
                    // array element of the deleted member are removed too.
                    if (StartingWith(pathWithoutIndices, idInfo))
                    {
                        children.Add(path);
                    }
                }

                // Paths are not removed while they are being enumerated.
                if (children.Count != 0)
                {
                    foreach (var child in children)
                    {
                        addon.RemovePath(child);
                    }
                    // The list is reused for the next container, so it must be emptied here.
                    children.Clear();
                }
            }
        }

        /// <summary>
        ///    Called when a structural exchange of the type of a member occurs inside of a parent member.
        ///    The old id of the member and all children are detached, the member ID of the members on all
        ///    extra field is replaced with the new member id.
        /// </summary>
        public static void OnMemberTypeStructuralExchanged(this IStorageManager storageManager,
          IMember m, MemberID newID)
        {
            var idWithoutIndices = m.MemberID.OnlyIdPath();
            var idInfo = idWithoutIndices.ToString();

            string newIdInfo = null;

            var children = new List<string>(8);
            var toBeReplacedWithIndices = new List<string>();

            foreach (var addOn in storageManager.AddOnDataContainers)
            {
                bool needReplaceMemberID = false;

                foreach (string path in addOn.Paths)
                {
                    string pathWithoutIndices = addOn.GetStartingPathWithoutIndices(path);
                    // The length check keeps the member itself out of the child list, so an exact
                    // match falls to the branch below and is re-keyed rather than removed.
                    if ((pathWithoutIndices.Length > idInfo.Length) && StartingWith(pathWithoutIndices, idInfo))
                    {
                        // It is a child
                        children.Add(path);
                    }
                    else if (pathWithoutIndices == idInfo)
                    {
                        // Only the first path equal to the bare member path is re-keyed with
                        // ReplaceMemberID; any further equal path and every indexed path such as
                        // "a:b[2]" goes through ReplaceMemberIDWithIndices instead.
                        if (!needReplaceMemberID && path == idInfo)
                        {
                          needReplaceMemberID = true;
                        }
                        else
                        {
                            toBeReplacedWithIndices.Add(path);
                        }
                    }
                }
                // Removal waits until enumeration of the container's paths has finished.
                if (children.Count != 0)
                {
                    foreach (var child in children)
                    {
                        addOn.RemovePath(child);
                    }
                    children.Clear();
                }

                if (needReplaceMemberID)
                {
                    // The new id string is built at most once per call and only if some container
                    // needs a replacement.
                    addOn.ReplaceMemberID(m, idInfo, newIdInfo ?? (newIdInfo = newID.ToString()));
                }

                if (toBeReplacedWithIndices.Count != 0)
                {
                    foreach (var replacePath in toBeReplacedWithIndices)
                    {
                        addOn.ReplaceMemberIDWithIndices(m, replacePath, newIdInfo ?? (newIdInfo = newID.ToString()));
                    }
                    // Cleared so the indexed paths of this container are not replayed on the next
                    // one.
                    toBeReplacedWithIndices.Clear();
                }
            }
        }

        /// <summary>
        ///   Cleanup the additional fields from members, that are no longer part of the member
        ///   structure as they are inside of an external data type or UDT that has been updated.
        /// </summary>
        public static void OnExternalTypeUpdated(this IStorageManager storageManager,
            IList<string> forPaths = null)
        {
            IDeclaration declaration = storageManager.Declaration;
            // All removals of this cleanup happen inside one declaration transaction.
            using (declaration.Transaction())
            {
                // Algorithm: find each path (already established) and look up the member. Its type
                // might have updated, so the search in the new structure is deterministic.

                // in any case of not found, the whole path might be deleted.
                var nonExistingPaths = new PEHashSet<string>();
                var deletingPaths = new List<string>(4);

                foreach (var addon in storageManager.AddOnDataContainers)
                {
                    foreach (var path in addon.Paths)
                    {
                        // A path already found missing in an earlier container is queued for
                        // deletion without a second lookup, even if it lies outside forPaths.
                        if (nonExistingPaths.Contains(path))
                        {
                            deletingPaths.Add(path);
                            continue;
                        }
                        // A null forPaths lets every path through, so the whole storage is
                        // checked.
                        if (!StartingWith(path, forPaths))
                        {
                            continue;
                        }

                        var member = addon.FindMemberByPath(path);
                        if (member == null)
                        {
                            nonExistingPaths.Add(path);
                            deletingPaths.Add(path);
                            continue;
                        }

                        // The member can still be found but no longer fit this container, for
                        // instance after its type changed, so its data is dropped as well.
                        if (!addon.IsValidMember(member))
                        {
                            deletingPaths.Add(path);
                            continue;
                        }
                    }

                    // Paths are not removed while they are being enumerated.
                    if (deletingPaths.Count != 0)
                    {
                        foreach (var deletingPath in deletingPaths)
                        {
                            addon.RemovePath(deletingPath);
                        }
                        deletingPaths.Clear();
                    }
                }
            }
        }

        /// <summary>
        ///    Retrieves a list of KeyValuePairs (key is the member "Path", not MemberID INFO string) of
        ///    the specified member ID and its children.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, T>> EnumerateDataByMatchingIdPath<T>(
            this IAddOnDataContainer<T> addOnDataContainer,
            string forPath)
        {
            // A container without data yields nothing and Data is never touched.
            if (addOnDataContainer.HasData)
            {
                // At first, we only access "paths"; so data will only be constructed if really used.
                foreach (var pair in addOnDataContainer.Data)
                {
                    var path = pair.Key;

                    var pathWithoutIndices = GetStartingPathWithoutIndices(path);

                    if (StartingWith(pathWithoutIndices, forPath))
                        yield return pair;
                }
            }
        }

        /// <summary>
        ///    Retrieves a list of KeyValuePairs (key is the member) of the specified member ID and its children.
        /// </summary>
        public static IEnumerable<KeyValuePair<IMember, T>> EnumerateDataByMatchingId<T>(
            this IAddOnDataContainer<T> addOnDataContainer,
            MemberID forPath)
        {
            if (addOnDataContainer.HasData)
            {
                foreach (var data in EnumerateDataByMatchingIdPath(addOnDataContainer, forPath.ToString()))
                {
                    // The key is looked up as a member path, so the pair's member comes from
                    // FindMemberByPath.
                    var member = addOnDataContainer.FindMemberByPath(data.Key);

                    yield return Misc.MakePair(member, data.Value);
                }
            }
        }

        public static IEnumerable<KeyValuePair<string, T>> GetDataByMatchingIdPaths<T>(this IAddOnDataContainer<T> addOnDataContainer, IList<string> forPaths)
        {
            // A null or empty filter returns all data unfiltered, unlike
            // EnumerateDataByMatchingIdPaths, where an empty list matches nothing.
            if ((forPaths == null) || (forPaths.Count == 0))
                return addOnDataContainer.Data;

            return EnumerateDataByMatchingIdPaths(addOnDataContainer, forPaths);
        }

        /// <summary>
        ///    Retrieves a list of KeyValuePairs (key is the member "Path", not MemberID INFO string) of
        ///    the specified member IDs, or all rows, if forPaths is null.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, T>> EnumerateDataByMatchingIdPaths<T>(IAddOnDataContainer<T> addOnDataContainer, IList<string> forPaths)
        {
            if (addOnDataContainer.HasData)
            {
                // At first, we only access "paths"; so data will only be constructed if really used.
                foreach (var pair in addOnDataContainer.Data)
                {
                    var path = pair.Key;
                    if (StartingWith(path, forPaths))
                        yield return pair;
                }
            }
        }

        /// <summary>
        ///    Determines whether a whole list of paths is starting with the specific paths, either including index extensions
        ///    in brackets or without any index. (*NOTE: pathWithIndices could still contain brackets inside of path members).
        /// </summary>
        private static bool StartingWith(string pathWithIndices, IList<string> filterPaths)
        {
            // A null filter means no filtering; an empty list makes Any false, so no path matches.
            if (filterPaths == null)
                return true;

            string pathWithoutIndices = GetStartingPathWithoutIndices(pathWithIndices);
            return filterPaths.Any(p => StartingWith(pathWithoutIndices, p));
        }

        /// <summary>
        ///    Determines whether a path is starting with the specific startPath, including concatenation
        ///    values, delimited by colons or index brackets. Example: "input:Name:Component"
        /// </summary>
        internal static bool StartingWith(string path, string startPath)
        {
            // Ordinal comparison keeps matching exact and independent of culture.
            if (!path.StartsWith(startPath, StringComparison.Ordinal))
                return false;

            if (startPath.Length == path.Length)
                return true;

            // A bare prefix match is not enough: "in:ab" starts with "in:a" but is not below it,
            // so the next character must be a colon or an opening bracket.
            char nextChar = path[startPath.Length];
            return ((nextChar == ':') || (nextChar == '['));
        }


        /// <summary>
        ///    This method either returns the starting path as is (of paths without indices or with indices
        ///    only at the end), or it converts the path with indices.
        /// </summary>
        internal static string GetStartingPathWithoutIndices(string pathWithIndices)
        {
            int firstClosingIndexBracket = pathWithIndices.IndexOf(']');
            // No indices found or they are at the end: return as-is.
            if (firstClosingIndexBracket < 0 || firstClosingIndexBracket + 1 == pathWithIndices.Length)
                return pathWithIndices;

            return Utilities.GetPathStringWithoutIndices(pathWithIndices);
        }
    }
}
