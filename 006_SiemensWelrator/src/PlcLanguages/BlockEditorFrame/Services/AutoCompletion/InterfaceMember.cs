/*
 * Describes one member of a block interface reached along a path, with an optional array of
 * indices per level, and renders it as text under a set of display flags. GetName builds the
 * string from a prefix, the path, the name, a dereference mark and the indices of the last level.
 * Clone keeps everything except the indices. Only the last entry of Indices is read here, and a
 * null last entry means no array access.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class InterfaceMember
    {
        public string Path { get; }
        private bool IsLocalRoot { get; }
        public bool IsDereferenced { get; }
        public Public.BlockInterface.IMember Member { get; }
        /// <summary>
        /// Holds one index array per level. It must be non-empty, because Last() throws on an empty
        /// array.
        /// </summary>
        public string[][] Indices { get; }

        public string GetName(DisplayFormat format)
        {
            StringBuilder sb = new StringBuilder();

            bool fullQualified = format.HasFlag(DisplayFormat.FullQualified);
            bool hideLocalPrefix = format.HasFlag(DisplayFormat.HideLocalPrefix);
            bool hideQuotes = format.HasFlag(DisplayFormat.HideQuotes);
            bool showEmptyDimension = format.HasFlag(DisplayFormat.ShowEmptyDimension);
            bool showEllipsis = format.HasFlag(DisplayFormat.ShowEllipsis);
            bool hideClosingBracket = format.HasFlag(DisplayFormat.HideClosingBracket);
            bool shouldBeDereferenced = format.HasFlag(DisplayFormat.ShouldBeDereferenced);
            bool shouldBeArrayAccess = format.HasFlag(DisplayFormat.ShouldBeArrayAccess);

            if (IsLocalRoot && !hideLocalPrefix)
                sb.Append('#');

            if (fullQualified)
                sb.Append(Path);

            sb.Append(hideQuotes ? Member.Name : QuoteSpecialCharacters(Member.Name));

            if (IsDereferenced || shouldBeDereferenced)
                sb.Append('^');

            // A null last level becomes an empty array, so the loop below stays valid when
            // ShouldBeArrayAccess forces brackets on a member without indices.
            var lastDim = Indices.Last() ?? new string[] {};

            if ((IsArrayAcccess || shouldBeArrayAccess) && (lastDim.Length > 0 || showEmptyDimension))
            {
                sb.Append('[');

                var first = false;

                // A null index ends the list. With indices {"1", null}, ShowEmptyDimension plus
                // ShowEllipsis gives "[1, …]", ShowEmptyDimension alone gives "[1, ]", and neither
                // flag gives "[1]".
                foreach (var v in lastDim)
                {
                    if (v == null)
                    {
                        if (!showEmptyDimension)
                            break;

                        if (first)
                            sb.Append(", ");

                        if (!showEllipsis)
                            break;

                        sb.Append('…');
                        break;
                    }

                    // first becomes true after the first written index, so a separator precedes
                    // every later one.
                    if (first)
                        sb.Append(", ");

                    sb.Append(v);
                    first = true;
                }

                if (!hideClosingBracket)
                    sb.Append(']');
            } 

            return sb.ToString();
        }

        /// <summary>
        /// This is true when the last level carries an index array, even an empty one.
        /// </summary>
        public bool IsArrayAcccess => Indices.Last() != null;

        public InterfaceMember(string path, string[][] indices, bool isDereferenced, bool isLocalRoot, Public.BlockInterface.IMember member)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            if (member == null)
                throw new ArgumentNullException("member");

            Path = path;
            IsLocalRoot = isLocalRoot;
            Member = member;
            Indices = indices;
            IsDereferenced = isDereferenced;
        }

        public InterfaceMember Clone(string[][] indices)
        {
            return new InterfaceMember(Path, indices, IsDereferenced, IsLocalRoot, Member);
        }

        private static string QuoteSpecialCharacters(string name)
        {
            return StringUtils.HasSpecialCharacter(name) ? StringUtils.QuoteString(name) : name;
        }
    }
}
