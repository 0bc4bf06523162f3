/*
 * A value type holding one integer key, ordered, compared and hashed by that integer alone.
 */
namespace Siemens.Welrator.Safety.Model {
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame.Private;
    /// <summary>
    /// One element of ArrayOfKeys: a key of the F password, two bytes packed high byte first.
    /// </summary>
    [Serializable]
    public struct FKeyStructure: ICopyOnModifySupport, ICopyOnModifySupport<FKeyStructure>, IComparable, IEquatable<FKeyStructure> {
        public FKeyStructure(int paramKey) {
            this.Key = paramKey;
        }
        public int Key { get; set; }
        object ICopyOnModifySupport.Clone() {
            return this;
        }
        FKeyStructure ICopyOnModifySupport<FKeyStructure>.Clone() {
            return this;
        }
        void ICopyOnModifySupport.RemoveFromMemory() {
        }
        public int CompareTo(object obj) {
            // Null sorts first. An object of another type throws InvalidCastException at the cast.
            return obj == null ? 1 : this.Key.CompareTo(((FKeyStructure)(obj)).Key);
        }
        public bool Equals(FKeyStructure obj) {
            return this.Key == obj.Key;
        }
        public override bool Equals(object obj) {
            return obj is FKeyStructure other && Equals(other);
        }
        public override int GetHashCode() {
            // The key is its own hash, which matches Equals: equal keys hash alike.
            return this.Key;
        }
    }
}
