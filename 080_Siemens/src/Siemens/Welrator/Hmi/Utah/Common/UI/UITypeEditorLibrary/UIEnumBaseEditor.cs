/*
 * Fills the selector with one node per member of currValue's enum type, each carrying its name and
 * value, then preselects the node whose name equals currValue.ToString(). currValue must be a
 * non-null enum value, or the Enum calls throw.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Summary description for UIEnumBaseEditor.
    /// </summary>
    public class UIEnumBaseEditor : ObjectSelectorEditor
    {
        #region Implementation

        #region Protected methode overrides

        protected override void FillTreeWithData(ObjectSelectorEditor.Selector selector,
                                                 ITypeDescriptorContext context, IServiceProvider provider)
        {
            selector.Clear();

            String[] names = Enum.GetNames(currValue.GetType());
            Array values = Enum.GetValues(currValue.GetType());

            // no children
            if (names != null && names.GetLength(0) > 0)
            {
                for (int i = 0; i < names.GetLength(0); i++)
                {
                    selector.AddNode(names[i], values.GetValue(i), null);
                }
            }

            foreach (TreeNode node in selector.Nodes)
			{
				// A combined flags value such as "A, B" matches no node name, so nothing is
				// preselected.
				if (node.Text == currValue.ToString())
				{
					selector.SelectedNode = node;
					
					break;
				}
			}
        }

        #endregion

        #endregion
    }
}
