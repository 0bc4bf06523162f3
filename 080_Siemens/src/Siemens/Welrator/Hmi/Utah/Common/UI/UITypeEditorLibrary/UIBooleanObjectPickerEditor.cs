using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Editor UIBooleanObjectPickerEditor
    /// </summary>
    public class UIBooleanObjectPickerEditor : UIObjectPickerEditor
    {
        #region Construction
        /// <summary>
        /// CTor of the UIBooleanObjectPickerEditor
        /// </summary>
        public UIBooleanObjectPickerEditor()
            : base(
                    TypeResolver.Tag,
                    ObjectPickerTypes.Combo,
                    GetDefaultSelector())
        {
        }

        #endregion

        #region Properties & Fields
        /// <summary>
        /// Provider for selection of the booleans
        /// </summary>
        private IAutoCompletionSolutionProvider intellisenseSolutionProvider = null;

        /// <summary>
        /// Defaults to the object picker, so the checkbox control is used only when a caller
        /// switches the mode explicitly.
        /// </summary>
        private InputMode inputMode = InputMode.ObjectPicker;
        /// <summary>
        /// Gets the input mode.
        /// </summary>
        /// <value>Input mode.</value>
        public InputMode InputMode
        {
            get { return this.inputMode; }
            set { this.inputMode = value; }
        }
        #endregion

        #region IHmiUITypeEditor Implementation
        /// <summary>
        /// EditValue of UIBooleanObjectPickerEditor
        /// </summary>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            // The converter is chosen by the runtime type of the value, but the conversion is
            // handed the stored typeContext, not the one passed into this call.
            object val = TypeDescriptor.GetConverter(value).ConvertTo(this.typeContext, null, value, typeof(bool));
            // A failed conversion to bool falls back to false so the base editor always receives a
            // boolean.
            if (val == null)
            {
                // Set value to default value false
                val = false;
            }

            return base.EditValue(typeContext, provider, val);
        }

        /// <summary>
        /// In checkbox input mode a specific BooleanControl is used,
        /// otherwise the object picker control of the base class.
        /// </summary>
        /// <returns>bool control</returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            if (this.InputMode == InputMode.Checkbox)
            {
                return new BooleanControl();
            }
            else
            {
                return base.CreateEditorControl();
            }
        }

        /// <summary>
        /// Gets the paint style.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>Returns UITypeEditorEditStyle.DropDown.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Both flags are returned whatever the input mode is, so the grid offers a drop-down
            // and a button in checkbox mode as well.
            return UITypeEditorEditStyle.DropDown | UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>object</returns>
        public override object GetService(Type serviceType)
        {
            // In checkbox mode no auto-completion service is offered, so the picker gets no
            // suggestions.
            if (this.InputMode == InputMode.Checkbox)
            {
                return null;
            }

            if (typeof(IAutoCompletionSolutionProvider) == serviceType)
            {
                // create a default provider
                if (intellisenseSolutionProvider == null)
                {
                    intellisenseSolutionProvider = new GenericIntellisenseHMIObjectSolutionProvider();

                    // minimalistic selector to filter UCTags
                    intellisenseSolutionProvider.AdditionalSelector = GetDefaultSelector();
                }
                return intellisenseSolutionProvider;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Helper
        /// <summary>
        /// Gets the default selector. (Minimalistic selector to filter UCTags)
        /// </summary>
        /// <returns>Default selector.</returns>
        private static IHmiObjectMemberSelector GetDefaultSelector()
        {
            // The same selector is used by the constructor and the auto-completion provider,
            // keeping the combo list and the suggestions filtered alike.
            return new MemberSelector(
                new ExcludeFilter(false, false, true),
                null);
        }
        #endregion
    }
}
