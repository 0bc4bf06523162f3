using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;
    using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Helpers;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// Represents the boolean editor which offers True and False to the user.
    /// </summary>
    public class BooleanControl : Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker.ObjectPicker
    {

        /// <summary>
        /// Initializes a new instance of the BooleanControl class.
        /// </summary>
        public BooleanControl() :
            base()
        {
            this.internalTreeView.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.DefaultFont;
        }

        #region implementisation of Object Picker

        /// <summary>
        /// Selects the given node in the TreeView.
        /// Takes the value type as argument, which is found as PickerNode.Tag value of a node.
        /// </summary>
        /// <param name="valueType">Gives the value type. The corresponding node is searched and becomes selected.</param>
        /// <returns>Returns the selected <see cref="Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker.ObjectPicker.PickerNode">PickerNode</see> object.</returns>
        protected override Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker.ObjectPicker.PickerNode SelectNode(object valueType)
        {
            if (this.internalTreeView != null)
            {
                if (valueType != null)
                {
                    foreach (PickerNode node in this.internalTreeView.Nodes)
                    {
                        // Tags and the value are unboxed as bool, so a value of another type
                        // throws InvalidCastException.
                        if ((bool)node.Tag == (bool)valueType)
                        {
                            this.internalTreeView.SelectedNode = node;
                            return node;
                        }
                    }
                }
            }

            // Null is returned when the tree is missing, the value is null or no node matches.
            return null;
        }

        /// <summary>
        /// Starts the object picker.
        /// Sets the Display attribute and the display text of boolean values.
        /// </summary>
        protected override void DoStart()
        {
            #region Init text to be displayd in the listbox

            //use the default t/f texts
            String falsetext = false.ToString();
            String truetext = true.ToString();

            //check if we can get a builtin conversion to something else, maybe the control shall show a different text
            if (this.typeContext != null
                && this.typeContext.Instance != null
                && this.typeContext.PropertyDescriptor != null)
            {
                // The property's converter may give its own texts for false and true, while the
                // node tags stay the bool values.
                if (this.typeContext.PropertyDescriptor.Converter.CanConvertTo(this.typeContext, typeof(String))
                )
                {
                    falsetext = this.typeContext.PropertyDescriptor.Converter.ConvertToString(this.typeContext, false);
                    truetext = this.typeContext.PropertyDescriptor.Converter.ConvertToString(this.typeContext, true);
                }

            }
            #endregion


            //the control shall deliver the boolean value selected, so we need to set the display text
            PickerNode falseNode = new PickerNode(falsetext);
            falseNode.Tag = false;
            PickerNode trueNode = new PickerNode(truetext);
            trueNode.Tag = true;

            // False is added before true, so the list order is always False then True.
            this.internalTreeView.Nodes.Add(falseNode);
            this.internalTreeView.Nodes.Add(trueNode);

            // False is selected as the default before any value is matched.
            this.internalTreeView.SelectedNode = falseNode;
        }

        #endregion
    }
}
