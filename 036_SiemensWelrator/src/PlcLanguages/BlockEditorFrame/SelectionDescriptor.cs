/*
 * Describes a selection for the editor: the abstract base carries a descriptor type and a free
 * SelectionObject, one subclass holds a text range by start and length, the other a named argument
 * collection and a component. Only the text-range form defines value equality; the argument form
 * keeps reference equality.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public abstract class SelectionDescriptor {
        /// <summary>
        /// Internal so that subclass constructors in this assembly can set it while outside code
        /// can only read it.
        /// </summary>
        internal SelectionDescriptorType m_DescriptorType;

        public SelectionDescriptorType DescriptorType {
            get { return m_DescriptorType; }
        }

        public object SelectionObject { get; set; }
    }

    public class BasicTextSelectionDescriptor : SelectionDescriptor {
        int m_SelectionStart;
        int m_SelectionLength;

        public int SelectionStart {
            get { return m_SelectionStart; }
        }

        public int SelectionLength {
            get { return m_SelectionLength; }
        }

        public BasicTextSelectionDescriptor(SelectionDescriptorType descriptorType, int startPositionValue, int lengthValue) {
            m_DescriptorType = descriptorType;
            m_SelectionStart = startPositionValue;
            m_SelectionLength = lengthValue;
        }

        public override bool Equals(object obj) {
            if (obj == null || !(obj is BasicTextSelectionDescriptor)) return false;

            BasicTextSelectionDescriptor selDescriptor = obj as BasicTextSelectionDescriptor;

            // SelectionObject is not part of the comparison, so two ranges with different attached
            // objects still compare equal.
            if ((DescriptorType == selDescriptor.DescriptorType) &&
                (SelectionStart == selDescriptor.SelectionStart) && (SelectionLength == selDescriptor.SelectionLength)) {
                return true;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Hashing follows the value-based Equals, combining type, start and length.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                // Multiplication binds before XOR; with a type hash of 1, start 2 and length 3:
                // 1*397=397, 397^2=399, 399*397=158403, 158403^3=158400, and unchecked lets larger
                // products wrap.
                return ((DescriptorType.GetHashCode() * 397) ^ SelectionStart) * 397 ^ SelectionLength;
            }
        }
    }

    public class BasicArgumentsSelectionDescriptor : SelectionDescriptor {

        Automation.Basics.NameObjectCollection  m_Arguments;
        object m_Component;

        public Automation.Basics.NameObjectCollection  Arguments {
            get { return m_Arguments; }
        }
        public object Component {
            get { return m_Component; }
        }

        public BasicArgumentsSelectionDescriptor(SelectionDescriptorType descriptorType, Automation.Basics.NameObjectCollection  arguments, object comp) {
            m_Arguments = arguments;
            m_DescriptorType = descriptorType;
            m_Component = comp;
        }
    }
}
