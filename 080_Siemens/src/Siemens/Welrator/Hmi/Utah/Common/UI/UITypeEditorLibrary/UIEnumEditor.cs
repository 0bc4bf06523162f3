/*
 * Offers an enum-valued property as a drop-down list of icons and localized names, and paints a
 * small icon beside the value in the property grid. EditValue builds a borderless list view from
 * the enum's values. It narrows them first by any RangeAttribute on the property and then by the
 * hosting runtime object's IsValid check, and blocks until the drop-down closes. Images and
 * strings come from a resource manager resolved from the enum type and kept per editor, while
 * loaded images sit in a static cache shared by all instances. lastTestInfo links EditValue and
 * the selection handler, so automation info is pushed only on change.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

using Siemens.Welrator.Hmi.Utah.Device;

using Siemens.Welrator.Hmi.Utah.Framework;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Siemens.Welrator.Hmi.Utah.Framework.Help;

using ListView = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIEnumEditor : UITypeEditor
    {
        #region RESOURCES
        /// <summary>
        /// Shared by all editor instances; the key is the enum type's full name followed by the
        /// resource id, and a failed lookup is stored as null so it is not retried.
        /// </summary>
        private static IDictionary<string, Image> ImageResourceTable = new Dictionary<string, Image>(64);
        /// <summary>
        /// Used for values without a 'btm_&lt;name&gt;' resource so every list item still gets an
        /// image, which keeps the image index equal to the item index.
        /// </summary>
        private static readonly Image BlankImage = new Bitmap( 16, 16 );
        /// <summary>
        /// Set on each EditValue call and used by the key and click handlers to close the
        /// drop-down.
        /// </summary>
        private IWindowsFormsEditorService edSvc;
        // cached resource manager
        private ResourceManager manager;
        #endregion

        private FieldInfo[] Fields;
        /// <summary>
        /// Last text sent as automation info; UpdateTestInfo compares against it so the same value
        /// is not sent twice.
        /// </summary>
        private string lastTestInfo;

        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
        {
            Type enumType = value.GetType();

            // Without a context, an instance or a provider, the value is returned unchanged and no
            // list is shown.
            if ( context != null && context.Instance != null && provider != null )
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );

                if ( edSvc != null && enumType.IsEnum )
                {
                    // create enumeration hashset from attribute
                    HashSet<object> validEnums = null;
                    // When the property carries a RangeAttribute with ValidObjects, only those
                    // enum values are offered; without the attribute, or with null ValidObjects,
                    // validEnums stays null and the range does not filter anything.
                    RangeAttribute rangeAttr = context.PropertyDescriptor.Attributes[typeof( RangeAttribute )] as RangeAttribute;
                    if (rangeAttr != null)
                    {
                        object[] enums = rangeAttr.ValidObjects;
                        if (enums != null)
                        {
                            validEnums = new HashSet<object>(enums.Length);
                            foreach (var x in enums)
                            {
                                validEnums.Add(x);
                            }
                        }
                    }

                    Fields = enumType.GetFields();

                    using ( ListView list =
                        new ListView() )
                    {
                        using ( ImageList imageList = new ImageList() )
                        {
                            list.Font = FontMetrics.DefaultFont;
                            imageList.ColorDepth = ColorDepth.Depth32Bit;
                            imageList.ImageSize = new Size( 16, 16 );

                            list.SetAutotestId("fa807401-21a8-4d79-822a-ec35ac67683c");
                            list.Name = context.PropertyDescriptor.Name;
                            list.AccessibleName = context.PropertyDescriptor.DisplayName;
                            list.FullRowSelect = true;
                            list.HeaderStyle = ColumnHeaderStyle.None;
                            list.View = View.Details;
                            list.BorderStyle = BorderStyle.None;
                            // Scrolling is off; the list is instead sized below to fit all items.
                            list.Scrollable = false;
                            // Device filtering applies only to components whose site is an
                            // IUtahSite with an HmiObject whose proxy is an IHmiDeviceProxy;
                            // otherwise runtimeObject stays null and every value passes that
                            // check.
                            IHmiDeviceProxy runtimeObject = null;
                            if ( context.Instance is IComponent )
                            {
                                IUtahSite site = ( (IComponent)context.Instance ).Site as IUtahSite;
                                if(site!=null && site.HmiObject != null)
                                {
                                    runtimeObject = site.HmiObject.Proxy as IHmiDeviceProxy;
                                }
                            }
                            int maxItemSize = 0;
                            int verticalSize = 0;
                            int imageIndex = 0;
                            // Index of the item matching the current value; -1 means the current
                            // value is not among the offered items, so nothing is preselected.
                            int selectItemIndex = -1;
                            string enumName = string.Empty;

                            foreach(object enumValue in Enum.GetValues(enumType))
                            {
                                // With validEnums null the expression yields null, not false, so
                                // the range filter is skipped; only a set that lacks the value
                                // excludes it.
                                if(validEnums?.Contains(enumValue) == false)
                                {
                                    continue;
                                }
                                // not assigned or is valid?
                                if ( null != runtimeObject && !( (IPropertyValid) runtimeObject ).IsValid( context.PropertyDescriptor.Name, enumValue ) )
                                {
                                    // The proxy's IsValid decides per property name and value; the
                                    // proxy is cast to IPropertyValid, so it must implement that
                                    // interface whenever it is present.
                                    continue;
                                }
                                // The enum name keys both the image resource ('btm_' + name) and
                                // the display string (the name itself).
                                enumName = enumValue.ToString();
                                // get image from local resources (found by type of object to edit)
                                Image img = GetResImage( enumType, "btm_" + enumName );
                                if ( img == null )
                                {
                                    img = BlankImage;
                                }
    
                                // The image list cell grows to the largest image seen, starting
                                // from 16x16; for example, a 24x16 image after 16x16 ones makes
                                // every cell 24x16.
                                imageList.ImageSize = new Size( Math.Max( imageList.ImageSize.Width, img.Width ),
                                                                                                 Math.Max( imageList.ImageSize.Height, img.Height ) );

                                // create item for list view
                                imageList.Images.Add( img );
                                // Falls back to the enum name when no localized string exists.
                                string text = GetResString( enumType, enumName );
                                
                                // imageIndex counts only added items, so it is both this item's
                                // image index and its position in the list.
                                ListViewItem item = new ListViewItem( text, imageIndex );
                                item.Tag = enumValue;
                                list.Items.Add( item );

                                // is it the current value ?
                                if ( value.Equals( enumValue ) )
                                {
                                    selectItemIndex = imageIndex;
                                }

                                imageIndex++;

                                using ( Graphics g = list.CreateGraphics() )
                                {
                                    // calculate the size of this item
                                    Size itemSize = g.MeasureString( text, list.Font ).ToSize();
                                    if ( itemSize.Width > maxItemSize )
                                    {
                                        maxItemSize = itemSize.Width;
                                    }

                                    // Each row adds the taller of text and image plus 2 pixels;
                                    // for example, text 15 high with a 16x16 image gives 18, so
                                    // three items give 54.
                                    verticalSize += Math.Max( itemSize.Height, img.Height ) + 2;
                                }
                            }

                            // The preselection happens before the event handlers are attached, so
                            // it raises no SelectedIndexChanged; the automation info and
                            // lastTestInfo are therefore set here directly.
                            if ( selectItemIndex != -1 &&
                                selectItemIndex < list.Items.Count )
                            {
                                list.Items[selectItemIndex].EnsureVisible();
                                list.Items[selectItemIndex].Selected = true;
                                list.Items[selectItemIndex].Focused = true;

                                // update automation test info
                                list.SetAutotestInfo(list.Items[selectItemIndex].Tag.ToString());
                                lastTestInfo = list.Items[selectItemIndex].Tag.ToString();
                            }
                            // calculate the list dimensions
                            int width = 50;

                            if ( maxItemSize > 0 )
                            {
                                // Width is the widest text plus the image width plus 5, for
                                // example 80 + 16 + 5 = 101; if no text was measured, 50 is kept,
                                // and an empty list gets a height of 20.
                                width = maxItemSize + imageList.ImageSize.Width + 5;
                            }

                            if ( verticalSize == 0 )
                            {
                                verticalSize = 20;
                            }

                            // width of dropdown list is at least the width of the parent control that opens up the 
                            // editor window
                            Control ctrl = edSvc as Control;
                            // The list is never narrower than the control that opened it, when the
                            // editor service is a Control; for example, a 150-wide host widens a
                            // 101-wide list to 150.
                            if ( ctrl != null && ctrl.Width > width )
                            {
                                width = ctrl.Width;
                            }
                            list.Size = new Size( width, verticalSize );
                            list.SmallImageList = imageList;
                            // A single header-less column as wide as the list holds the text.
                            list.Columns.Add( string.Empty, list.Size.Width );
                            // Click and Return only close the drop-down; the result is read from
                            // the selection after DropDownControl returns.
                            list.KeyDown += new KeyEventHandler( ListView_KeyDown );
                            list.SelectedIndexChanged += new EventHandler(ListView_SelectedIndexChanged);
                            list.Click += new EventHandler(ValueChanged);
                            try
                            {
                                // DropDownControl blocks until the drop-down closes; if nothing is
                                // selected or the Tag is null, the original value is returned.
                                edSvc.DropDownControl( list );
                                if (list.SelectedItems?.Count > 0)
                                {
                                    // get underlying enum value
                                    object selectedValue = list.SelectedItems[0]?.Tag;
                                    if (selectedValue != null)
                                    {
                                        value = selectedValue;
                                    }
                                }
                            }
                            finally
                            {
                                // A new delegate for the same method and target compares equal, so
                                // these lines remove the handlers added above, whether the
                                // drop-down ended normally or threw.
                                list.KeyDown -= new KeyEventHandler( ListView_KeyDown );
                                list.Click -= new EventHandler(ValueChanged);
                                list.SelectedIndexChanged -= new EventHandler(ListView_SelectedIndexChanged);
                            }
                        }
                    }
                }
            }

            return value;
        }


        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            // Any context with an instance gets the drop-down; otherwise the base style applies.
            if ( context != null && context.Instance != null )
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle( context );
        }

        /// <summary>
        /// Painting an image for the selected value
        /// </summary>
        public override void PaintValue( PaintValueEventArgs e )
        {
            if ((e.Value.GetType()).IsEnum)
            {
                Type enumType = e.Value.GetType();
                // Format "G" gives the value's name, or a comma-separated list of names for a
                // combined flags value, which then forms the resource id 'btm_<name>_Small'.
                string value = Enum.Format(enumType, e.Value, "G");
                string resId = string.Concat("btm_", value, "_Small");
                try
                {
                    Image img = GetResImage(enumType, resId);

                    if(img != null)
                    {
                        // SourceCopy writes the image pixels, alpha included, over the background
                        // instead of blending them.
                        e.Graphics.CompositingMode = CompositingMode.SourceCopy;
                        // The image is drawn at the bounds' top-left, clamped to non-negative
                        // coordinates, and clipped to the smaller of the bounds and the image
                        // size.
                        e.Graphics.DrawImage(img, Math.Max(e.Bounds.Left, 0), Math.Max(e.Bounds.Top, 0), Math.Min(e.Bounds.Width, img.Width), Math.Min(e.Bounds.Height, img.Height));
                    }
                }
                catch (SystemException ex)
                {
                    // On failure the exception is logged and the value is left unpainted.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
        }

        // We always provide painting support for enumeration values.
        public override bool GetPaintValueSupported( ITypeDescriptorContext context )
        {
            return ( true );
        }


        /// <summary>
        /// Get image from resource
        /// </summary>
        private Image GetResImage( Type t, string id )
        {
            // The manager is resolved from the first type passed and reused for later calls; if
            // that lookup fails, null is returned and the next call tries again.
            if ( manager == null )
            {
                try
                {
                    manager = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.CachedResourceManager(t);
                }
                catch ( SystemException ex )
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, ex);
                    ErrorService.AddMessageToLogFile( this, ex );
                    return null;
                }
            }

            // Are the image data already cached?
            // Note: we cache the image reference NOT the manager, because the manager may only be initialized within an message loop
            // so we can't fully cache the manager!
            string key = t.FullName + id;
            Image theImage;
            // A miss loads the object once and stores whatever comes back, including null for a
            // missing or non-image resource, so later calls return the stored result without
            // touching the manager.
            if ( !ImageResourceTable.TryGetValue(key, out theImage) )
            {
                // no: so load and cache it
                try
                {
                    theImage = manager.GetObject( id ) as Image;
                }
                catch ( SystemException ex )
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, ex);
                    ErrorService.AddMessageToLogFile(this, ex);
                }
                ImageResourceTable.Add( key, theImage );
            }

            // return the image. Note that GetObject has returned a localized image object!
            return theImage;
        }


        /// <summary>
        /// Get string from resource
        /// </summary>
        private string GetResString( Type t, string id )
        {
            // Same lazy lookup as GetResImage; both methods fill the same field, so whichever runs
            // first resolves it, and on failure the id itself is shown.
            if ( manager == null )
            {
                try
                {
                    manager = Siemens.Welrator.Hmi.Utah.Framework.UtahApplication.CachedResourceManager(t);
                }
                catch ( SystemException ex )
                {
                    TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, ex);
                    ErrorService.AddMessageToLogFile( this, ex );
                    return id;
                }
            }

            try
            {
                // ResourceManager.GetString returns null for a missing key, so the id is used
                // instead.
                return manager.GetString( id ) ?? id;
            }
            catch ( Exception ex )
            {
                // Any exception here, not only SystemException, falls back to showing the id.
                TemplateUIEditorHost.CheckRethrowGlobalExceptions(this, ex);
                ErrorService.AddMessageToLogFile( this, ex );
                return id;
            }
        }

        /// <summary>
        /// send test id for current list selection
        /// </summary>
        private void UpdateTestInfo(object listObj)
        {
            try
            {
                // Cast failures and other system exceptions are only logged, and the automation
                // info then stays as it was.
                ListView list = (ListView)listObj;
                if (list.SelectedItems.Count > 0 && list.SelectedItems[0] != null && list.SelectedItems[0].Tag != null)
                {
                    string newInfo = list.SelectedItems[0].Tag.ToString();
                    if (newInfo != lastTestInfo)
                    {
                        list.SetAutotestInfo(newInfo);
                        lastTestInfo = newInfo;
                    }
                }
            }
            catch (SystemException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTestInfo(sender);
        }


        /// <summary>
        /// Return closes the drop-down and keeps the current selection as the result.
        /// </summary>
        private void ListView_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.KeyCode == Keys.Return &&
                null != edSvc )
            {
                edSvc.CloseDropDown();
            }
        }


        /// <summary>
        /// Wired to Click, so choosing an item with the mouse closes the drop-down at once.
        /// </summary>
        private void ValueChanged( object sender, EventArgs e )
        {
            if ( null != edSvc )
            {
                edSvc.CloseDropDown();
            }
        }
    }
}
