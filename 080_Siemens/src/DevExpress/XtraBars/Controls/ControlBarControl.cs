/*
 * Defines bar controls shown in popups or floating forms, along with the default keyboard
 * navigation for link controls. The quick customization and popup menu controls let the base class
 * build its visible links first, then append links from their container link or menu and mark
 * themselves as the owner of those links. The popup container control hosts an arbitrary control,
 * sizes itself from that control's client area and closes itself on Escape or Alt+F4. The floating
 * bar control is bound to a ControlForm through SetParentForm and passes layout, scheme and
 * visibility changes on to it. LinksNavigation intercepts every key except Alt+F4 and hands only
 * KeyUp to the active link.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Utils;
using DevExpress.Utils.About;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.Utils.Text;
using DevExpress.XtraBars.Forms;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Rules;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Accessibility;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.MVVM.UI.Interactivity;
namespace DevExpress.XtraBars.Controls {
[System.ComponentModel.ToolboxItem(false)]
	public class QuickCustomizationBarControl : CustomPopupBarControl, DevExpress.XtraBars.Forms.IFormContainedControl {
    /// <summary>
    /// Link whose customization popup this control displays; when it is null,
    /// UpdateContainerLinkVisibleLinks adds no links.
    /// </summary>
    private DevExpress.XtraBars.InternalItems.BarQBarCustomizationItemLink containerLink;
		internal QuickCustomizationBarControl(BarManager barManager, DevExpress.XtraBars.InternalItems.BarQBarCustomizationItemLink containerLink) : base(barManager, null) { 
      this.containerLink = containerLink;
    }
    protected override LinksNavigation CreateLinksNavigator() {
      return new QuickCustomizingNavigation(this);
    }
    public virtual DevExpress.XtraBars.InternalItems.BarQBarCustomizationItemLink ContainerLink { get { return containerLink; } }
    /// <summary>
    /// The requested width is ignored, and the size is always computed from the width that
    /// CalcMinWidth returns.
    /// </summary>
    System.Drawing.Size DevExpress.XtraBars.Forms.IFormContainedControl.CalcSize(int width) { 
      return CalcSize(CalcMinWidth().Width);
    }
    /// <summary>
    /// The form is not stored here, so this control keeps no reference to its host form.
    /// </summary>
    void DevExpress.XtraBars.Forms.IFormContainedControl.SetParentForm(DevExpress.XtraBars.Forms.ControlForm form) {
    }
    public override bool IsSubMenu {
      get {
        return false;
      }
    }
    public override bool IsMultiLine {
      get { return true; }		
    }

    /// <summary>
    /// The base list is built first, and the container link's links are then appended to it.
    /// </summary>
    protected override void UpdateVisibleLinks() { 
      base.UpdateVisibleLinks();
      UpdateContainerLinkVisibleLinks();
    }

    /// <summary>
    /// The item refreshes its data, and RecentHelper then rebuilds the container link's list of
    /// really visible links before this control's list is filled.
    /// </summary>
    protected virtual void UpdateContainerLinkVisibleLinks() { 
      if(ContainerLink == null) return;
      ContainerLink.Item.OnGetItemDataCore();
      // Internal groups left over from an earlier pass are cleared before the recent list is
      // rebuilt from the same links.
      Manager.HelperCore.RecentHelper.ClearInternalGroups(ContainerLink.VisibleLinks);
      ContainerLink.ReallyVisibleLinksCore = Manager.HelperCore.RecentHelper.BuildVisibleLinksList(ContainerLink.VisibleLinks);
      // When non-recent items may be shown, every visible link is added; otherwise only the recent
      // list is added and internal groups are created for the hidden links.
      if(Manager.CanShowNonRecentItems) {
        AddVisibleLinks(VisibleLinks2, ContainerLink.VisibleLinks);
      } else { 
        AddVisibleLinks(VisibleLinks2, ContainerLink.ReallyVisibleLinksCore);
        Manager.HelperCore.RecentHelper.CreateInternalGroups(ContainerLink.VisibleLinks, ContainerLink.ReallyVisibleLinksCore);
      }
      // Marks this control as the owner of all the links it has just added.
      SetLinksOwner(this);
    }

    protected override bool CanUseBackImage { 
      get { return false; }
    }

    public override bool CanCloseByTimer { get { return true; }}
    public override BarItemLink OwnerLink { 
      get { return ContainerLink; }
    }
    /// <summary>
    /// The popup is placed relative to the container link's source rectangle.
    /// </summary>
    public override System.Drawing.Rectangle PopupOwnerRectangle { 
      get { return ContainerLink.SourceRectangleCore; }
    }
    /// <summary>
    /// Only popups whose owner link appears among this control's visible links can open as
    /// children.
    /// </summary>
    public override bool CanOpenAsChild(IPopup popup) {
      if(VisibleLinks2.Contains( popup.OwnerLink)) return true;
      return false;
    }
  }

  [System.ComponentModel.ToolboxItem(false)]
  public class FloatingBarControl : CustomBarControl, DevExpress.XtraBars.Forms.IFormContainedControl {
    /// <summary>
    /// Host form, which stays null until SetParentForm or the Form setter assigns it.
    /// </summary>
    private ControlForm form;
    internal FloatingBarControl(BarManager barManager, Bar bar) : base(barManager, bar) { 
      this.form = null;
      Visible = true;
    }
    protected FloatingBarControl(BarManager barManager, Bar bar, bool prot) : this(barManager, bar) {}

    public override void LayoutChanged() {
      // The view info is cleared so the base layout pass recalculates it, and the form then
      // updates its layout to match the control.
      if(ViewInfo != null) ViewInfo.Clear();
      base.LayoutChanged();
      if(Form != null) Form.LayoutChanged();
    }


    protected override void Dispose(bool disposing) { 
      if(disposing) { 
        // When disposal is not allowed, the form is only hidden, and base disposal is skipped.
        if(!CanDispose) { 
          Form.Visible = false;
          return;
        }
        this.Controls.Remove(this);
        // The form is disposed unless it is already being disposed, and the reference is then
        // dropped.
        Form form = Form;
        if(Form != null && !Form.Disposing)
          form.Dispose();
        this.form = null;
      }
      base.Dispose (disposing);
    }

    public virtual void UpdateZ() {
      // Only a FloatingBarControlForm supports z-order updates; any other form type is skipped.
      FloatingBarControlForm form = this.Form as FloatingBarControlForm;
      if(form != null) form.UpdateZ();
    }

    public virtual ControlForm Form {
      get { return form; }
      set { form = value; }
    }
    public virtual Point FloatLocation { 
      get {
        if(Bar != null) return Bar.FloatLocation;
        return Point.Empty;
      }
    }

    protected override void RaiseSchemeChanged() {
      if(Form != null) Form.UpdateSchemeCore();
      base.RaiseSchemeChanged();
    }

    System.Drawing.Size DevExpress.XtraBars.Forms.IFormContainedControl.CalcSize(int width) {
      // A width of -1 means no width was requested, so the bar's stored float width is used. For
      // example, a FloatSize of 200x50 leads to CalcSize(200), and an empty FloatSize passes -1
      // through unchanged.
      if(width == -1 && Bar != null) {
        if(!Bar.FloatSize.IsEmpty)
          width = Bar.FloatSize.Width;
      }
      return CalcSize(width);
    }

    void DevExpress.XtraBars.Forms.IFormContainedControl.SetParentForm(DevExpress.XtraBars.Forms.ControlForm form) {
      Form = form;
    }

    /// <summary>
    /// Visibility is applied to the host form rather than to the control, and the z-order is
    /// updated afterwards.
    /// </summary>
    public override void DoSetVisible(bool newVisible) {
      if(newVisible) 
        Form.Visible = true;
      else
        Form.Visible = newVisible;
      
      UpdateZ();
    }
  }

  public class LinksNavigation {
    private CustomLinksControl linksControl;
    public LinksNavigation(CustomLinksControl linksControl) { 
      this.linksControl = linksControl;
    }
    public virtual BarManager Manager { get { return LinksControl.Manager; } }
    public virtual CustomLinksControl LinksControl { get { return linksControl; } }

    /// <summary>
    /// Returns if the specified key is required by this navigation
    /// </summary>
    public virtual bool IsNeededKey(KeyEventArgs e, BarItemLink activeLink) {
      return false;
    }

    /// <summary>
    /// Processes KeyDown by the Navigator
    /// </summary>
    public virtual bool ProcessKeyDown(KeyEventArgs e, BarItemLink activeLink) {
      return false;
    }

    /// <summary>
    /// Processes the KeyUp by the Navigator
    /// </summary>
    public virtual bool ProcessKeyUp(KeyEventArgs e, BarItemLink activeLink) {
      // A KeyUp event is passed to the active link only when that link reports that it needs the
      // key.
      if(activeLink != null && activeLink.IsNeededKeyCore(e)) {
        activeLink.ProcessKeyUpCore(e);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns active links list
    /// </summary>
    public virtual BarItemLinks ReallyVisibleLinks {
      get {
        return LinksControl.ReallyVisibleLinks;
      }
    }

    /// <summary>
    /// Returns false when the key must not be intercepted
    /// </summary>
    public virtual bool IsInterceptKey(KeyEventArgs e, BarItemLink activeLink) {
      // Alt+F4 is left unintercepted, while every other key is intercepted.
      if(e.KeyData == (Keys.F4 | Keys.Alt)) {
        return false;
      }
      return true;
    }
  }

  [System.ComponentModel.ToolboxItem(false)]
  public class PopupMenuBarControl : CustomPopupBarControl {
    private PopupMenu menu;
    internal PopupMenuBarControl(BarManager barManager, PopupMenu menu) : base(barManager, null) { 
      this.menu = menu;
      // The placeholder link points at the menu so that it is associated with this menu.
      if(EmptyLink != null) {
        EmptyLink.linkedObject = Menu;
      }
      UpdateBackground();
    }

    public override void RaisePaintMenuBar(BarCustomDrawEventArgs e) {
      if(Menu != null) Menu.RaisePaintMenuBarCore(e);
    }

    public override int MenuBarWidth {
      get { 
        if(Menu != null) return Menu.MenuBarWidth;
        return 0;
      }
    }
    public virtual PopupMenu Menu {
      get { return menu; }
    }

    protected override bool IsAllowShowMenusOnRightClick { 
      get { return false; }
    }

    public override bool CanOpenAsChild(IPopup popup) {
      // A submenu counts as a child when its container link is visible here; any other popup
      // counts as a child when its owner link is visible here.
      SubMenuBarControl cs = popup as SubMenuBarControl;
      if(cs != null && VisibleLinks2.Contains(cs.ContainerLink )) return true;
      if(VisibleLinks2.Contains( popup.OwnerLink)) return true;
      return false;
    }
    public override bool CanHighlight(BarItemLink link) {
      // Both branches return the base result, so the outcome does not depend on whether an owner
      // link exists.
      if(OwnerLink == null) return base.CanHighlight(link);
      if(base.CanHighlight(link)) return true;
      return false;
    }

    public override System.Drawing.Rectangle PopupOwnerRectangle { 
      get { 
        if(OwnerLink != null) return OwnerLink.SourceRectangleCore;
        return base.PopupOwnerRectangle;
      }
    }

    public override BarItemLink OwnerLink { 
      // Returns the menu's activator when it is a BarItemLink; returns null for any other
      // activator.
      get { return (Menu as PopupControl).Activator as BarItemLink; }
    }

    public override object PopupCreator { 
      get { 
        // Falls back to the menu when the base class provides no creator.
        object res = base.PopupCreator;
        if(res == null) return Menu;
        return res;
      }
    }

    protected override void UpdateVisibleLinks() { 
      base.UpdateVisibleLinks();
      UpdateMenuVisibleLinks();
    }
    protected virtual void UpdateMenuVisibleLinks() { 
      if(Menu == null) return;
      AddVisibleLinks(VisibleLinks2, Menu.ItemLinks);
      SetLinksOwner(this);
    }

    protected override bool CanUseBackImage { 
      get { return true; }
    }
    public override void UpdateBackground() {
      // The submenu background image and color are taken from the manager only when there is a
      // menu, and the base method then applies them.
      if(Menu != null && CanUseBackImage) {
        BackgroundImage = Manager.SubMenuBackgroundImage;
        RealBackColor = Manager.DrawParametersCore.Colors[BarColor.SubMenuBackColor];
      }
      base.UpdateBackground();
    }
  }
  
  [System.ComponentModel.ToolboxItem(false)]
  public class PopupContainerBarControl : CustomPopupBarControl {
    private PopupControlContainer popupControl;
    internal PopupContainerBarControl(BarManager barManager, PopupControlContainer popupControl) : base(barManager, null) { 
      // The hosted control becomes a visible child placed at the origin, and this control is
      // removed from the tab order.
      TabStop = false;
      this.popupControl = popupControl;
      UpdateBackground();
      Controls.Add(popupControl);
      popupControl.Visible = true;
      popupControl.Location = Point.Empty;
    }
    protected override void Dispose(bool disposing) {
      if(disposing) { 
        // The hosted control is removed before base disposal so it is not disposed together with
        // this control's children.
        Controls.Remove(PopupControl);
      }
      base.Dispose (disposing);
    }
    public virtual PopupControlContainer PopupControl { get { return popupControl; } }
    public override bool CanHighlight(BarItemLink link) {
      // Highlighting is blocked when there is no owner link or when the owner link sits inside a
      // menu; otherwise the base check decides.
      if(OwnerLink == null) return false;
      if(OwnerLink != null && OwnerLink.IsLinkInMenu) return false;
      if(base.CanHighlight(link)) return true;
      return false;
    }

    /// <summary>
    /// Closing on focus loss and closing on an outer click are both decided by settings on the
    /// hosted container.
    /// </summary>
    public override bool ShouldCloseOnLostFocus(Control newFocus) {
      return PopupControl.CloseOnLostFocus;
    }

    public override bool ShouldCloseOnOuterClick(MouseInfoArgs e) {
      return PopupControl.CloseOnOuterMouseClick;
    }
    
    public override bool LockHighlight(BarItemLink newLink) {
      // Locks highlighting for every link except the owner link, and locks it for all links when
      // there is no owner.
      return OwnerLink == null || newLink != OwnerLink;
    }
    
    
    public override  BarItemLink OwnerLink { 
      get { return (PopupControl as PopupControl).Activator as BarItemLink; }
    }

    protected override bool CanUseBackImage { 
      get { return false; }
    }

    public override object PopupCreator { 
      get { 
        object res = base.PopupCreator;
        if(res == null) return PopupControl;
        return res;
      }
    }
    
    public override System.Drawing.Rectangle PopupOwnerRectangle { 
      get { 
        if(OwnerLink != null) return OwnerLink.SourceRectangleCore;
        return base.PopupOwnerRectangle;
      }
    }

    /// <summary>
    /// The requested width is ignored, and two pixels are added to each dimension of the hosted
    /// client size, so 150x100 becomes 152x102.
    /// </summary>
    public override Size CalcSize(int width) {
      if(PopupControl == null) return Size.Empty;
      Size res = PopupControl.ClientSize;
      res.Width += 2;
      res.Height += 2;
      return res;
    }

    public override Size CalcMinWidth() {
      // The minimum size matches the normal size because the width argument has no effect.
      return CalcSize(0);
    }

    /// <summary>
    /// No view info is calculated, because the hosted control draws the content.
    /// </summary>
    public override void UpdateViewInfo() {
    }

    protected override void OnKeyDown(KeyEventArgs e) {
      // Escape or Alt+F4 closes this popup through the manager's selection info, and every other
      // key goes to the base handler.
      if(e.KeyData == Keys.Escape || e.KeyData == (Keys.F4 | Keys.Alt)) {
        Manager.SelectionInfo.ClosePopup(this);
        return;
      }
      base.OnKeyDown (e);
    }
  }
}
