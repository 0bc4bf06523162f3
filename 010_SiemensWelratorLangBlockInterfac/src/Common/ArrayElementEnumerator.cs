/*
 * Expands a member's id path into the text paths of every element of the arrays the path passes
 * through. The path is walked one id at a time from the declaration through ChildrenPart lookups.
 * Each stretch of ids up to and including an array member becomes one text part, and each array's
 * dimensions are collected along with a running count of dimensions. AllPaths then joins the
 * parts, inserting a bracketed index list for every index tuple that GenerateIndices produces. The
 * walk state only moves forward, so IsPartOfArray, which runs one walk step, must come before
 * AllPaths, and FillDims continues from where that step stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal sealed class ArrayElementEnumerator
    {
        private readonly uint[] m_IdPath;
        /// <summary>
        /// Text between the index lists. Every part after the first starts with "]:", so it also
        /// closes the previous array's index list.
        /// </summary>
        private readonly List<string> m_PathParts;
        /// <summary>
        /// Position of the next id in m_IdPath to look up. FillDims reads 0 as "no walk step has
        /// run yet".
        /// </summary>
        private int m_Current;
        /// <summary>
        /// Member reached by the last lookup. After FindArray returns true, this is the array whose
        /// dimensions FillDims reads.
        /// </summary>
        private ILineContainer m_CurrentContainer;
        /// <summary>
        /// Running dimension totals, one per array found. For arrays with 2 and then 1 dimensions
        /// it holds 2 and 3, marking where each array's indices end in an index tuple.
        /// </summary>
        private List<int> m_DimEnds;
        private List<IDimension> m_DimList;
        /// <summary>
        /// Number of leading ids that are walked but left out of the text, so the generated paths
        /// are relative to the prefix.
        /// </summary>
        private int m_SkipPathElements;

        public ArrayElementEnumerator(IDeclaration decl, uint[] idPath)
        {
            if (decl == null)
            {
                throw new ArgumentNullException("decl");
            }
            if (idPath == null || idPath.Length == 0)
            {
                throw new ArgumentException("id path must not be null and have a non-zero length", "idPath");
            }

            m_IdPath = idPath;
            m_CurrentContainer = decl;
            m_PathParts = new List<string>(8);
        }

        public ArrayElementEnumerator(IMember member) : this(member.GetDeclaration(), member.MemberID.IdPathNoClone)
        {
        }

        public ArrayElementEnumerator(IDeclaration decl, string memberPath) : this(decl, new MemberID(memberPath).IdPathNoClone)
        {
        }

        public ArrayElementEnumerator(IDeclaration decl, string prefixPath, string memberPath, bool usePrefix) : this(decl, Utilities.CombinePath(prefixPath, memberPath))
        {
            if (!usePrefix && prefixPath.IsNotEmpty())
            {
                // Counting ':' gives the number of segments in the prefix, so "4:7" skips 2 ids.
                m_SkipPathElements = prefixPath.Count(c => c == ':') + 1;
            }
        }

        /// <summary>
        /// Runs one walk step and returns true when an array member is met. The advanced state is
        /// kept for a later AllPaths.
        /// </summary>
        public bool IsPartOfArray()
        {
            return FindArray();
        }

        public IEnumerable<string> AllPaths()
        {
            return AllPaths(null);
        }

        /// <summary>
        /// This is an iterator, so nothing runs, FillDims included, until the result is enumerated.
        /// </summary>
        public IEnumerable<string> AllPaths(string postfixPath)
        {
            FillDims();

            if (m_DimEnds.Count == 0)
            {
                yield return Utilities.CombinePath(m_PathParts[0], postfixPath);
            }
            else
            {
                // Fewer arrays than parts means ids follow the last array, so the last part
                // already opens with "]:" and the postfix is appended to it.
                if (m_DimEnds.Count < m_PathParts.Count)
                {
                    if (postfixPath != null)
                    {
                        var lastIndex = m_PathParts.Count - 1;
                        m_PathParts[lastIndex] = m_PathParts[lastIndex] + ":" + postfixPath;
                    }
                }
                else
                {
                    // The path ends at an array, so the closing bracket has to be added as a part
                    // of its own.
                    if (postfixPath != null)
                    {
                        m_PathParts.Add("]:" + postfixPath);
                    }
                    else
                    {
                        m_PathParts.Add("]");
                    }
                }

                var sb = new StringBuilder();
                var dims = m_DimList.ToArray();

                // Example: a path ending at one array with bounds 0..1, with parts "3" and "]",
                // turns index tuples (0) and (1) into "3[0]" and "3[1]".
                foreach (var indices in TypeDataUtilities.GenerateIndices(dims))
                {
                    var idx = 0;
                    for (var j = 0; j < m_DimEnds.Count; j++)
                    {
                        sb.Append(m_PathParts[j]);
                        var delim = '[';
                        // idx carries over between arrays, so each array takes the next slice of
                        // the tuple, up to its entry in m_DimEnds.
                        for (; idx < m_DimEnds[j]; idx++)
                        {
                            sb.Append(delim);
                            sb.Append(indices[idx]);
                            delim = ',';
                        }
                    }

                    sb.Append(m_PathParts[m_DimEnds.Count]);

                    yield return sb.ToString();
                    sb.Length = 0;
                }
            }
        }

        private void FillDims()
        {
            // The dimensions are collected once, and later calls reuse them.
            if (m_DimEnds != null)
            {
                return;
            }

            m_DimEnds = new List<int>(8);
            m_DimList = new List<IDimension>(8);

            // If IsPartOfArray already ran, m_Current is past 0 and the current container is taken
            // as the array without another walk step.
            if (m_Current == 0 && !FindArray())
            {
                return;
            }

            var totalDims = 0;
            do
            {
                var dims = m_CurrentContainer.TypeData.ArrayDimensions;
                m_DimList.AddRange(dims);

                totalDims += dims.Length;
                m_DimEnds.Add(totalDims);
            } while (FindArray());
        }

        /// <summary>
        /// Advances until an array member is found or the ids run out, building the text of the ids
        /// it passes. An id with no matching child ends the walk early.
        /// </summary>
        private bool FindArray()
        {
            string currentPathPart = null;
            var arrayFound = false;
            while (m_Current < m_IdPath.Length && !arrayFound)
            {
                var id = m_IdPath[m_Current++];
                if (m_CurrentContainer == null)
                {
                    throw new InvalidOperationException();
                }
                var pos = m_CurrentContainer.ChildrenPart.FindMemberById(id);
                if (pos == null)
                {
                    break;
                }
                if (pos.IsSection)
                {
                    throw new InvalidOperationException();
                }
                m_CurrentContainer = pos;

                // Skipped ids still move the container on, so later lookups start from the right
                // member.
                if (m_SkipPathElements > 0)
                {
                    --m_SkipPathElements;
                    continue;
                }

                currentPathPart = Utilities.CombinePath(currentPathPart, id.ToString());
                arrayFound = pos.TypeData.IsArray;
            }

            if (currentPathPart != null)
            {
                if (m_PathParts.Count > 0)
                {
                    // A part after the first begins by closing the index list of the array before
                    // it.
                    currentPathPart = "]:" + currentPathPart;
                }
                m_PathParts.Add(currentPathPart);
            }
            return arrayFound;
        }
    }
}
