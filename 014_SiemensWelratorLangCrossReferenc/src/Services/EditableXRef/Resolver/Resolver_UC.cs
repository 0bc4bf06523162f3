/*
 * Parses the textual parts of a reference and links symbols to declarations. BlockScanner walks a
 * lowercased string with a forward-only InputReader and reports a block section, class and number
 * as a BlockInfo, which can rebuild an address such as "%FB12". SymbolicScanner splits a dotted
 * path into Parts, keeping dots inside double quotes or square brackets within a segment, and
 * parses each segment's optional quoting and index list. SemanticTreeLookup scans a path through
 * its injected services, drops the quoting from each part and asks the linker for a declaration of
 * the relevant kinds. SemanticTreeLookupServices builds that linker and its match condition once
 * per instance.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.TargetSpecificTree;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.AutomationInterfaces;
using Siemens.Welrator.PlcLanguages.Internal_iecpl;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.PlcLanguages.SwTarget.Services;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
    /// <summary>
    /// Result of BlockScanner.Scan; a Type of 0 means no block class was read, at most a section
    /// letter.
    /// </summary>
    internal class BlockInfo
    {
        public bool IsValid { get; private set; }
        public BlockSection Section { get; private set; }
        public BlockClass Type { get; private set; }
        public string Number { get; private set; }

        public BlockInfo(bool isValid, BlockSection section, BlockClass type, string number)
        {
            this.IsValid = isValid;
            this.Section = section;
            this.Type = type;
            this.Number = number;
        }

        /// <summary>
        /// Builds '%', then the class name (or the section letter when no class was read), then the
        /// number: DB with "5" gives "%DB5", the Data section alone with "5" gives "%D5", and
        /// nothing with "12" gives "%12".
        /// </summary>
        public string GetAddress()
        {
            var builder = new StringBuilder("%", 8);
            // Whenever the scanner reads a class it has also set the matching section, so the
            // class name alone is enough.
            if (Type != 0)
            {
                builder.Append(BlockTypeToString(Type));
            }
            else
            {
                builder.Append(BlockSectionToString(Section));
            }
            builder.Append(Number);
            return builder.ToString();
        }

        private static string BlockSectionToString(BlockSection section)
        {
            switch (section)
            {
                case BlockSection.Organization:
                    return "O";
                case BlockSection.Function:
                    return "F";
                case BlockSection.Data:
                    return "D";
                // Section None yields no letter.
                default: return string.Empty;
            }
        }

        private static string BlockTypeToString(BlockClass type)
        {
            // Relies on the enum member names, so the class text is whatever the member is called,
            // e.g. "FB".
            return type.ToString();
        }
    }

    internal static class BlockScanner
    {
        /// <summary>
        /// Input is lowercased first, so the scan ignores case: "FB12" and "fb12" give the same
        /// result; null throws.
        /// </summary>
        public static BlockInfo Scan(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            BlockSection section;
            BlockClass type;
            string number;
            bool valid = Scan(text.ToLowerInvariant(), out section, out type, out number);
            return new BlockInfo(valid, section, type, number);
        }

        /// <summary>
        /// Accepts an optional '%', then optionally d or db, f, fb or fc, o or ob, then digits to
        /// the end. Text that stops after any of these prefixes, including the empty string, is
        /// valid with an empty number.
        /// </summary>
        private static bool Scan(string text, out BlockSection section, out BlockClass type, out string number)
        {
            InputReader reader = new InputReader(text);
            section = BlockSection.None;
            type = 0;
            number = string.Empty;

            if (reader.IsEOL)
            {
                return true;
            }

            // The '%' is optional, and "%" alone is valid.
            if (reader.ReadChar("%"))
            {
                if (reader.IsEOL)
                {
                    return true;
                }
            }

            // ReadChar only advances on a match, so a failed 'd' test leaves the position for the
            // 'f' and 'o' tests. Text starting with another letter falls through to the digit
            // check and fails there, e.g. "x12", while bare digits such as "12" pass.
            if (reader.ReadChar("d"))
            {
                section = BlockSection.Data;
                if (reader.ReadChar("b"))
                {
                    type = BlockClass.DB;
                }
            }
            else if (reader.ReadChar("f"))
            {
                section = BlockSection.Function;
                if (reader.ReadChar("b"))
                {
                    type = BlockClass.FB;
                }
                else if (reader.ReadChar("c"))
                {
                    type = BlockClass.FC;
                }
            }
            else if (reader.ReadChar("o"))
            {
                section = BlockSection.Organization;
                if (reader.ReadChar("b"))
                {
                    type = BlockClass.OB;
                }
            }

            // For example "fb" or "o" end here as valid.
            if (reader.IsEOL)
            {
                return true;
            }

            // At least one digit is needed after the prefix; "dbx" fails here.
            if (!reader.ReadString("0123456789", out number))
            {
                return false;
            }

            // Anything after the digits makes the text invalid, e.g. "db12a".
            if (reader.IsEOL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A forward-only cursor over a string: reads advance the index only on success, and there is
    /// no way to step back, which lets BlockScanner try alternatives one after another.
    /// </summary>
    internal class InputReader
    {
        readonly string m_Input;
        int m_Index;

        public InputReader(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            m_Input = input;
            m_Index = 0;
        }

        public bool IsEOL
        {
            get { return m_Index >= m_Input.Length; }
        }

        /// <summary>
        /// The pattern is a set of allowed characters, not a sequence: "bc" matches one 'b' or one
        /// 'c'.
        /// </summary>
        public bool ReadChar(string pattern)
        {
            string dummy;
            return ReadChar(pattern, out dummy);
        }

        public bool ReadChar(string pattern, out string value)
        {
            value = string.Empty;

            if (IsEOL)
            {
                return false;
            }

            // A null or empty pattern accepts any single character.
            if (string.IsNullOrEmpty(pattern) || pattern.Contains(m_Input[m_Index].ToString(CultureInfo.InvariantCulture)))
            {
                value = m_Input[m_Index].ToString(CultureInfo.InvariantCulture);
                ++m_Index;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Greedily consumes characters that occur in the pattern and stops at the first one that
        /// does not. It returns true only if at least one was consumed, so at the end of input or
        /// on a first mismatch it returns false with an empty value. A null or empty pattern takes
        /// the rest of the input.
        /// </summary>
        public bool ReadString(string pattern, out string value)
        {
            var builder = new StringBuilder();

            while (m_Index < m_Input.Length)
            {
                char current = m_Input[m_Index];

                if (!string.IsNullOrEmpty(pattern) && !pattern.Contains(current.ToString(CultureInfo.InvariantCulture)))
                {
                    break;
                }

                builder.Append(current);
                ++m_Index;
            }

            value = builder.ToString();

            return value.Length > 0;
        }
    }

    /// <summary>
    /// Index expressions of one array access, as trimmed strings in source order, copied from the
    /// given sequence at construction.
    /// </summary>
    internal class ArrayAccess : IEnumerable<string>
    {
        readonly List<string> m_List;

        public int Count
        {
            get { return m_List.Count; }
        }

        public string this[int index]
        {
            get { return m_List[index]; }
        }

        /// <summary>
        /// First and Last give null on an empty list instead of throwing.
        /// </summary>
        public string First
        {
            get
            {
                if (m_List.Count > 0)
                {
                    return m_List[0];
                }
                return null;
            }
        }

        public string Last
        {
            get
            {
                if (m_List.Count > 0)
                {
                    return m_List[m_List.Count - 1];
                }
                return null;
            }
        }

        public ArrayAccess(IEnumerable<string> list)
        {
            m_List = new List<string>(list);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One segment of a dotted symbolic path: its identifier, whether it was written in double
    /// quotes, and an optional index list.
    /// </summary>
    internal class Part
    {
        public bool IsSKZ { get; private set; }
        public string Identifier { get; private set; }
        public ArrayAccess ArrayAccess { get; private set; }

        public bool IsArrayAccess
        {
            get { return ArrayAccess != null; }
        }

        /// <summary>
        /// A quoted part, or one with an index list, counts as non-empty even with an empty
        /// identifier, e.g. a segment of two bare double quotes.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (IsSKZ)
                {
                    return false;
                }
                if (IsArrayAccess)
                {
                    return false;
                }
                return string.IsNullOrEmpty(Identifier);
            }
        }

        public Part(string identifier, bool isSKZ, ArrayAccess arrayAccess)
        {
            Identifier = identifier;
            IsSKZ = isSKZ;
            ArrayAccess = arrayAccess;
        }

        /// <summary>
        /// Renders the part as written: quoted parts in double quotes and indices joined by ", ",
        /// so identifier x with indices 1 and 2 gives x[1, 2].
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            if (IsSKZ)
            {
                builder.Append('"').Append(Identifier).Append('"');
            }
            else
            {
                builder.Append(Identifier);
            }
            if (ArrayAccess != null)
            {
                builder.Append('[').Append(string.Join(", ", ArrayAccess.ToArray())).Append(']');
            }
            return builder.ToString();
        }
    }

    internal class PartList : IEnumerable<Part>
    {
        readonly List<Part> m_List;

        public int Count
        {
            get { return m_List.Count; }
        }

        public Part this[int index]
        {
            get { return m_List[index]; }
        }

        public Part First
        {
            get
            {
                if (m_List.Count > 0)
                {
                    return m_List[0];
                }
                return null;
            }
        }

        public Part Last
        {
            get
            {
                if (m_List.Count > 0)
                {
                    return m_List[m_List.Count - 1];
                }
                return null;
            }
        }

        public PartList(IEnumerable<Part> list)
        {
            m_List = new List<Part>(list);
        }

        public IEnumerator<Part> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// All scanning and linking goes through the injected IServices.
    /// </summary>
    internal class SemanticTreeLookup
    {
        public interface IServices
        {
            SymbolicInfo CreateSymbolicInfo(string memberPath);
            ISymbolResolution LinkSymbol(IList<string> parts, IList<DeclarationKind> declarationKinds);
        }

        readonly IServices m_Services;

        /// <summary>
        /// Declaration kinds a linked symbol may have; this list is passed to every LinkSymbol
        /// call.
        /// </summary>
        readonly IList<DeclarationKind> m_RelevantDeclarationKinds = new List<DeclarationKind>()
        {
            DeclarationKind.VariableDeclaration, DeclarationKind.FunctionDeclaration, DeclarationKind.Block,
            DeclarationKind.Section, DeclarationKind.Tag, DeclarationKind.TagSlot, DeclarationKind.Type
        };

        public SemanticTreeLookup(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        /// <summary>
        /// Does a lookup for a member path and if it finds a symbol, it returns the resolution object (ISymbolResolution)
        /// </summary>
        /// <param name="memberPath">memberpath that should be searched for in the semantic tree</param>
        /// <returns>returns the resolution, or <see langword="null"/> if the symbol could not be resolved</returns>
        public ISymbolResolution Lookup(string memberPath)
        {
            // A path the scanner rejects, such as one starting with '%', is not linked at all.
            SymbolicInfo info = m_Services.CreateSymbolicInfo(memberPath);
            if (!info.IsValid)
            {
                return null;
            }

            IList<string> symbolPath = GetUnquotedSymbolPath(info);
            var symbol = m_Services.LinkSymbol(symbolPath, m_RelevantDeclarationKinds);
            // A missing resolution and a resolution without a declaration both count as not found.
            if ((symbol?.Declaration) == null)
            {
                return null;
            }

            return symbol;
        }

        /// <summary>
        /// Rebuilds every part as unquoted and renders it, so the linker sees bare names with their
        /// indices: "Motor".Speed[1] becomes the two strings Motor and Speed[1].
        /// </summary>
        private IList<string> GetUnquotedSymbolPath(SymbolicInfo symbolicInfo)
        {
            return symbolicInfo.Parts.Select(p => new Part(p.Identifier, false, p.ArrayAccess))
                .Select(b => b.ToString()).ToList();
        }
    }

    /// <summary>
    /// Real services for SemanticTreeLookup, bound to one target core object; the symbol linker and
    /// match condition are created on first use and kept for the life of the instance.
    /// </summary>
    internal class SemanticTreeLookupServices : SemanticTreeLookup.IServices
    {
        readonly ICoreObject m_Target;
        ISymbolLinkerMatchCondition m_Condition;
        ISymbolLinker m_SymbolLinker;

        public SemanticTreeLookupServices(ICoreObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            m_Target = target;
        }

        public ISymbolResolution LinkSymbol(IList<string> parts, IList<DeclarationKind> declarationKinds)
        {
            // The first call here also builds the symbol linker and the match condition.
            return SymbolLinker.LinkSymbol(Enumerable.Empty<string>(), parts, GetMatchCondition(declarationKinds));
        }

        public SymbolicInfo CreateSymbolicInfo(string memberPath)
        {
            //this isn't really a symbolic scan --> it scans the name.structure portion of an srcref
            return SymbolicScanner.Scan(memberPath);
        }

        /// <summary>
        /// Creates a symbol match-condition with which the SymbolLinker can find symbol declarations
        /// </summary>
        /// <param name="declarationKinds">filter, list of declarationkinds which should be searched for in the symboltree</param>
        /// <returns>a condition used by the <see cref="SymbolLinker"/> </returns>
        private ISymbolLinkerMatchCondition GetMatchCondition(IList<DeclarationKind> declarationKinds)
        {
            // The condition is built from the kinds passed on the first call and reused
            // afterwards, whatever kinds later calls pass.
            if (m_Condition == null)
            {
                ISymbolFactory symbolFactory = GetSymbolFactory();
                m_Condition = symbolFactory.CreateDeclarationKindMatchCondition(declarationKinds, false);
            }
            return m_Condition;
        }

        /// <summary>
        /// Gets or creates the semantic tree factory instance
        /// </summary>
        /// <returns>used to create the semantic tree</returns>
        private ISemanticTreeFactory GetSemanticTreeFactory()
        {
            // The factory is fetched from the target's DLC locator on each call; nothing is stored
            // here.
            return m_Target.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
        }

        /// <summary>
        /// Gets or creates the symbol factory instance
        /// </summary>
        /// <returns>used to create the symbol linker and symbol match condition</returns>
        private ISymbolFactory GetSymbolFactory()
        {
            return m_Target.DlcLocater().LoadDlc<ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory");
        }

        /// <summary>
        /// Gets or creates a symbol linker instance based on the semantic tree
        /// </summary>
        private ISymbolLinker SymbolLinker
        {
            get
            {
                // Built on first use: the target's SPL software target yields a semantic tree, and
                // a linker is created over it; later calls reuse that same linker and tree.
                if (m_SymbolLinker == null)
                {
                    var target = DomainEntityAccess.Instance.GetSplSwTarget(m_Target);
                    ISemanticTree semanticTree = GetSemanticTreeFactory().CreateSemanticTree((ISwTarget)target, false);
                    ISymbolFactory symbolFactory = GetSymbolFactory();
                    m_SymbolLinker = symbolFactory.CreateLinkerInstance(semanticTree);
                }
                return m_SymbolLinker;
            }
        }
    }

    /// <summary>
    /// Result of SymbolicScanner.Scan: the original text, whether every segment parsed, and the
    /// segments; Parts is null only for the '%' form.
    /// </summary>
    internal class SymbolicInfo
    {
        public string Text { get; private set; }
        public bool IsValid { get; private set; }
        public PartList Parts { get; private set; }

        /// <summary>
        /// Number of segments; 0 when Parts is null.
        /// </summary>
        public int Level
        {
            get { return Parts == null ? 0 : Parts.Count; }
        }

        public SymbolicInfo(string input, bool isValid, PartList parts)
        {
            Text = input;
            IsValid = isValid;
            Parts = parts;
        }

        /// <summary>
        /// Joins the parts from index onward with separator, with indices rendered by "," and no
        /// space; an index at or past Count gives an empty string.
        /// </summary>
        public string GetPath(int index, string separator)
        {
            var builder = new StringBuilder();
            if (Parts != null)
            {
                var end = Parts.Count;
                for (int i = index; i < end; ++i)
                {
                    if (i != index)
                    {
                        builder.Append(separator);
                    }

                    Part part = Parts[i];
                    // With the path separator, an indexed part is emitted twice, once bare and
                    // once with its indices: parts a and b[1] give a S b S b[1], where S is the
                    // separator.
                    if (separator.Equals(CrossReference.XRefBrowsable.Separator.Path) && part.IsArrayAccess)
                    {
                        AddIdentifier(part, builder);
                        builder.Append(separator);
                    }

                    AddIdentifier(part, builder);
                    if (part.IsArrayAccess)
                    {
                        builder.Append('[').Append(String.Join(",", part.ArrayAccess)).Append(']');
                    }
                }
            }
            return builder.ToString();
        }

        private static void AddIdentifier(Part part, StringBuilder builder)
        {
            if (part.IsSKZ)
            {
                builder.Append('"').Append(part.Identifier).Append('"');
            }
            else
            {
                builder.Append(part.Identifier);
            }
        }

        public string GetPath()
        {
            // A valid path is rebuilt with "." separators; an invalid one returns the stored text,
            // which for the '%' form lacks the leading '%'.
            return IsValid ? GetPath(0, ".") : Text;
        }

        public override string ToString()
        {
            if (Parts == null)
            {
                return String.Empty;
            }

            // Unlike GetPath, this renders through Part.ToString, so quotes are kept and indices
            // are joined with ", ".
            return String.Join(".", Parts.Select(part => part.ToString()).ToArray());
        }
    }

    internal static class SymbolicScanner
    {
        /// <summary>
        /// Splits text at dots that lie outside double quotes and brackets, then parses each
        /// segment. The result is marked invalid if any segment fails or a ']' closes more than was
        /// opened; an unclosed '[' or quote is not flagged here. For example, a[b.c].d gives the
        /// segments a[b.c] and d.
        /// </summary>
        public static SymbolicInfo Scan(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            bool isValid = true;
            var parts = new List<Part>();
            bool isInsideString = false;
            int brackets = 0;
            int index = 0;
            if (text.Length > 0)
            {
                switch (text[0])
                {
                    // A leading '#' is left out of the first segment: "#x.y" gives x and y.
                    case '#':
                        index = 1;
                        break;
                    // A leading '%' gives an invalid result with no parts, and the '%' is stripped
                    // from the text.
                    case '%':
                        return new SymbolicInfo(text.Substring(1), false, null);
                }
            }

            int i;
            for (i = 0; i < text.Length; ++i)
            {
                switch (text[i])
                {
                    // Inside a quoted stretch, brackets and dots are ignored.
                    case '"':
                        isInsideString = !isInsideString;
                        break;
                    case '[':
                        if (!isInsideString)
                        {
                            ++brackets;
                        }
                        break;
                    case ']':
                        if (!isInsideString)
                        {
                            --brackets;
                        }
                        break;
                    case '.':
                        if (!isInsideString && brackets == 0)
                        {
                            string substring = text.Substring(index, i - index);
                            if (!ParsePart(substring, parts))
                            {
                                isValid = false;
                            }

                            index = i + 1;
                        }
                        break;
                }
                // Once the bracket count drops below zero the result stays invalid, even if a
                // later '[' balances it.
                if (brackets < 0)
                {
                    isValid = false;
                }
            }
            // The last segment is always parsed, so "a." gives a trailing empty segment and empty
            // text gives one empty segment.
            if (index <= text.Length)
            {
                string substring = text.Substring(index, i - index);
                if (!ParsePart(substring, parts))
                {
                    isValid = false;
                }
            }
            return new SymbolicInfo(text, isValid, new PartList(parts));
        }

        /// <summary>
        /// Parses one segment: an optional quoted or bare name, then an optional index list
        /// starting at the first '['. A quote inside a bare name, or any text after a closing quote
        /// other than '[', makes the segment invalid, e.g. "a"x.
        /// </summary>
        private static Part ParsePart(string input, out bool isValid)
        {
            var name = String.Empty;
            bool isSKZ = false;
            ArrayAccess arrayAccess = null;
            bool hasName = false;
            bool hasArrayAccess = false;
            isValid = true;
            int index = 0;

            // A leading quote marks the part as quoted, and the name starts after it.
            if (index < input.Length && input[index] == '"')
            {
                isSKZ = true;
                ++index;
            }

            int i;
            for (i = index; i < input.Length; ++i)
            {
                switch (input[i])
                {
                    // The first quote after the opening one closes a quoted name; a second quote,
                    // or any quote in a bare name, is invalid.
                    case '"':
                        if (hasName)
                        {
                            isValid = false;
                        }
                        else if (isSKZ)
                        {
                            name = input.Substring(index, i - index);
                            hasName = true;
                        }
                        else
                        {
                            isValid = false;
                        }
                        break;
                    // In a bare name the first '[' ends the name and starts the index list; in a
                    // quoted name a '[' counts only after the closing quote, so "a[1]" in quotes
                    // is all name.
                    case '[':
                        if (hasName)
                        {
                            hasArrayAccess = true;
                        }
                        else if (!isSKZ)
                        {
                            name = input.Substring(index, i - index);
                            hasName = true;
                            hasArrayAccess = true;
                        }
                        break;
                    default:
                        if (hasName)
                        {
                            isValid = false;
                        }
                        break;
                }
                // Scanning stops at the first error or at the start of the index list, which is
                // handed to ScanArrayAccess from that position.
                if (!isValid || hasArrayAccess)
                {
                    break;
                }
            }
            // Without a closing quote or '[', the name runs to the end; a quoted part missing its
            // closing quote keeps everything after the opening quote, e.g. "abc yields abc.
            if (!hasName)
            {
                name = input.Substring(index, i - index);
            }

            index = i;

            if (isValid && hasArrayAccess)
            {
                string arrayAccessString;
                if (index < input.Length)
                {
                    arrayAccessString = input.Substring(index, input.Length - index);
                }
                else
                {
                    arrayAccessString = string.Empty;
                }
                isValid = ScanArrayAccess(arrayAccessString, out arrayAccess);
            }

            return new Part(name, isSKZ, arrayAccess);
        }

        /// <summary>
        /// The part is added even when it is invalid, so the list holds one part per segment of the
        /// text.
        /// </summary>
        private static bool ParsePart(string input, List<Part> parts)
        {
            bool isValid;
            var part = ParsePart(input, out isValid);
            parts.Add(part);
            return isValid;
        }

        /// <summary>
        /// Reads one or more bracket groups, such as [1][2] or [1, 2], into trimmed index strings.
        /// Commas split only at depth 1, and nested brackets and quoted text stay inside an index,
        /// so [a[1], 2] gives a[1] and 2.
        /// </summary>
        private static bool ScanArrayAccess(string input, out ArrayAccess result)
        {
            var indices = new List<string>(8);
            bool isValid = true;
            bool isInsideString = false;
            int brackets = 0;
            int index = 0;

            int i;
            for (i = index; i < input.Length; ++i)
            {
                switch (input[i])
                {
                    case '"':
                        isInsideString = !isInsideString;
                        break;
                    case '[':
                        if (!isInsideString)
                        {
                            // Opening a group at depth 0 starts a new index.
                            if (brackets == 0)
                            {
                                index = i + 1;
                            }
                            ++brackets;
                        }
                        break;
                    case ']':
                        if (!isInsideString)
                        {
                            // Closing back to depth 0 ends the current index; a ']' with no open
                            // group makes the access invalid.
                            --brackets;
                            if (brackets == 0)
                            {
                                string s = input.Substring(index, i - index);
                                indices.Add(s.Trim());
                                index = i + 1;
                            }
                            else if (brackets < 0)
                            {
                                isValid = false;
                            }
                        }
                        break;
                    case ',':
                        if (!isInsideString && brackets == 1)
                        {
                            string s = input.Substring(index, i - index);
                            indices.Add(s.Trim());
                            index = i + 1;
                        }
                        break;
                    // A character outside the quote, comma and bracket cases that appears between
                    // groups, such as the x in [1]x, is invalid.
                    default:
                        if (brackets == 0)
                        {
                            isValid = false;
                        }
                        break;
                }
                if (!isValid)
                {
                    break;
                }
            }
            // An unclosed group still contributes its partial index: [1, 2 gives 1 and 2 and stays
            // valid.
            if (brackets > 0)
            {
                string s = input.Substring(index, i - index);
                indices.Add(s.Trim());
            }

            result = new ArrayAccess(indices);
            return isValid;
        }
    }
}
