/*
 * Offers completion entries for the index positions inside the square brackets of an array or
 * string member access. DoFilter drops members that are neither arrays nor strings. FilterIndices
 * may add a reference to the whole member and then hands on to GetInterfaceIndices. That method
 * compares the number of indices typed so far with the array's dimension count. From that it
 * decides whether to list indices of the current dimension, offer the element or the array as a
 * whole, or list character positions of a string. GetArrayIndices and GetStringIndices supply the
 * index lists and give up on very large ranges, and CloneIndices builds each entry's rewritten
 * index lists from the matched access.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal sealed class ArrayAccessFilter
        : InterfaceFilterBase
    {
        #region Fields

        /// <summary>
        /// Dimensions with more elements than this, or dynamic ones, are not enumerated;
        /// GetArrayIndices then returns null or just the typed text.
        /// </summary>
        private const long c_MaxArrayIndicesCount = 10000;
        /// <summary>
        /// Upper limit on the character positions listed for a string; a longer maximum length is
        /// handled like an oversized array dimension.
        /// </summary>
        private const long c_MaxStringIndicesCount = 16382;

        #endregion

        #region Methods

        protected override IEnumerable<ISolution> DoFilter(AutoCompletionInput input, IInterfaceNavigator navigator)
        {
            if (navigator.Match == null)
            {
                return Enumerable.Empty<ISolution>();
            }

            IMember member = navigator.Match.Member;

            // Only arrays and strings accept bracketed indices, so any other type yields nothing.
            if (!member.TypeData.IsArray && !member.TypeData.IsAnyString)
            {
                return Enumerable.Empty<ISolution>();
            }

            // Only the last part of the symbolic input holds the bracket text being completed.
            Part last = input.Symbolic.Parts.Last;
            return FilterIndices(navigator.Match, last);
        }

        private IEnumerable<ISolution> FilterIndices(InterfaceMember match, Part last)
        {
            if (match == null)
            {
                yield break;
            }

            if (!match.Member.TypeData.IsArray && !match.Member.TypeData.IsAnyString)
            {
                yield break;
            }

            // When the context asks to leave structure out, no index entries are produced at all,
            // not even the whole-member reference below.
            if (Context.OmitStructure)
            {
                yield break;
            }

            // An empty current index gives an extra entry: a copy of the match whose last index
            // list IndexHelper replaces with null, offered as a structural reference if one can be
            // built.
            if (string.IsNullOrEmpty(last.ArrayAccess.Last))
            {
                string[][] indices = IndexHelper.ReplaceLastIndices(match.Indices, null);
                InterfaceMember accessToStructuralMember = match.Clone(indices);
                ISolution structuralMemberReference = GetStructuralMemberReference(accessToStructuralMember, true);
                if (structuralMemberReference != null)
                {
                    yield return structuralMemberReference;
                }
            }

            foreach (ISolution solution in GetInterfaceIndices(match, last))
            {
                yield return solution;
            }
        }

        private IEnumerable<ISolution> GetInterfaceIndices(InterfaceMember access, Part last)
        {
            // Deshalb kann eine Referenz nur aufgelöst werden, wenn der Input als solche interpretiert wurde.
            if (access.Member.TypeData.IsReference != last.HasDereference)
            {
                // A reference member is only completed when the input part was parsed with a
                // dereference, and a non-reference only when it was not; a mismatch ends the
                // enumeration.
                yield break;
            }

            // In MatchingOnly mode the index lists are narrowed to the typed prefix; otherwise the
            // full range is listed.
            bool isMatchingOnly = Context.ListMode == AutoCompletionListMode.MatchingOnly;

            ArrayAccess arrayAccess = last.ArrayAccess;
            // inputDimension is used as the 1-based position of the index being completed, and
            // identifier is that index's text so far.
            int inputDimension = arrayAccess.Count;
            string identifier = arrayAccess.Last;

            ITypeData typeData = access.Member.TypeData;
            int arrayDimensions = 0;
            if (typeData.IsArray)
            {
                arrayDimensions = typeData.ArrayDimensions.Length;
                // The array's own behaviour decides whether it can be adopted whole; the element
                // behaviour decides what happens after its last index.
                FinishingBehaviour memberBehaviour = GetMemberBehaviour(typeData);

                ITypeData elementType = typeData.ElementType;
                if (typeData.IsReference)
                {
                    // For a reference to an array the element type sits one level deeper, so it is
                    // unwrapped once more.
                    elementType = elementType.ElementType; // Ignore Reference.
                }
                FinishingBehaviour elementBehaviour = GetMemberBehaviour(elementType);

                // From the second index on, an empty current index lets the array be adopted with
                // that open index dropped, so the entry's last index list is shortened to
                // inputDimension - 1.
                if (IsNotFirstArrayDimension(inputDimension, arrayDimensions) && string.IsNullOrEmpty(identifier) && memberBehaviour.HasFlag(FinishingBehaviour.Adopt))
                {
                    yield return CreateSolution(access, FinishingBehaviour.Adopt, inputDimension - 1);
                }

                if (IsNotLastArrayDimension(inputDimension, arrayDimensions))
                {
                    // Nicht letzte Dimension => '[x,1|, *] x Index X'
                    IDimension dimension = typeData.ArrayDimensions[inputDimension - 1];
                    // Each entry fills this position and appends an empty slot for the next one.
                    // Example: for ARRAY[1..3, 0..1] with inputDimension 1, "1" to "3" are listed,
                    // and for "2" CloneIndices writes {"2", null} into a list of length 2.
                    IEnumerable<string> indices = GetArrayIndices(dimension, identifier, isMatchingOnly);

                    // Das Array is so groß, dass wir nicht alle Elemente anzeigen wollen.
                    // Obwohl nur ein Element angezeigt sein soll, bietet der Typ
                    // "FinishingBehavior.TakeIndex" den Indexraum '1'. Damit dieser angezeigt wird
                    // erzeugen wir ein (nicht matchendes) Element.
                    if (indices == null)
                    {
                        // Passing null as the params array gives CloneIndices a null values list,
                        // which it turns into a single null in the last slot, so the current
                        // position stays open.
                        yield return CreateSolution(access, FinishingBehaviour.TakeIndex, inputDimension, null);
                    }
                    else
                    {
                        foreach (string index in indices)
                        {
                            yield return CreateSolution(access, FinishingBehaviour.TakeIndex, inputDimension + 1, index, null);
                        }
                    }
                }
                else if (IsLastArrayDimension(inputDimension, arrayDimensions))
                {
                    // Letzte Array-Dimension => 'x1,2|'
                    IDimension dimension = typeData.ArrayDimensions[inputDimension - 1];
                    // In the last dimension the form of each entry depends on the element type.
                    IEnumerable<string> indices = GetArrayIndices(dimension, identifier, isMatchingOnly);

                    // Das Array is so groß, dass wir nicht alle Elemente anzeigen wollen.
                    // Es gibt aber einen definierten ArrayIndex. Deshalb erzeugen wir ein (nicht matchendes) Element.
                    // Der Nutzer hat aber keine Chance dieses Element zu adoptieren, denn der korrekte Typ ist unbekannt.
                    if (indices == null)
                    {
                        yield return CreateSolution(access, FinishingBehaviour.TakeIndex, inputDimension, null);
                        // For an oversized last dimension only this placeholder entry is given,
                        // and the element entries are skipped.
                        yield break;
                    }

                    // Elements that take an index themselves get an extra empty slot after the
                    // chosen index; Adopt or GoInside elements end the list at the chosen index.
                    if (elementBehaviour.HasFlag(FinishingBehaviour.TakeIndex))
                    {
                        foreach (string index in indices)
                        {
                            yield return CreateSolution(access, elementBehaviour, inputDimension + 1, index, null);
                        }
                    }
                    else if (elementBehaviour.HasFlag(FinishingBehaviour.Adopt) || elementBehaviour.HasFlag(FinishingBehaviour.GoInside))
                    {
                        foreach (string index in indices)
                        {
                            yield return CreateSolution(access, elementBehaviour, inputDimension, index);
                        }
                    }
                }
                else if (IsArrayElementDimension(inputDimension, arrayDimensions))
                {
                    // Array als Ganzes (es fehlt noch die letzte geschweifte Klammer) => 'x1,2, *|'
                    if (string.IsNullOrEmpty(identifier) && elementBehaviour.HasFlag(FinishingBehaviour.Adopt))
                    {
                        // The element behaviour, not the array's, must allow Adopt here, and the
                        // empty trailing index is dropped from the entry.
                        yield return CreateSolution(access, FinishingBehaviour.Adopt, inputDimension - 1);
                    }
                }

                // Step down to the element type, so the string check below also covers arrays of
                // strings.
                typeData = typeData.ElementType;
            }

            // String positions follow right after all array indices: for a plain string the first
            // index is the character position, and for a 2-dimensional array of strings it is the
            // third.
            if (typeData.IsAnyString && IsStringDimension(inputDimension, arrayDimensions))
            {
                long maxStringLength = typeData.MaxStringLength;
                long lowerBound = 1;
                // Character positions run from 1 to the declared maximum length, e.g. 1 to 10 for
                // a maximum of 10.
                IEnumerable<string> indices = GetStringIndices(lowerBound, maxStringLength, identifier, isMatchingOnly);
                FinishingBehaviour elementBehaviour = GetMemberBehaviour(typeData.ElementType);

                // Character entries are only produced when the element type of the string can be
                // adopted.
                if (elementBehaviour.HasFlag(FinishingBehaviour.Adopt))
                {
                    // Das Array is so groß, dass wir nicht alle Elemente anzeigen wollen.
                    // Obwohl nur ein Element angezeigt sein soll, bietet der Typ
                    // "FinishingBehavior.TakeIndex" den Indexraum '1'. Damit dieser angezeigt wird
                    // erzeugen wir ein (nicht matchendes) Element.
                    if (indices == null)
                    {
                        yield return CreateSolution(access, FinishingBehaviour.TakeIndex, inputDimension, null);
                    }
                    else
                    {
                        foreach (string index in indices)
                        {
                            yield return CreateSolution(access, elementBehaviour, inputDimension, index);
                        }
                    }
                }
            }
        }

        private static IEnumerable<string> GetArrayIndices(IDimension dimension, string identifier, bool matchingOnly)
        {
            long ubo = dimension.UpperBound;
            long lbo = dimension.LowerBound;
            // count is the inclusive size of the range, e.g. bounds 1..5 give 5 indices.
            long count = ubo - lbo + 1;
            if (count > c_MaxArrayIndicesCount || dimension.IsDynamic)
            {
                // Null tells the caller to emit a single placeholder entry; when text has been
                // typed, that text is returned as the only index.
                return string.IsNullOrEmpty(identifier) ? null : new [] { identifier };
            }

            // Indices are formatted with the invariant culture and produced lazily, only as the
            // caller enumerates them.
            IEnumerable<string> indices = LongRange(lbo, count).Select(i => i.ToString(CultureInfo.InvariantCulture));
            if (string.IsNullOrEmpty(identifier) || !matchingOnly)
            {
                return indices;
            }
            // This is a prefix match on the text, e.g. identifier "1" with bounds 0..12 keeps 1,
            // 10, 11 and 12.
            return indices.Where(index => index.StartsWith(identifier));
        }

        private static IEnumerable<long> LongRange(long start, long count)
        {
            // end is exclusive: start 5 with count 3 yields 5, 6, 7, and a count of zero or less
            // yields nothing.
            long end = start + count;
            for (long i = start; i < end; ++i)
            {
                yield return i;
            }
        }

        private static bool IsNotFirstArrayDimension(int inputDimension, int arrayDimensions)
        {
            return (inputDimension > 1) && (inputDimension <= arrayDimensions);
        }

        private static bool IsNotLastArrayDimension(int inputDimension, int arrayDimensions)
        {
            return inputDimension < arrayDimensions;
        }

        private static bool IsLastArrayDimension(int inputDimension, int arrayDimensions)
        {
            return inputDimension == arrayDimensions;
        }

        private static bool IsArrayElementDimension(int inputDimension, int arrayDimensions)
        {
            // True when exactly one index more than the array has dimensions has been typed.
            return inputDimension == (arrayDimensions + 1);
        }

        private static bool IsStringDimension(int inputDimension, int arrayDimensions)
        {
            return (inputDimension - arrayDimensions) == 1;
        }

        /// <summary>
        /// An entry for the access with its last index list resized to <paramref name="length"/>
        /// and ending in <paramref name="values"/>.
        /// </summary>
        private ISolution CreateSolution(InterfaceMember access, FinishingBehaviour behaviour, int length, params string[] values)
        {
            // The indices are rebuilt into new arrays, so access.Indices is not modified and can
            // serve the next entry.
            return CreateSolution(access.Clone(CloneIndices(access.Indices, length, values)), behaviour);
        }

        private string[][] CloneIndices(string[][] source, int length, string[] values)
        {
            // Every index list but the last is copied as it stands (null lists stay null); only
            // the last list is rewritten.
            string[][] clone = new string[source.Length][];
            for (int i = 0; i < source.Length - 1; ++i)
            {
                clone[i] = source[i]?.ToArray();
            }

            clone[source.Length - 1] = CloneIndices(source[source.Length - 1], length, values);
            return clone;
        }

        private string[] CloneIndices(string[] source, int length, string[] values)
        {
            string[] clone = new string[length];
            // Keeps the existing leading indices, cut off or padded with null up to length.
            Array.Copy(source, clone, Math.Min(source.Length, length));
            if (values == null)
            {
                // A null values array, as produced by a params call with null, is treated as one
                // null entry.
                values = new[] { (string)null };
            }

            if (values.Length > length)
            {
                throw new ArgumentException(@"Too much values specified.", nameof(values));
            }

            // The values overwrite the tail of the list. Example: source {"2","4"}, length 3,
            // values {"1", null}: after the copy the list is {"2","4",null}, new entries begin at
            // 1, giving {"2","1",null}.
            int newEntriesBeginAt = length - values.Length;
            Array.Copy(values, 0, clone, newEntriesBeginAt, values.Length);
            return clone;
        }

        private static IEnumerable<string> GetStringIndices(long lowerBound, long upperBound, string identifier, bool matchingOnly)
        {
            long count = upperBound - lowerBound + 1;
            if (count > c_MaxStringIndicesCount)
            {
                // Same placeholder rule as GetArrayIndices: null when nothing is typed, otherwise
                // the typed text alone.
                return string.IsNullOrEmpty(identifier) ? null : new string[] {identifier};
            }

            IEnumerable<string> indices = LongRange(lowerBound, count).Select(i => i.ToString(CultureInfo.InvariantCulture));
            if (string.IsNullOrEmpty(identifier) || !matchingOnly)
            {
                return indices;
            }
            return indices.Where(index => index.StartsWith(identifier));
        }

        #endregion
    }
}
