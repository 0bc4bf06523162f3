/*
 * Edits a grid cell whose content refers to an IGridPropertyViewLine by hosting a UITypeControl
 * inside the grid's edit control. The control is sized to the edit control's client area and bound
 * to the line's selected object and property name. Each DoEdit creates a fresh control in
 * InitializeComponents, which copies the editor's font and colours and routes KeyUp to
 * Common_KeyPress and EditTerminated back into OnEditTerminated. Two flags stop OnEditTerminated
 * and ProcessKey from re-entering themselves when the control calls back while they run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

public class PropertyViewCellEditor : CellEditor
{
    private UITypeControl.UITypeControl uiTypeControl;

    /// <summary>
    /// Passed to the control on every edit. The prototype type and member name are only stored.
    /// </summary>
    private IContext context;
    private Type protoType;
    private string memberName;
    /// <summary>
    /// Set while OnEditTerminated runs. If the control raises EditTerminated during that call,
    /// DoEditTerminated calls back into OnEditTerminated, and this flag makes the nested call
    /// return at once.
    /// </summary>
    private bool inOnEditTerminated;
    private bool inProcessKey;

    public PropertyViewCellEditor(IContext context) : base()
    {
        InitBase(context, null, null);
    }

    public PropertyViewCellEditor(IContext context, Type prototype, string memberName) : base()
    {
        InitBase(context, prototype, memberName);
    }

    /// <summary>
    /// Only the runtime type of the prototype is kept; a null prototype leaves the type null.
    /// </summary>
    public PropertyViewCellEditor(IContext context, object prototype, string memberName) : base()
    {
        Type objType = null;
        if (prototype != null)
        {
            objType = prototype.GetType();
        }

        InitBase(context, objType, memberName);
    }

    #region Overridden Methods of CellEditor

    protected override void DoEdit(object sender, CellEditEventArgs e)
    {
        base.DoEdit(sender, e);
        // The handler is attached each time editing starts, replacing any earlier subscription.
        AssociatedCell.CellData.OnCellDescriptionChange -= OnCellDataChanged;
        AssociatedCell.CellData.OnCellDescriptionChange += OnCellDataChanged;
        InitializeComponents();
        if (uiTypeControl != null)
        {
            // Layout is suspended while the control is sized and added, so the edit control lays
            // out only once.
            e.EditControl.SuspendLayout();

            Rectangle rect = e.EditControl.ClientRectangle;
            uiTypeControl.SetBounds(rect.Left, rect.Top, rect.Width, rect.Height);
            e.EditControl.Controls.Add(uiTypeControl);

            e.EditControl.ResumeLayout(false);

            // Only a line of this type binds the control. For any other content the control is
            // still added but left unbound.
            IGridPropertyViewLine pvLine = AssociatedCell.CellData.Content.ReferringObject as IGridPropertyViewLine;
            if (pvLine != null)
            {
                var referringObj = pvLine.SelectedObject;
                // The property edited is the line's Name, not the memberName field given at
                // construction.
                string memberName = pvLine.Name;
                uiTypeControl.OnEdit(referringObj, new object[] {referringObj}, memberName, context);
                uiTypeControl.FocusComponent();

                // Advanced mode opens the control's editor button right away. The mode is reset
                // first, so later edits start in Normal mode.
                if (EditMode == EditModes.Advance)
                {
                    EditMode = EditModes.Normal;
                    uiTypeControl.DoButtonClick();
                }
            }
        }
    }

    public override void OnEditTerminated()
    {
        if (inOnEditTerminated == true)
        {
            return;
        }

        inOnEditTerminated = true;

        if (uiTypeControl != null)
        {
            uiTypeControl.OnEditTerminated();
        }

        base.OnEditTerminated();

        inOnEditTerminated = false;
    }

    protected override void ProcessKey(KeyPressEventArgs args)
    {
        if (inProcessKey == true)
        {
            return;
        }

        // Guards against the control forwarding the key back into this method while it is being
        // processed.
        inProcessKey = true;
        if (this.uiTypeControl != null)
        {
            this.uiTypeControl.ProcessKey(args);
        }

        inProcessKey = false;
    }

    #endregion

    #region Event Handling Methods

    private void OnCellDataChanged(AttributeChangeEventArgs args)
    {
        var painter = this.AssociatedCell.Painter;
    }

    #endregion Event Handling Methods

    #region Protected Methods

    protected void DoEditTerminated(object sender, EventArgs e)
    {
        OnEditTerminated();
    }

    #endregion Protected Methods

    #region Private Methods

    private void InitBase(IContext context, Type prototype, string memberName)
    {
        this.context = context;
        this.protoType = prototype;
        this.memberName = memberName;
    }

    /// <summary>
    /// Runs on every DoEdit and replaces the field with a new control each time.
    /// </summary>
    private void InitializeComponents()
    {
        uiTypeControl = new UITypeControl.UITypeControl();

        uiTypeControl.Font = this.Font;
        uiTypeControl.BackColor = this.BackColor;
        uiTypeControl.ForeColor = this.ForeColor;

        uiTypeControl.KeyUp += this.Common_KeyPress;
        uiTypeControl.EditTerminated += this.DoEditTerminated;
    }

    #endregion
}
