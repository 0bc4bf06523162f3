/*
 * A value type pairing a call name with a compiler selector, ordered, compared and hashed over
 * both strings. Its copy-on-modify members have no state to manage, so cloning yields a boxed copy
 * of the value.
 */
namespace Siemens.Welrator.Safety.Model {
    using System;
    using Siemens.Automation.ObjectFrame.Private;
    /// <summary>
    /// One element of ArrayOfCompilerSelectorElements: the compiler selector used for a call name.
    /// Members compare in declaration order: CallName, then CompilerSelector.
    /// </summary>
    [Serializable]
    public struct CompilerSelectorElement: ICopyOnModifySupport, ICopyOnModifySupport<CompilerSelectorElement>, IManagedMemoryInfo, IComparable, IEquatable<CompilerSelectorElement> {
        public CompilerSelectorElement(string paramCallName, string paramCompilerSelector) {
            this.CallName = paramCallName;
            this.CompilerSelector = paramCompilerSelector;
        }
        public string CallName { get; set; }
        public string CompilerSelector { get; set; }
        /// <summary>
        /// Because this is a struct, returning this gives a copy of the value, so no deep clone is
        /// needed.
        /// </summary>
        object ICopyOnModifySupport.Clone() {
            return this;
        }
        CompilerSelectorElement ICopyOnModifySupport<CompilerSelectorElement>.Clone() {
            return this;
        }
        void ICopyOnModifySupport.RemoveFromMemory() {
        }
        /// <summary>
        /// Each string member counts as one pointer plus the helper's estimate for its text.
        /// </summary>
        int IManagedMemoryInfo.GetEstimatedSize() {
            return (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.CallName)) + (System.IntPtr.Size + GeneratedCodeHelper.EstimateSizeOfString(this.CompilerSelector));
        }
        public int CompareTo(object obj) {
            // Null sorts before any element. An object of another type throws InvalidCastException
            // at the cast below.
            if (obj == null) {
                return 1;
            }
            CompilerSelectorElement o = ((CompilerSelectorElement)(obj));
            // The first comparison starts from 0, and its result is passed into the second.
            return GeneratedCodeHelper.CompareStrings(GeneratedCodeHelper.CompareStrings(0, this.CallName, o.CallName), this.CompilerSelector, o.CompilerSelector);
        }
        public bool Equals(CompilerSelectorElement obj) {
            return GeneratedCodeHelper.EquateStrings(GeneratedCodeHelper.EquateStrings(true, this.CallName, obj.CallName), this.CompilerSelector, obj.CompilerSelector);
        }
        public override bool Equals(object obj) {
            return obj is CompilerSelectorElement other && Equals(other);
        }
        public override int GetHashCode() {
            // Null members add 0. Because the two hashes are summed, swapping the two values gives
            // the same hash.
            return (this.CallName?.GetHashCode() ?? 0) + (this.CompilerSelector?.GetHashCode() ?? 0);
        }
    }
}
