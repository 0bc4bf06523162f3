/*
 * Holds the immutable outcome of a find or replace: whether a match was found, how many items a
 * replace-all changed, the action behaviour, and optionally the selection to show.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public class ReturnValues {

        readonly bool m_Found;
        readonly ActionBehaviour m_ActionBehaviour;
        readonly SelectionDescriptor m_Selection;
        readonly int m_NumberOfItemsReplaced;

        public bool Found {
            get { return m_Found; }
        }

        /// <summary>
        /// the number of items replaced after a replaceAll
        /// </summary>
        public int NumberofItemsReplaced {
            get { return m_NumberOfItemsReplaced; }
        }

        public ActionBehaviour ActionBehaviour {
            get { return m_ActionBehaviour; }
        }

        public SelectionDescriptor SelectionDescriptor {
            get { return m_Selection; }
        }


        /// <summary>
        /// No selection is passed here, so SelectionDescriptor stays null for results built with
        /// this constructor.
        /// </summary>
        public ReturnValues(bool foundVal, int numberOfItemsReplaced, ActionBehaviour behaviour = ActionBehaviour.Normal) {
            m_Found = foundVal;
            m_ActionBehaviour = behaviour;
            m_NumberOfItemsReplaced = numberOfItemsReplaced;
        }

        /// <summary>
        /// Both constructors default the behaviour to ActionBehaviour.Normal when the caller omits
        /// it.
        /// </summary>
        public ReturnValues(bool foundVal, SelectionDescriptor selectionValue, int numberOfItemsReplaced,  ActionBehaviour behaviour = ActionBehaviour.Normal) {
            m_Found = foundVal;
            m_ActionBehaviour = behaviour;
            m_Selection = selectionValue;
            m_NumberOfItemsReplaced = numberOfItemsReplaced;
        }
    }

}
