/*
 * Property editor for connection references. It supplies an ObjectPicker restricted to the
 * connection type and inherits all other editing behaviour from HmiUITypeEditor.
 */
using System;
using System.ComponentModel.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Editor for connections
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class UIConnectionEditor : HmiUITypeEditor
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the UIConnectionEditor.
        /// </summary>
        public UIConnectionEditor()
            : base()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// CreateEditorControl
        /// </summary>
        /// <returns>The editor control</returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // The picker lists only objects of type TypeResolver.Connection. AllowEmptyItem adds
            // an entry that lets the user clear the connection.
            return new ObjectPicker.ObjectPicker(new Type[] {TypeResolver.Connection}) {AllowEmptyItem = true};
        }
        #endregion
    }
}
