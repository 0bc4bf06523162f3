/*
 * Compares a V14 compatibility software type with a new SPL type on Rid, name and type class, and
 * classifies any difference. CompareAndLog drives the flow: Compare builds a flag set of the
 * differences, GetKnownIssue maps that set and the two types to a coded problem, and LogDiffs
 * turns the problem into one semicolon-separated row ending with a call stack. Both types are
 * fixed at construction and only read afterwards, so repeated calls on one comparer give the same
 * state and the same problem.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class TypeComparer
    {
        /// <summary>
        /// Stores both types as given without a null check, so a null argument only surfaces later
        /// when Compare dereferences it.
        /// </summary>
        public TypeComparer(ISplSwType v14CompatibilityType, ISplType newSplType)
        {
            this.V14CompatibilityType = v14CompatibilityType;
            this.NewSplType = newSplType;
        }

        private ISplSwType V14CompatibilityType { get; }

        private ISplType NewSplType { get; }

        public void CompareAndLog()
        {
            // The comparison runs first, and the known-issue lookup and logging run only on a
            // mismatch, so a Match produces no row and captures no stack.
            ImTypeCompareState compareState = this.Compare();
            if (compareState != ImTypeCompareState.Match)
            {
                TypeCompareProblem knownIssue = this.GetKnownIssue(compareState);
                this.LogDiffs(compareState, knownIssue);
            }
        }

        private ImTypeCompareState Compare()
        {
            // Starts at Undef and ORs in one flag for each differing property, so several
            // differences combine; for example, a differing Rid and name give DifRid | DifName.
            var state = ImTypeCompareState.Undef;

            // The cast requires NewSplType to implement ISplTypeInternal; any other implementation
            // throws InvalidCastException here.
            if (this.V14CompatibilityType.Rid != ((ISplTypeInternal)this.NewSplType).Rid)
            {
                state |= ImTypeCompareState.DifRid;
            }

            // Names are compared ignoring case under the invariant culture, so names that differ
            // only in letter case do not set DifName.
            if (!string.Equals(this.V14CompatibilityType.Name, this.NewSplType.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                state |= ImTypeCompareState.DifName;
            }

            if (this.V14CompatibilityType.TypeClass != this.NewSplType.TypeClass)
            {
                state |= ImTypeCompareState.DifType;
            }

            // The state becomes Match only when it is still Undef, and CompareAndLog treats Match
            // as no difference.
            if (state == ImTypeCompareState.Undef)
            {
                state = ImTypeCompareState.Match;
            }

            return state;
        }

        /// <summary>
        /// Runs every rule in order, and each match overwrites the previous result, so the last
        /// matching rule wins; for example, a Struct type with Rid 0 and state DifRid first gets
        /// P06, then P07 replaces it. If no rule matches, the default-constructed problem is
        /// returned. Most rules compare the state with == instead of testing a single flag, so they
        /// match only that exact combination.
        /// </summary>
        private TypeCompareProblem GetKnownIssue(ImTypeCompareState compareState)
        {
            var knownIssue = new TypeCompareProblem();

            // Undef Type
            if (this.V14CompatibilityType.TypeClass == TypeClass.Undef)
            {
                knownIssue = new TypeCompareProblem("P01", "P01: Undef Type (Rid, Name)");
                // Only this rule turns logging off; a later match replaces the whole object, so
                // this setting is lost if any later rule also applies.
                knownIssue.ShouldBeLogged = false;
            }

            // Db ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.DB && this.V14CompatibilityType.Name == "Block_DB" &&
                this.NewSplType.TypeClass == TypeClass.DB && this.NewSplType.Name.IsNullOrEmpty())
            {
                // Matches when the legacy name is exactly "Block_DB" (case-sensitive, unlike
                // Compare) and the new DB has no name; the FB, UDT, FC, SDT and SFC rules below
                // follow the same pattern.
                knownIssue = new TypeCompareProblem("P02", "P02: DB Ref by Number (Rid, Name)");
            }

            // FB ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.FB && this.V14CompatibilityType.Name == "Block_FB" &&
                this.NewSplType.TypeClass == TypeClass.FB && this.NewSplType.Name.IsNullOrEmpty())
            {
                knownIssue = new TypeCompareProblem("P02", "P02: FB Ref by Number (Rid, Name)");
            }

            // UDT ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.UDT && this.V14CompatibilityType.Name == "Block_UDT" &&
                this.NewSplType.TypeClass == TypeClass.UDT && this.NewSplType.Name.IsNullOrEmpty())
            {
                knownIssue = new TypeCompareProblem("P02", "P02: UDT Ref by Number (Rid, Name)");
            }

            // Fc ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.FC && this.V14CompatibilityType.Name == "Block_FC" &&
                this.NewSplType.TypeClass == TypeClass.FC && this.NewSplType.Name.IsNullOrEmpty())
            {
                knownIssue = new TypeCompareProblem("P02", "P02: FC Ref by Number (Rid, Name)");
            }

            // Sdt ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.SDT && this.V14CompatibilityType.Name == "Block_SDT" &&
                this.NewSplType.TypeClass == TypeClass.SDT && this.NewSplType.Name.IsNullOrEmpty())
            {
                knownIssue = new TypeCompareProblem("P02", "P02: SDT Ref by Number (Rid, Name)");
            }

            // Sfc ref by number
            if (this.V14CompatibilityType.TypeClass == TypeClass.SFC && this.V14CompatibilityType.Name == "Block_SFC" &&
                this.NewSplType.TypeClass == TypeClass.SFC && this.NewSplType.Name.IsNullOrEmpty())
            {
                knownIssue = new TypeCompareProblem("P02", "P02: SFC Ref by Number (Rid, Name)");
            }

            // Diffs due to wrong Rid for arrays
            if (this.V14CompatibilityType.TypeClass == TypeClass.Array && compareState == ImTypeCompareState.DifRid)
            {
                // The cast assumes that a new type compared as Array implements ISplArrayType; the
                // exact DifRid state means the type classes agreed, and a Struct element type
                // selects P07.
                if (((ISplArrayType)this.NewSplType).ElementType.TypeClass == TypeClass.Struct)
                {
                    knownIssue = new TypeCompareProblem("P07", "P07: Wrong Rid from Struct in IecplType");
                }
                else if (this.V14CompatibilityType.Rid == 33619998u || this.V14CompatibilityType.Rid == 33619999u)
                {
                    // These two specific Rid values get the P11 code, which the Timer/Counter rule
                    // further down also uses.
                    knownIssue = new TypeCompareProblem("P11", "P11: Different RIDs due to new Timer/Counter Types");
                }
                else
                {
                    knownIssue = new TypeCompareProblem("P03", "P03: Wrong Rid from Member in OST");
                }
            }

            // Diffs due to wrong Name in OST for arrays
            if (this.V14CompatibilityType.TypeClass == TypeClass.Array && compareState == ImTypeCompareState.DifName)
            {
                knownIssue = new TypeCompareProblem("P04", "P04: Wrong Name in OST for arrays");
            }

            // Diffs due to wrong Rid for dynamic (w)string
            if (this.V14CompatibilityType.TypeClass == TypeClass.String || this.V14CompatibilityType.TypeClass == TypeClass.WString)
            {
                if (compareState == ImTypeCompareState.DifRid)
                {
                    // Matches only a pure Rid difference; a string whose name also differs falls
                    // to the P12 or P16 rules below.
                    knownIssue = new TypeCompareProblem("P05", "P05: Wrong Rid for dynamic (w)string");
                }
            }

            // Diffs due to wrong Type setup in Test
            if (this.V14CompatibilityType.Rid == 0 && this.V14CompatibilityType.TypeClass != TypeClass.Undef)
            {
                // A zero legacy Rid on a defined type selects P06 whatever the compare state,
                // though any later rule can still override it.
                knownIssue = new TypeCompareProblem("P06", "P06: Diffs due to wrong Type setup in Test");
            }

            // Diffs due to wrong Rid from Struct in IecplType
            if (this.V14CompatibilityType.TypeClass == TypeClass.Struct && compareState == ImTypeCompareState.DifRid)
            {
                knownIssue = new TypeCompareProblem("P07", "P07: Wrong Rid from Struct in IecplType");
            }

            // Diffs due to wrong Rid from SFBs
            if (this.V14CompatibilityType.TypeClass == TypeClass.SFB || this.V14CompatibilityType.TypeClass == TypeClass.SFC)
            {
                if (compareState == ImTypeCompareState.DifRid)
                {
                    knownIssue = new TypeCompareProblem("P08", "P08: Wrong Rid for SFBs");
                }
            }

            // Diffs due to missing name in IecplType for MultiFB
            if (this.V14CompatibilityType.TypeClass == TypeClass.MultiFB && string.IsNullOrEmpty(this.NewSplType.Name) && compareState == ImTypeCompareState.DifName)
            {
                // Requires an empty new name and exactly DifName; with a non-empty new name, the
                // P10 rule below applies instead.
                knownIssue = new TypeCompareProblem("P09", "P09: Missing name in IecplType for Multi_FB");
            }

            // Diffs due to missing name in IecplType for UDT
            if (this.V14CompatibilityType.TypeClass == TypeClass.UDT && !string.IsNullOrEmpty(this.V14CompatibilityType.Name) &&
                string.IsNullOrEmpty(this.NewSplType.Name) && compareState == ImTypeCompareState.DifName)
            {
                // Unlike the MultiFB variant of P09, this rule also requires the legacy UDT name
                // to be non-empty.
                knownIssue = new TypeCompareProblem("P09", "P09: Missing name in IecplType for Block_UDT");
            }

            // Invalid name in IecplType for lib types
            if (this.V14CompatibilityType.TypeClass == TypeClass.MultiFB || this.V14CompatibilityType.TypeClass == TypeClass.MultiSFB)
            {
                if (!string.IsNullOrEmpty(this.NewSplType.Name) && compareState == ImTypeCompareState.DifName)
                {
                    knownIssue = new TypeCompareProblem("P10", "P10: Invalid name in IecplType for members with lib types");
                }
            }

            // Diffs due to new Timer/Counter Types
            if (this.V14CompatibilityType.TypeClass == TypeClass.Counter || this.V14CompatibilityType.TypeClass == TypeClass.Timer)
            {
                if (compareState == ImTypeCompareState.DifRid)
                {
                    knownIssue = new TypeCompareProblem("P11", "P11: Different RIDs due to new Timer/Counter Types");
                }
            }

            // Diffs due to wrong Rid and Name for (w)string member in OST
            if (this.V14CompatibilityType.TypeClass == TypeClass.String || this.V14CompatibilityType.TypeClass == TypeClass.WString)
            {
                // Matches when only the legacy name holds an index bracket and both Rid and name
                // differ; a null new name counts as lacking the bracket.
                if (!string.IsNullOrEmpty(this.V14CompatibilityType.Name) && this.V14CompatibilityType.Name.Contains("[") &&
                    (this.NewSplType.Name == null || !this.NewSplType.Name.Contains("[")) && compareState == (ImTypeCompareState.DifRid | ImTypeCompareState.DifName))
                {
                    knownIssue = new TypeCompareProblem("P12", "P12: Wrong Rid and Name for (w)string member in OST");
                }
            }

            // Wrong OperandType for FBTs
            if (this.V14CompatibilityType.TypeClass == TypeClass.MultiFB && this.NewSplType.TypeClass == TypeClass.MultipleInstance
                && compareState == ImTypeCompareState.DifType)
            {
                // Matches a MultiFB that the new type reports as MultipleInstance, with the type
                // class as the only difference.
                knownIssue = new TypeCompareProblem("P13", "P13: Wrong OperandType in OST for FBTs in BIS");
            }

            // Diffs due to wrong Rid for ArrayDbs
            if (this.V14CompatibilityType.TypeClass == TypeClass.DB && compareState == ImTypeCompareState.DifRid)
            {
                // IsArrayDbRid chooses between two codes; the P16 code is also used by the
                // (w)string array-member rule that follows.
                if (this.IsArrayDbRid(this.V14CompatibilityType.Rid))
                {
                    knownIssue = new TypeCompareProblem("P14", "P14: Wrong Rid for ArrayDbs in IecplType");
                }
                else
                {
                    knownIssue = new TypeCompareProblem("P16", "P16: Wrong Rid for ArrayDbs in OST");
                }
            }

            // Diffs due to wrong Type for DTL/ErrorStruct in IecplType
            if (this.V14CompatibilityType.TypeClass == TypeClass.DTL || this.V14CompatibilityType.TypeClass == TypeClass.ErrorStruct)
            {
                if (compareState == ImTypeCompareState.DifType)
                {
                    knownIssue = new TypeCompareProblem("P15", "P15: Wrong Type for DTL/ErrorStruct in IecplType");
                }
            }

            // Diffs due to wrong Rid in BIS for (w)string array-members
            if (this.V14CompatibilityType.TypeClass == TypeClass.String || this.V14CompatibilityType.TypeClass == TypeClass.WString)
            {
                if (!string.IsNullOrEmpty(this.V14CompatibilityType.Name) && !this.V14CompatibilityType.Name.Contains("[") &&
                    this.NewSplType.Name != null && this.NewSplType.Name.Contains("[") && (compareState == ImTypeCompareState.DifName))
                {
                    // Mirrors P12: here only the new name holds a bracket, and the state is
                    // exactly DifName.
                    knownIssue = new TypeCompareProblem("P16", "P16: BIS delivers wrong RID for (w)string array-member --> wrong RID and display");
                }
            }

            return knownIssue;
        }

        /// <summary>
        /// Returns true if bit 0x08000000 is set or if the upper 16 bits equal 0x0201; for example,
        /// 0x02010005 shifted right by 16 gives 0x0201, so it returns true.
        /// </summary>
        private bool IsArrayDbRid(uint rid)
        {
            return (rid & 0x08000000u) > 0 || (rid >> 16 == 0x0201);
        }

        /// <summary>
        /// Writes nothing for a problem whose ShouldBeLogged is off; otherwise it builds one row of
        /// nine semicolon-separated columns: problem text, compare state, legacy Rid, type class
        /// and name, new Rid, type class and name, and the call stack.
        /// </summary>
        private void LogDiffs(ImTypeCompareState compareState, TypeCompareProblem problem)
        {
            if (!problem.ShouldBeLogged)
            {
                return;
            }

            var sb = new StringBuilder();

            this.LogCategory(sb, problem.Text);
            this.AddColumnSeparator(sb);

            this.LogCompareState(sb, compareState);
            this.AddColumnSeparator(sb);

            this.LogOperandSoftwareType(sb);
            this.AddColumnSeparator(sb);

            this.LogSplType(sb);
            this.AddColumnSeparator(sb);

            // Appended last, so the stack column ends the row with no separator after it.
            this.LogStackTraceInfo(sb);

            var fileName = @"D:\Tmp\TypeSystemCompare";
            // Undef problems share the base file name, while every other problem gets its category
            // appended; for example, category P05 gives a name ending in _P05.csv.
            if (!problem.IsUndefProblem)
            {
                fileName += "_" + problem.Category;
            }

            fileName += ".csv";
        }

        private void AddColumnSeparator(StringBuilder sb)
        {
            sb.Append(";");
        }

        private void LogCategory(StringBuilder sb, string category)
        {
            sb.Append(category);
        }

        private void LogCompareState(StringBuilder sb, ImTypeCompareState compareState)
        {
            // Quoted so the whole state text stays one field, even if it contains separator
            // characters.
            sb.Append("\"" + compareState.ToString() + "\"");
        }

        private void LogOperandSoftwareType(StringBuilder sb)
        {
            // Fills three columns by itself, so LogDiffs adds only one separator after it.
            sb.Append(this.V14CompatibilityType.Rid);
            this.AddColumnSeparator(sb);

            sb.Append(this.V14CompatibilityType.TypeClass);
            this.AddColumnSeparator(sb);

            sb.Append("\"" + $"{this.V14CompatibilityType.Name}" + "\"");
        }

        private void LogSplType(StringBuilder sb)
        {
            // The Rid column is left empty when the new type does not implement ISplTypeInternal,
            // instead of throwing as the cast in Compare does.
            sb.Append(this.NewSplType is ISplTypeInternal ? ((ISplTypeInternal)this.NewSplType).Rid.ToString() : string.Empty);
            this.AddColumnSeparator(sb);

            // A null new type appends nothing here and an empty quoted name below, because the
            // null-conditional yields null and Append of a null object adds nothing.
            sb.Append(this.NewSplType?.TypeClass);
            this.AddColumnSeparator(sb);

            sb.Append("\"" + $"{this.NewSplType?.Name}" + "\"");
        }

        private void LogStackTraceInfo(StringBuilder sb)
        {
            // In a direct call chain, Skip(3) passes over this method, LogDiffs and CompareAndLog,
            // so the list starts at the caller of CompareAndLog and keeps at most 30 frames.
            var stackTrace = new StackTrace();
            var stackFrames = stackTrace.GetFrames();
            var callfunctions = stackFrames.Skip(3).Take(30).Select(sf =>
            {
                var mi = sf.GetMethod();
                // A frame with a declaring type gives its full type name, a dot and the method
                // name; the ?? applies only to the other branch, and the entries are concatenated
                // with no separator.
                return mi.DeclaringType != null ? mi.DeclaringType.FullName + "." + mi.Name : mi.Name ?? string.Empty;
            });

            sb.Append("\"");

            foreach (var callfunction in callfunctions)
            {
                sb.Append(callfunction);
            }

            sb.Append("\"");
        }
    }
}
