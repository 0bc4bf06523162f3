/*
 * A value type holding the printable facts of one F parameter a block is called with: the
 * instruction, the parameter's name, source and value, a type key, and where the call is used. Its
 * ordering walks every member in turn and passes each result on, and equality is defined by that
 * ordering. Cloning returns a copy of the value, since a struct has no shared state.
 */
namespace Siemens.Welrator.Safety.Model {
    using System;
    using Siemens.Automation.ObjectFrame.Private;
    /// <summary>
    /// One element of ArrayOfFCalleeParameterPrintDataElements: how a block is called with one F
    /// parameter, kept for the print of the called block. Members compare in declaration order.
    /// </summary>
    [Serializable]
    public struct FCalleeParameterPrintDataElement: ICopyOnModifySupport, ICopyOnModifySupport<FCalleeParameterPrintDataElement>, IComparable, IEquatable<FCalleeParameterPrintDataElement> {
        public string Instruction { get; set; }
        public string InstructionName { get; set; }
        public string ParameterName { get; set; }
        public string ParameterSourceName { get; set; }
        public string ParameterValue { get; set; }
        public int TypeKey { get; set; }
        public string UsedInNetworkNumber { get; set; }
        public string UsedInRuntimegroupForPrint { get; set; }
        public string UsedInstanceData { get; set; }
        object ICopyOnModifySupport.Clone() {
            return this;
        }
        FCalleeParameterPrintDataElement ICopyOnModifySupport<FCalleeParameterPrintDataElement>.Clone() {
            return this;
        }
        void ICopyOnModifySupport.RemoveFromMemory() {
        }
        public int CompareTo(object obj) {
            // Null sorts first. An object of another type throws InvalidCastException at the cast
            // below.
            if (obj == null) {
                return 1;
            }
            FCalleeParameterPrintDataElement o = ((FCalleeParameterPrintDataElement)(obj));
            int compare = GeneratedCodeHelper.CompareStrings(0, this.Instruction, o.Instruction);
            compare = GeneratedCodeHelper.CompareStrings(compare, this.InstructionName, o.InstructionName);
            compare = GeneratedCodeHelper.CompareStrings(compare, this.ParameterName, o.ParameterName);
            compare = GeneratedCodeHelper.CompareStrings(compare, this.ParameterSourceName, o.ParameterSourceName);
            compare = GeneratedCodeHelper.CompareStrings(compare, this.ParameterValue, o.ParameterValue);
            // TypeKey has no helper that takes an earlier result, so it is compared only while all
            // the strings before it are equal.
            if (compare == 0) {
                compare = this.TypeKey.CompareTo(o.TypeKey);
            }
            // The later string comparisons take the running result, so they matter only while
            // everything before them is equal.
            compare = GeneratedCodeHelper.CompareStrings(compare, this.UsedInNetworkNumber, o.UsedInNetworkNumber);
            compare = GeneratedCodeHelper.CompareStrings(compare, this.UsedInRuntimegroupForPrint, o.UsedInRuntimegroupForPrint);
            return GeneratedCodeHelper.CompareStrings(compare, this.UsedInstanceData, o.UsedInstanceData);
        }
        public bool Equals(FCalleeParameterPrintDataElement obj) {
            // Equality is exactly a zero from CompareTo, over all nine members.
            return CompareTo(obj) == 0;
        }
        public override bool Equals(object obj) {
            return obj is FCalleeParameterPrintDataElement other && Equals(other);
        }
        public override int GetHashCode() {
            // Only TypeKey and ParameterName feed the hash. Elements that differ in other members
            // can collide, for example two with TypeKey 5 and the same ParameterName.
            return this.TypeKey + (this.ParameterName?.GetHashCode() ?? 0);
        }
    }
}
