namespace Siemens.Welrator.Hmi.Utah.Common.UI
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Provides static methods to work with relative paths
    /// </summary>
    public sealed class PathEx
    {
        /// <summary>
        /// Creates a relative path from fullPath relative to refPath.
        /// </summary>
        /// <param name="fullPath">Full path to make relative</param>
        /// <param name="refPath">Path to make fullPath relative to</param>
        /// <returns>
        /// <para>
        /// Relative path to the file fullPath representend in refPath.
        /// </para>
        /// <para>
        /// Two path are considered similar if they have the same root (drive letter or server name)
        /// and pathname (not including filename).
        /// </para>
        /// <para>
        /// Examples:
        /// </para>
        /// <para>
        /// fullPath                    refPath                         relative path
        /// c:\path\file.html           d:\                             c:\path\file.html
        /// c:\path1\file.html          c:\path1\path2\path3            ..\..\file.html
        /// c:\path1\file.html          c:\                             .\path1\file.html
        /// c:\path1\file.html          c:\path1\                       .\file.html
        /// c:\path1\path2\file.html    c:\path1                        .\path2\file.html
        /// c:\path1\file.html          c:\path1\path2\path3\file.html  ..\..\file.html
        /// c:\path1\file.html          c:\path1\path2\path3            ..\..\file.html
        /// c:\path1\path2\file.html    c:\path1\path3                  ..\path2\file.html
        /// c:\file.html                c:\path1\path2                  ..\..\file.html
        /// c:\path1\file.html          \\server\path1                  c:\path1\file.html
        /// \\server\path1\file.html    c:\path1                        \\server\path1\file.html
        /// \\server\path\file.html     \\server2                       \\server\path\file.html
        /// </para>
        /// </returns>
        /// <exception cref="ArgumentException">Exception thrown if a parameter is null or empty</exception>
        public static string ToRelativePath(string fullPath, string refPath)
        {
            if (fullPath == null || refPath == null ||
                fullPath.Length == 0 || refPath.Length == 0)
            {
                throw new ArgumentException();
            }

            // ensure that refPath ends with '\'
            if (!refPath.EndsWith("" + Path.DirectorySeparatorChar))
            {
                // The trailing separator makes GetDirectoryName return refPath's own directory.
                // For example, "c:\path1" becomes "c:\path1\", whose directory is "c:\path1".
                refPath += Path.DirectorySeparatorChar;
            }

            string fullPathRoot = Path.GetPathRoot(fullPath);
            string refPathRoot = Path.GetPathRoot(refPath);

            // if root (driver letter or server name) is different,
            // a relative path is not possible!
            // return fullPath
            if (fullPathRoot.ToLower() != refPathRoot.ToLower())
            {
                // Roots are compared case-insensitively. Across drives or servers no relative form
                // exists, so fullPath is returned unchanged.
                return fullPath;
            }

            // get paths without filename
            string fullPathDir = Path.GetDirectoryName(fullPath);
            // GetDirectoryName yields null for a bare root, and the checks below replace it with
            // the root itself.
            string refPathDir = Path.GetDirectoryName(refPath);

            // c:\path (without file name and root is not a valid directory)
            if (fullPathDir == null)
            {
                fullPathDir = fullPathRoot;
            }
            else if (!fullPathDir.EndsWith("" + Path.DirectorySeparatorChar))
            {
                fullPathDir += Path.DirectorySeparatorChar;
            }
            if (refPathDir == null)
            {
                refPathDir = refPathRoot;
            }
            else if (!refPathDir.EndsWith("" + Path.DirectorySeparatorChar))
            {
                refPathDir += Path.DirectorySeparatorChar;
            }

            // if fullPath and refPath 
            if (string.Compare(fullPathDir, 0, refPathDir, 0, refPathDir.Length, true) == 0)
            {
                // return relative path
                return fullPath.StartsWith(refPath, StringComparison.OrdinalIgnoreCase)
                    ? "." + Path.DirectorySeparatorChar + fullPath.Substring(refPath.Length)
                    : fullPath.Replace(refPath, "." + Path.DirectorySeparatorChar);
            }
            else
            {
                // at least one subdirectory is different from both paths
                string[] fullPathArray = fullPathDir.Split(Path.DirectorySeparatorChar);
                // Both arrays start with the root segment and end with an empty element from the
                // trailing separator. That is why the loops start at 1 and stop before the last
                // index.
                string[] refPathArray = refPathDir.Split(Path.DirectorySeparatorChar);

                int n;
                // n ends at the first segment that differs, or where the shorter path runs out.
                for (n = 1; n < refPathArray.Length - 1; n++)
                {
                    if (n >= fullPathArray.Length - 1)
                    {
                        break;
                    }

                    if (fullPathArray[n].ToLower() != refPathArray[n].ToLower())
                    {
                        break;
                    }
                }

                StringBuilder s = new StringBuilder(string.Empty);

                // Example: full "c:\path1\path2\file.html" and ref "c:\path1\path3" give arrays
                // [c:, path1, path2, ""] and [c:, path1, path3, ""], so n = 2 and index = 1. One
                // "..\" climbs out of path3, then "path2\" and the file name give
                // "..\path2\file.html".
                int index = n - 1;

                // Emits one ".." for each reference segment below the common part.
                for (int i = refPathArray.Length - 2 - index; i > 0; i--)
                {
                    s.Append(PARENT_DIR + Path.DirectorySeparatorChar);
                }

                for (int i = index + 1; i < fullPathArray.Length - 1; i++)
                {
                    s.Append(fullPathArray[i] + Path.DirectorySeparatorChar);
                }

                s.Append(Path.GetFileName(fullPath));

                return s.ToString();
            }
        }

        /// <summary>
        /// Converts relativePath to a full path relative to refPath
        /// </summary>
        /// <param name="relativePath">Relative path to a resource</param>
        /// <param name="refPath">Path to that the resource is related to</param>
        /// <returns>
        /// A full path to the resource.
        /// </returns>
        /// <exception cref="ArgumentException">Exception thrown if a parameter is null or empty</exception>
        /// <remarks>
        /// Relative path can be:
        /// <list type="bullet">
        /// <item><term><b>Child direcory path:</b></term>
        /// <description>"sub001\sub\file.ext" with refPath: "c:\path1\path2": c:\path1\path2\sub001\sub\file.ext</description>
        /// </item>
        /// <item><term><b>Relative path to parent directory refPath:</b></term>
        /// <description>"..\..\sub001\sub\file.ext" with refPath: "c:\path1\path2": c:\path1\sub001\sub\file.ext</description>
        /// </item>
        /// <item><term><b>Relative path to file in the same directory as refPath:</b></term>
        /// <description>".\sub001\sub\file.ext" with refPath: "c:\path1\path2": c:\path1\path2\sub001\sub\file.ext</description>
        /// </item>
        /// </list>
        /// </remarks>
        public static string ToFullPath(string relativePath, string refPath)
        {
            if (relativePath == null || refPath == null ||
                relativePath.Length == 0 || refPath.Length == 0)
            {
                throw new ArgumentException();
            }

            // ensure that refPath ends with '\'
            if (!refPath.EndsWith("" + Path.DirectorySeparatorChar))
            {
                refPath += Path.DirectorySeparatorChar;
            }

            if (relativePath.StartsWith("." + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {   // relative file
                // The ".\" is stripped and the rest appended, so ".\sub\file.ext" with "c:\path1"
                // gives "c:\path1\sub\file.ext".
                return refPath + relativePath.Substring(2);
            }

            string refPathRoot = Path.GetPathRoot(refPath);

            // check if it's a full path
            if (relativePath[0] != '.')
            {
                string full = Path.GetPathRoot(relativePath);
                // Only a path with the same root, compared case-insensitively, is returned as is.
                // Anything else is treated as relative to refPath.
                if (full != null && refPathRoot != null && full.ToLower() == refPathRoot.ToLower())
                {   // full path with the same root
                    return relativePath;
                }
                else
                {
                    if (Path.DirectorySeparatorChar != relativePath[0])
                    {   // child directory path
                        return refPath + relativePath;
                    }
                    else
                    {   // path starting with a separator
                        // One leading separator is dropped so the join does not double it. For
                        // example, "\sub\f.ext" with "c:\path1" gives "c:\path1\sub\f.ext".
                        return refPath + relativePath.Substring(1);
                    }
                }
            }

            string pathRel = Path.GetDirectoryName(relativePath);
            string path = Path.GetDirectoryName(refPath);

            // A null directory part cannot be split, so it is rejected like null or empty input.
            if (pathRel == null)
            {
                throw new ArgumentException();
            }

            // refPath can be "c:\" without file name and the path is not valid
            if (path == null)
            {
                // GetDirectoryName of a root such as "c:\" is null, so the root stands in for the
                // directory.
                path = refPathRoot;
            }

            string[] pathRelArray = pathRel.Split(Path.DirectorySeparatorChar);

            int i;

            for (i = 0; i < pathRelArray.Length; i++)
            {
                if (pathRelArray[i] != PARENT_DIR)
                {
                    break;
                }
            }

            // parentDirCount counts the leading ".." segments, for example 1 for "..\sub\f.ext".
            int parentDirCount = i;

            string[] pathArray = path.Split(Path.DirectorySeparatorChar);

            StringBuilder s = new StringBuilder(string.Empty);

            // When there are enough segments, parentDirCount trailing ones are dropped: "..\sub\f.ext" with
            // "c:\path1\path2" keeps [c:, path1] and gives "c:\path1\sub\f.ext". More ".." than
            // segments clamps to the root, so "..\..\..\f.ext" with "c:\path1" gives "c:\f.ext".
            switch (pathArray.Length - parentDirCount >= 1)
            {
                case true:
                    {
                        for (i = 0; i < pathArray.Length - parentDirCount; i++)
                        {
                            s.Append(pathArray[i] + Path.DirectorySeparatorChar);
                        }

                        for (i = parentDirCount; i < (pathRelArray.Length); i++)
                        {
                            s.Append(pathRelArray[i] + Path.DirectorySeparatorChar);
                        }

                        s.Append(Path.GetFileName(relativePath));
                        break;
                    }
                default:
                    {
                        s.Append(refPathRoot);
                        for (i = parentDirCount; i < (pathRelArray.Length); i++)
                        {
                            s.Append(pathRelArray[i] + Path.DirectorySeparatorChar);
                        }
                        s.Append(Path.GetFileName(relativePath));
                        break;
                    }
            }

            return s.ToString();
        }

        #region RelativePath constants

        /// <summary>
        /// parent directory
        /// </summary>
        private const string PARENT_DIR = @"..";

        #endregion

    }
}
