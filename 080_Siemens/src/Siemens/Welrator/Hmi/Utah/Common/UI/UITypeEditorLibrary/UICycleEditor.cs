/*
 * Property editor for cycle references. It supplies a CycleControl limited to the
 * TypeResolver.Cycle type and inherits the rest of its editing behaviour from HmiUITypeEditor.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// UICycleEditor
    /// </summary>
    public class UICycleEditor : HmiUITypeEditor
    {
        #region Construction

        /// <summary>
        /// CTor for UICycleEditor
        /// </summary>
        public UICycleEditor()
            : base()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the editor control
        /// </summary>
        /// <returns>CycleControl</returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // With AllowEmptyItem set to false no empty entry is offered, so the user can only
            // pick an existing cycle and cannot clear the value.
            return new CycleControl(new Type[] { TypeResolver.Cycle }) 
            {
                AllowEmptyItem = false
            };
        }
        #endregion
    }
}
