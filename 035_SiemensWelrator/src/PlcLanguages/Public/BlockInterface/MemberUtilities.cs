namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

    /// <summary>Static utility methods for members</summary>
    [PublicUse]
    public static class MemberUtilities
    {
        /// <summary>
        /// Prefix for the names from AsPropertyName. An enum name X becomes this prefix followed by
        /// X.
        /// </summary>
        public const string PropertyNamePrefix = "PlcLanguages.BlockInterfaceService.";

        private static readonly IDictionary<MemberProperty, string> s_Enum2String;
        private static readonly IDictionary<MemberProperty, string> s_Enum2PropertyName;
        private static readonly IDictionary<Section, string> s_Section2String;
        private static readonly IDictionary<Accessibility, string> s_Accessibility2String;
        private static readonly IDictionary<ParameterArea, string> s_ParameterArea2String;

        static MemberUtilities()
        {
            // Each table maps every declared enum value to its name. For property names the prefix
            // is prepended.
            FillAsStringDictionary(out s_Enum2String);
            FillAsStringDictionary(out s_Enum2PropertyName, PropertyNamePrefix);
            // HmiReadonly maps to the HmiWritable property name. AsMemberProperty on that name
            // returns HmiReadonly, and the prefixed "HmiReadonly" name finds nothing.
            s_Enum2PropertyName[MemberProperty.HmiReadonly] = "PlcLanguages.BlockInterfaceService.HmiWritable";

            FillAsStringDictionary(out s_Section2String);
            // Dynamic is shown as "Temp". TryParseSection accepts both "Temp" and "dynamic".
            s_Section2String[Section.Dynamic] = "Temp";

            FillAsStringDictionary(out s_ParameterArea2String);

            FillAsStringDictionary(out s_Accessibility2String);
        }

        private static void FillAsStringDictionary<T>(out IDictionary<T, string> stringDictionary, string prefix = "")
        {
            // Enum.GetValues returns one entry per declared name. Two names with the same value
            // would make Add throw and fail the type initializer, so these enums must not alias
            // values. Undeclared combinations of flags get no entry.
            var values = Enum.GetValues(typeof(T));
            stringDictionary = new Dictionary<T, string>(values.Length);
            foreach (T v in values)
            {
                stringDictionary.Add(v, prefix + v);
            }
        }

        /// <summary>Returns a string representation.</summary>
        /// <returns>string representation for <see cref="MemberProperty"/></returns>        
        public static string AsString(this MemberProperty p)
        {
            string result;
            // TryGetValue leaves result null when missing, so undeclared values such as combined
            // flags give null.
            s_Enum2String.TryGetValue(p, out result);
            return result;
        }

        /// <summary>Returns a property name representation.</summary>
        /// <returns>name of the property for this <see cref="MemberProperty"/></returns>        
        public static string AsPropertyName(this MemberProperty p)
        {
            string result;
            s_Enum2PropertyName.TryGetValue(p, out result);
            return result;
        }

        /// <summary>Converts a string representation into a <c>MemberProterty</c>.</summary>
        /// <returns>The <c>MemberProperty</c> when a conversion was successful; otherwise, <c>default(MemberProperty)</c></returns>
        public static MemberProperty AsMemberProperty(string propertyName)
        {
            // Linear, case-sensitive scan over the property names. With no match the result is the
            // key of a default pair, i.e. default(MemberProperty).
            return s_Enum2PropertyName.FirstOrDefault(x => x.Value == propertyName).Key;
        }

        /// <summary>Returns a string representation.</summary>
        /// <returns>string representation for <see cref="Section"/></returns>        
        public static string AsString(this Section section)
        {
            string result;
            s_Section2String.TryGetValue(section, out result);
            return result;
        }

        /// <summary>Returns a string representation.</summary>
        /// <returns>string representation for <see cref="Accessibility"/></returns>        
        public static string AsString(this Accessibility acc)
        {
            string result;
            s_Accessibility2String.TryGetValue(acc, out result);
            return result;
        }

        /// <summary>Returns a string representation.</summary>
        /// <returns>string representation for <see cref="ParameterArea"/></returns>
        public static string AsString(this ParameterArea pa)
        {
            string result;
            s_ParameterArea2String.TryGetValue(pa, out result);
            return result;
        }

        /// <summary>
        /// Try to parse a string to a section
        /// </summary>
        /// <param name="section">Name of the section, not null</param>
        /// <returns>The matching section; NotSet if the name matches no section.</returns>
        public static Section TryParseSection(this string section)
        {
            foreach (var kvp in s_Section2String)
            {
                // Case-insensitive. A null name matches nothing and ends as NotSet.
                if (kvp.Value.Equals(section, StringComparison.InvariantCultureIgnoreCase))
                    return kvp.Key;
            }

            // Accepts Dynamic's own enum name even though its table entry was replaced by "Temp".
            return "dynamic".Equals(section, StringComparison.InvariantCultureIgnoreCase)
                ? Section.Dynamic
                : Section.NotSet;
        }

        /// <summary>
        /// Check if a property is contained in property flags
        /// </summary>
        /// <param name="p">Flags to test</param>
        /// <param name="check">Flag(s) to test if it exists in first flags</param>
        /// <returns>true if property toCheck exists in flags</returns>
        public static bool Has(this MemberProperty p, MemberProperty check)
        {
            // All flags in check must be set, so a zero check always returns true. E.g. with p =
            // 0b0110, check 0b0010 gives true and check 0b0011 gives false.
            return (p & check) == check;
        }

        /// <summary>
        /// Check if a property is contained in property flags
        /// </summary>
        /// <param name="p">Flags to test</param>
        /// <param name="check">Flag(s) to test if it exists in first flags</param>
        /// <returns>true if property toCheck exists in flags</returns>
        public static bool HasAny(this MemberProperty p, MemberProperty check)
        {
            // True if at least one flag is shared, so a zero check always returns false.
            return (p & check) != 0;
        }

        /// <summary>
        /// Check if a property property flag it is a single flag
        /// </summary>
        /// <param name="check">Flag to test</param>
        /// <returns>true if flag has only one property set</returns>
        public static bool IsSingle(this MemberProperty check)
        {
            // Required: with no bit set, the shift loop below would never end.
            if (check == 0)
                return false;

            uint flags = (uint)check;
            // Drops trailing zero bits, e.g. 0b0100 becomes 1 (single) and 0b0110 becomes 0b11
            // (not single).
            while ((flags & 1) == 0)
                flags >>= 1;

            return flags == 1;
        }

        #region IMemberContainer

        /// <summary>Add a new child element at the specified index. </summary>
        /// <param name="parent">The parent container to add the member to.</param>
        /// <param name="cps"> <see cref="CreationParameters"/> for the member to be created</param>
        /// <param name="index">Zero based index of the element where to stick in the new member.</param>
        /// <returns>Returns the newly created child member</returns>
        public static IMember AddChild(this IMemberContainer parent, CreationParameters cps, int index)
        {
            // A container without a Children collection is reported as a null parent.
            if (parent?.Children == null)
                throw new ArgumentNullException(nameof(parent));

            return parent.Children.Insert(index, cps);
        }

        /// <summary>Add a new child element after the last child of the given container. </summary>
        /// <param name="parent">The parent container to add the member to.</param>
        /// <param name="cps"> <see cref="CreationParameters"/> for the member to be created</param>
        /// <returns>Returns the newly created child member</returns>

        public static IMember AddChild(this IMemberContainer parent, CreationParameters cps)
        {
            if (parent?.Children == null)
                throw new ArgumentNullException(nameof(parent));

            return parent.Children.Add(cps);
        }

        /// <summary>Add a new child element after the last child of the given container. </summary>
        /// <param name="parent">The parent container to add the member to.</param>
        /// <param name="typeName">name of of the new member type</param>
        /// <returns>Returns the newly created child member</returns>
        public static IMember AddChild(this IMemberContainer parent, string typeName)
        {
            if (parent?.Children == null)
                throw new ArgumentNullException(nameof(parent));

            return parent.Children.Add(new CreationParameters(typeName));
        }

        /// <summary>Add a new child element after the last child of the given container. </summary>
        /// <param name="parent">The parent container to add the member to.</param>
        /// <param name="name">Name of the new member.</param>
        /// <param name="typeName">Name of the new member type</param>
        /// <returns>Returns the newly created child member</returns>
        public static IMember AddChild(this IMemberContainer parent, string name, string typeName)
        {
            if (parent?.Children == null)
                throw new ArgumentNullException(nameof(parent));

            return parent.Children.Add(new CreationParameters(name, typeName));
        }

        /// <summary>Gets the remanence for compiler.</summary>
        /// <param name="member">The member.</param>
        /// <returns>remanance as parameter area for compiler</returns>
        public static ParameterArea GetRemanenceForCompiler(this IMember member)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            var remanence = member.Remanence;
            // NotSet falls back to Static for symbolic access blocks and to Retain otherwise. An
            // area that was set explicitly is returned unchanged.
            if (remanence == ParameterArea.NotSet)
            {
                remanence = member.MemberView.TypeData.IsSymbolicAccessBlock
                    ? ParameterArea.Static
                    : ParameterArea.Retain;
            }

            return remanence;
        }

        #endregion

        /// <summary>Gets the full qualified name with colon separated path.</summary>
        /// <param name="member">The member.</param>        
        /// <param name="separator">the separating character</param>
        /// <param name="nameQuoter">custom name quoter or null</param>
        /// <returns>the full qualified name</returns>
        public static string GetFullName(this IMemberContainer member, char separator = ':', Func<IMemberContainer, string> nameQuoter = null)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            // A member that is its own view is the root. Only its name is returned, quoted if a
            // quoter is given.
            if (member.Equals(member.MemberView))
            {
                return nameQuoter != null ? nameQuoter.Invoke(member) : member.Name;
            }

            if (nameQuoter == null)
            {
                // Without a quoter, AccessPath.FromMember builds the path; it throws
                // ArgumentException when member is not an IMember.
                return AccessPath.FromMember(member).ToString(separator.ToString());
            }

            var parts = new List<string>(4);
            // Walks up to the root without a parent, which is not included. Parts are prepended so
            // the outermost comes first.
            while (member?.Parent != null)
            {
                // Sections and members with Id 49u are left out of the name.
                if (member.Id != 49u && !member.IsSection)
                {
                    parts.Insert(0, nameQuoter.Invoke(member));
                }

                // For an array element the quoted element stands for the array too, so the array
                // member itself is stepped over.
                if (member.MemberID.IsArrayElement)
                {
                    member = member.Parent;
                }

                member = member.Parent;
            }

            return string.Join(separator.ToString(), parts);
        }

        /// <summary>
        /// Sets the access to a member to be accessible or not.
        /// </summary>
        /// <param name="member">The element to set the access.</param>
        /// <param name="hmiAccessible">Whether the member is accessible from HMI. `true` for a member that is accessible from Hmi, `false` otherwise.</param>
        /// <param name="hmiVisible">Whether the member should be visible in HMI access at all.</param>
        /// <param name="hmiReadOnly">Whether the member is hmi readonly. `true` for a member that is hmi readonly (input values), `false` for writable accesses.</param>
        /// <returns>whether change of the HmiAccess attributes was done (required compiler handling)</returns>
        public static bool SetHmiFlags(this IMember member, bool? hmiAccessible = null, bool? hmiVisible = null, bool? hmiReadOnly = null)
        {
            // An accessible member takes every requested value, including IsHmiAccessible = false,
            // and always reports a change.
            if (member.IsHmiAccessible)
            {
                if (hmiReadOnly != null)
                    member.IsHmiReadonly = hmiReadOnly.Value;

                if (hmiVisible != null)
                    member.IsHmiVisible = hmiVisible.Value;

                if (hmiAccessible != null)
                    member.IsHmiAccessible = hmiAccessible.Value;

                return true;
            }

            // An inaccessible member changes only when asked to become accessible. IsHmiAccessible
            // is set before the other two flags.
            if (hmiAccessible != null && hmiAccessible.Value)
            {
                member.IsHmiAccessible = true;

                if (hmiVisible != null)
                    member.IsHmiVisible = hmiVisible.Value;

                if (hmiReadOnly != null)
                    member.IsHmiReadonly = hmiReadOnly.Value;

                return true;
            }

            // Nothing is written here. True only when every requested visible or readonly value
            // already matches. False when a request cannot be applied to an inaccessible member.
            return (hmiVisible == null || hmiVisible.Value == member.IsHmiVisible) && (hmiReadOnly == null || hmiReadOnly.Value == member.IsHmiReadonly);
        }

        #region Sequence Utility

        public static void ForEach<T>(this IEnumerable<T> sequence, Action<T> action)
        {
            // Not an iterator, so null arguments throw at the call and the action runs eagerly.
            if (sequence == null)
                throw new ArgumentNullException(nameof(sequence));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            foreach (var t in sequence)
            {
                action.Invoke(t);
            }
        }

        public static void ForEachWhile<T>(this IEnumerable<T> sequence, Func<T, bool> action)
        {
            if (sequence == null)
                throw new ArgumentNullException(nameof(sequence));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            foreach (var t in sequence)
            {
                // The element for which action returns false has already been processed;
                // enumeration stops after it.
                if (!action.Invoke(t))
                    return;
            }
        }

        /// <summary>
        /// Pre-order depth-first walk without recursion, e.g. A(B, C), D yields A, B, C, D.
        /// Arguments are not checked, and as an iterator nothing runs until enumeration.
        /// </summary>
        public static IEnumerable<T> RecursiveAll<T>(this IEnumerable<T> sequence, Func<T, bool> iterateChildren = null) where T : class, IEnumerable<T>
        {
            var enumStack = new Stack<IEnumerator<T>>(8);
            var enumerator = sequence.GetEnumerator();
            while (true)
            {
                bool useCurrent = false;
                // useCurrent is set when a child enumerator was already advanced to test it for
                // emptiness. Its first element is then read from Current without another MoveNext.
                while (useCurrent || enumerator.MoveNext())
                {
                    useCurrent = false;
                    var child = enumerator.Current;
                    yield return child;

                    // Null elements are yielded but not descended into. An element for which
                    // iterateChildren returns false is kept, but its subtree is skipped.
                    if (child != null && (iterateChildren == null || iterateChildren.Invoke(child)))
                    {
                        var subEnumerator = child.GetEnumerator();
                        if (subEnumerator.MoveNext())
                        {
                            // The parent's enumerator is parked here and resumed after the subtree
                            // ends.
                            enumStack.Push(enumerator);
                            enumerator = subEnumerator;
                            useCurrent = true;
                        }
                    }
                }

                // An empty stack means the top-level sequence is exhausted.
                if (enumStack.Count == 0)
                    yield break;

                enumerator = enumStack.Pop();
            }
        }


        /// <summary>
        /// Level-by-level walk, e.g. A(B, C), D yields A, D, B, C. Each element becomes a source
        /// for the next level, and the loop ends after a level that yields nothing.
        /// </summary>
        public static IEnumerable<T> RecursiveAllDepthLast<T>(this IEnumerable<T> sequence) where T : class, IEnumerable<T>
        {
            PEList<IEnumerable<T>> oldLevel = new PEList<IEnumerable<T>>();
            oldLevel.Add(sequence);
            while (oldLevel.Count > 0)
            {
                // Capacity of at least 32 is only a sizing hint.
                var nextLevel = new PEList<IEnumerable<T>>(System.Math.Max(oldLevel.Count, 32));
                foreach (var level in oldLevel)
                {
                    foreach (var element in level)
                    {
                        yield return element;
                        nextLevel.Add(element);
                    }
                }
                oldLevel = nextLevel;
            }
        }
        #endregion
    }
}
