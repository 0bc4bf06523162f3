using System;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Coded tree section configuration.
    /// </summary>
    internal sealed class TreeSectionDefinition : IEquatable<TreeSectionDefinition>
    {
        /// <summary>
        /// Name of the section.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Type of the section.
        /// </summary>
        public SectionType SectionType { get; }

        /// <summary>
        /// Instruction type that is to be added.
        /// </summary>
        public InstructionType InstructionType { get; }

        /// <summary>
        /// Can added instructions split.
        /// </summary>
        public bool IsSplitable { get; }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="name">Name of the section.</param>
        /// <param name="sectionType">The section type.</param>
        /// <param name="instructionType">The instruction type.</param>
        /// <param name="isSplitable">Can contained instructions split.</param>
        public TreeSectionDefinition(
            string name,
            SectionType sectionType,
            InstructionType instructionType,
            bool isSplitable = true)
        {
            Name = name;
            SectionType = sectionType;
            InstructionType = instructionType;
            IsSplitable = isSplitable;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // A null or an object of another type becomes null here and compares unequal.
            return Equals(obj as TreeSectionDefinition);
        }

        /// <inheritdoc/>
        public bool Equals(TreeSectionDefinition other)
        {
            // Name comparison is ordinal and case-sensitive, so names differing only in case are
            // distinct sections.
            return other != null &&
                   other.Name == Name &&
                   other.SectionType == SectionType &&
                   other.InstructionType == InstructionType &&
                   other.IsSplitable == IsSplitable;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            const int basePrime = 751;
            const int fold = 65661;
            // Combines every field Equals compares, so equal instances hash alike. Example:
            // SectionType 2, InstructionType 1 and splitable add 2*751 + 65661 + 17 = 67180 to the
            // name's hash; sums wrap on overflow in the default unchecked context.
            return Name.GetHashCode() + (int)SectionType * basePrime + (int)InstructionType * fold + (IsSplitable ? 17 : 13);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }

        /// <inheritdoc/>
        public static bool operator ==(TreeSectionDefinition left, TreeSectionDefinition right)
        {
            // A null left operand is handled here because Equals can't be called on it; two nulls
            // are equal.
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        /// <inheritdoc/>
        public static bool operator !=(TreeSectionDefinition left, TreeSectionDefinition right)
        {
            return !(left == right);
        }
    }
}
