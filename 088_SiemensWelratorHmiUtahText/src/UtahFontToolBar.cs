/*
 * Drives a font toolbar whose two combo boxes (family, size) and bold, italic, underline and
 * flashing buttons edit the Font, FontStyle or Flashing properties of the currently selected
 * objects. A global selection change only raises a flag, and the next
 * "Text.FontBoldButton.UpdateCommandUI" command rebuilds the selected-object collection, resolves
 * the device and calls Refresh. Refresh reads the properties the objects share back into the
 * controls. A focused sub-selection change rebuilds the collection from the focused "Font" entry
 * and refreshes at once. Edits write the property on every selected object inside one designer
 * transaction so they undo as a unit, and CreateFont builds each replacement font with the editing
 * language's character set, cached until that language changes.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.Collections.Generic;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Framework;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
	using Siemens.Welrator.Hmi.Utah.Framework.Resources;
	using System.Collections;
	using System.ComponentModel.Design;
	using System.Reflection;
	using Siemens.Welrator.Hmi.Utah.Device;
	using System.ComponentModel;
	using System.Drawing;

    /// <summary>
    /// This class handles all the actions over the Utah Font toolbar buttons.
    /// </summary>
    public class UtahFontToolBar : ICommandTarget, IDisposable
    {
        private bool								isDisposed				= false;
		private IResourceManager					resourceManager			= null;
		private IToolBarResource					fontToolBar				= null;
		private IContext							context					= null;
		private Type								snapInType				= null;
		private IGlobalSelectionService				globalSelectionService	= null;
		private IToolBarButtonResource				btnBold					= null;
		private IToolBarButtonResource				btnItalic				= null;
		private IToolBarButtonResource				btnUnderline			= null;
		private IToolBarButtonResource				btnFlash				= null;
		private IResource							resourceFontComboBox	= null;
		private IResource							resourceFontSizeComboBox= null;
		private FontFamilyComboBox					fontFamilyComboBox		= null;
		private FontSizeComboBox					fontSizeComboBox		= null;
		private SelectedObjectCollection			selectedObjects			= null;
		private IServiceProvider					activeServiceProvider	= null;
		/// <summary>
		/// Last font size shown or applied; SetNewFont() puts it back into the size editor when
		/// typed text is invalid, and single-object edits are compared against it.
		/// </summary>
		private int									selectedFontSize		= 0;
		/// <summary>
		/// Filled by Refresh through the out parameter of GetCommonFontProperties and by successful
		/// SetNewFont calls; an empty value means "keep each object's own family".
		/// </summary>
		private string								selectedFontFamilyName	= string.Empty;
		private IGlobalFocusService					globalFocusService		= null;
		private IManagerHost						managerHost				= null;
		private IProjectLanguageManager				projectLanguageManager	= null;
		/// <summary>
		/// Cache flag for CurrentCharSet; cleared when the editing language name changes so the
		/// character set is recomputed on next use.
		/// </summary>
		private bool								isCharSetValid			= false;
		private byte								currentCharSet			= new byte();
		private const string						toolFontFamilyCBox		= "FontFamily";
		private const string						toolFontSizeCBox		= "FontSize";
		private MultiLanguageString					fontChangeString		= null;
		private MultiLanguageString					flashChangeString		= null;
		/// <summary>
		/// Set as a side effect of GetDevice; CurrentDevice resolves it, and EnableToolbarResources
		/// refuses to enable anything while it is empty.
		/// </summary>
		private HmiObjectHandle						handleCurrentDevice		= HmiObjectHandle.Empty;
		/// <summary>
		/// Set by OnSelectionChanged and consumed by the UpdateCommandUI command, so one selection
		/// change causes at most one rebuild of the toolbar state.
		/// </summary>
		private bool								updateToolbar			= false;

        /// <summary>
        /// The manager host is checked before anything else because the language manager and the
        /// language-settings events are looked up from it; every required service that is missing
        /// ends the constructor with an exception.
        /// </summary>
        public UtahFontToolBar(IContext context, IResourceManager resourceManager, Type snapInType)
		{
			if(context == null) 
			{
				throw new ArgumentNullException("context");
			}
			managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
			if(managerHost == null)
			{
				throw new System.InvalidOperationException("Could not get the manager host from context!");
			}
            
			this.resourceManager	= resourceManager;
			this.snapInType			= snapInType;
			this.context			= context;
			this.selectedObjects	= new SelectedObjectCollection();
			this.fontFamilyComboBox = new FontFamilyComboBox(context);
			this.fontSizeComboBox	= new FontSizeComboBox(context);
			this.fontToolBar		= this.resourceManager.GetResource("TextFontToolBar" , this.snapInType) as IToolBarResource;

			// The family and size combos go into toolbar positions 0 and 1; their change and hide
			// handlers are attached only when AddControl returned a resource, and EnableComboboxes
			// and Dispose test the same resources.
			resourceFontComboBox = this.fontToolBar.AddControl(fontFamilyComboBox.ComboBox, 0, toolFontFamilyCBox, snapInType, 416);
			if(resourceFontComboBox != null)
			{
				fontFamilyComboBox.ComboBox.EditorSelectedItemChanged+=new EventHandler(OnFontFamily_EditorSelectedItemChanged);
				fontFamilyComboBox.ComboBox.EditItem.HiddenEditor+=new DevExpress.XtraBars.ItemClickEventHandler(OnFontFamily_HiddenEditor);
			}

			resourceFontSizeComboBox = this.fontToolBar.AddControl(fontSizeComboBox.ComboBox, 1, toolFontSizeCBox, snapInType, 417);

			if(resourceFontSizeComboBox != null)
			{
				fontSizeComboBox.ComboBox.EditorSelectedItemChanged+=new EventHandler(OnFontSize_EditorSelectedItemChanged);
				fontSizeComboBox.ComboBox.EditItem.HiddenEditor+=new DevExpress.XtraBars.ItemClickEventHandler(OnFontSize_HiddenEditor);
			}

			this.btnBold			= this.resourceManager.GetResource("FontBoldButton" , this.snapInType) as IToolBarButtonResource;
			this.btnItalic			= this.resourceManager.GetResource("FontItalicButton" , this.snapInType) as IToolBarButtonResource;
			this.btnUnderline		= this.resourceManager.GetResource("FontUnderlineButton" , this.snapInType) as IToolBarButtonResource;
			this.btnFlash			= this.resourceManager.GetResource("FontFlashButton" , this.snapInType) as IToolBarButtonResource;

			SetAccessibleName(btnBold, "FontBoldButton");
			SetAccessibleName(btnItalic, "FontItalicButton");
			SetAccessibleName(btnUnderline, "FontUnderlineButton");
			SetAccessibleName(btnFlash, "FontFlashButton");

			// Because handleCurrentDevice is still empty here, EnableToolbarResources leaves the
			// combos and style buttons disabled regardless of the argument.
			EnableToolbarResources(false);

			// The flash button is not covered by EnableToolbarResources, so it is disabled on its
			// own.
			if(btnFlash != null)
			{
				this.btnFlash.Enabled=false;
			}
            
            fontChangeString = new MultiLanguageString("ChangeFontUndoString",snapInType);
            flashChangeString = new MultiLanguageString("ChangeFlashingUndoString",snapInType);

			projectLanguageManager = managerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;
			if(projectLanguageManager == null)
			{
				throw new System.InvalidOperationException("Could not get IProjectLanguageManager from manager host!");
			}
			IHmiObjectManagerEvents iManagerEvents = managerHost[TypeResolver.TextLanguageSettings] as IHmiObjectManagerEvents;
			if(iManagerEvents==null)
			{
				throw new System.InvalidProgramException("Could not get IHmiObjectManagerEvents from manager host!");
			}
			// Only the "EditingLanguageName" property change is acted on, to invalidate the cached
			// character set.
			iManagerEvents.ObjectChangedEvent+=new ObjectChangedEventHandler(OnLanguageChangedEventHandler);

			globalSelectionService = context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
			if(globalSelectionService == null)
			{
				throw new System.InvalidProgramException("Could not get IGlobalSelectionService from context!");
			}
			globalSelectionService.SelectionChanged+=new EventHandler(OnSelectionChanged);
			
			globalFocusService =  this.context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
			if(globalFocusService==null)
			{
				throw new System.InvalidProgramException("Could not get IGlobalFocusService from context!");
			}
			globalFocusService.FocusedSubSelectionChanged+=new EventHandler(OnFocusedSubSelectionChanged);

			IHmiHelp hmiHelp=this.context.GetService(typeof(IHmiHelp)) as IHmiHelp;
			if (hmiHelp == null) 
			{
				throw new System.InvalidProgramException("Could not get IHmiHelp from context!");
			}
			hmiHelp.RegisterHelp(fontFamilyComboBox.ComboBox);
			hmiHelp.RegisterHelp(fontSizeComboBox.ComboBox);
		}

		/// <summary>
		/// The four button IDs return the result of their handler, which is always true; every
		/// other ID, including the UpdateCommandUI one, falls through to false, so that command is
		/// observed but not consumed.
		/// </summary>
		public bool OnCommand(object sender, CommandArgs commandArgs)
		{
			if ((commandArgs != null) && (commandArgs.CommandID != null))
			{
				switch(commandArgs.CommandID)
				{  
					case "Text.FontBoldButton":
                        return HandleFontStyleRequest(this.btnBold, FontStyle.Bold);

					case "Text.FontItalicButton":
						return HandleFontStyleRequest(this.btnItalic, FontStyle.Italic);

					case "Text.FontUnderlineButton":
						return HandleFontStyleRequest(this.btnUnderline, FontStyle.Underline);

					case "Text.FontFlashButton":
						return SetFlashingStyle();

					// The deferred refresh runs here only when a selection change arrived while
					// the toolbar was visible.
					case "Text.FontBoldButton.UpdateCommandUI":
						if (updateToolbar)
						{
							updateToolbar = false;

							selectedObjects.Clear();
							ICollection selectedComponents = globalSelectionService.GetSelectedComponents() as ICollection;
							if(selectedComponents != null && selectedComponents.Count > 0)
							{
								// The active view's service provider is kept so that later edits
								// can get an ITransactionHost from it for undoable transactions.
								activeServiceProvider= globalSelectionService.ActiveView.ServiceProvider;
								foreach(object objectSelected in selectedComponents)
								{
									if (objectSelected != null)
									{
										this.selectedObjects.Add(objectSelected );
									}
								}
								if(selectedObjects.Count > 0)
								{
									// Only the first selected object decides the device; GetDevice
									// also stores its handle in handleCurrentDevice for Refresh.
									this.fontFamilyComboBox.DoSelection(GetDevice(selectedObjects[0].ObjectSelected));
								}
								else
								{
									this.handleCurrentDevice = HmiObjectHandle.Empty;
								}
							}

							// If the collection ended up smaller than the selection (a null
							// component is one case), the whole toolbar is disabled instead of
							// showing partial values; for example 3 components with one null give
							// 2 < 3.
							if(selectedComponents != null && selectedObjects.Count < selectedComponents.Count)
							{
								this.DisableToolBar();
							}
							else
							{
								Refresh();
							}
						}
						break;
				}
			}
    		return false;
    	}

		#region Private methods
        private void ReleaseResource(IResource resource)
        {
            if (resource != null)
            {
                resource.Release();
                resource = null;
            }
        }

		#endregion

		#region Public methods
		/// <summary>
		/// The isDisposed guard makes a second call do nothing.
		/// </summary>
		public void Dispose()
		{
			if(!isDisposed)
			{
				isDisposed = true;
				// Unsubscribing with a new delegate instance works because delegates compare equal
				// by target and method.
				this.globalSelectionService.SelectionChanged-=new EventHandler(OnSelectionChanged);
			
				globalFocusService.FocusedSubSelectionChanged-=new EventHandler(OnFocusedSubSelectionChanged);

                ReleaseResource(btnBold);
                ReleaseResource(btnItalic);
                ReleaseResource(btnUnderline);
                ReleaseResource(btnFlash);
                ReleaseResource(resourceFontComboBox);
                ReleaseResource(resourceFontSizeComboBox);

				if (fontSizeComboBox != null)
				{
					this.fontToolBar.RemoveControl(toolFontFamilyCBox);
					if(resourceFontComboBox != null)
					{
						fontFamilyComboBox.ComboBox.EditorSelectedItemChanged-=new EventHandler(OnFontFamily_EditorSelectedItemChanged);
					}
					fontFamilyComboBox.Dispose();
					fontFamilyComboBox = null;
				}
				if (fontSizeComboBox != null)
				{
					this.fontToolBar.RemoveControl(toolFontSizeCBox);
					if(resourceFontSizeComboBox != null)
					{
						fontSizeComboBox.ComboBox.EditorSelectedItemChanged-=new EventHandler(OnFontSize_EditorSelectedItemChanged);
					}
					fontSizeComboBox.Dispose();
					fontSizeComboBox = null;
				}

                // The toolbar resource is released only after both combos have been removed from
                // it.
                ReleaseResource(fontToolBar);

				// The events object is looked up again from the manager host to detach the
				// language handler attached in the constructor.
				IHmiObjectManagerEvents iManagerEvents = managerHost[TypeResolver.TextLanguageSettings] as IHmiObjectManagerEvents;
				iManagerEvents.ObjectChangedEvent-=new ObjectChangedEventHandler(OnLanguageChangedEventHandler);
			}
		}

		/// <summary>
		/// Besides disabling, this unchecks the style buttons and the flash button and clears the
		/// combo selections.
		/// </summary>
		public void DisableToolBar()
		{
			EnableToolbarFontStyleButtons(false);
			EnableComboboxes(false);
			EnableFlashButton(false,false);
		}

		/// <summary>
		/// With a selection, common family, size and style are read first; if the objects do not
		/// share a whole font, only a common FontStyle is looked for, and the controls are set from
		/// whatever was found. Without a selection everything is disabled.
		/// </summary>
		public void Refresh()
		{
			if(selectedObjects.Count>0)
			{
				this.selectedFontFamilyName=string.Empty;
				this.selectedFontSize=0;
				FontStyle capsFontStyle;
				float originalFontSize;
				bool CommonFontPropertyAvailable=this.selectedObjects.GetCommonFontProperties(out this.selectedFontFamilyName, out originalFontSize, out capsFontStyle);
				bool CommonFontStylePropertyAvailable=false;
				if(!CommonFontPropertyAvailable)
				{
					CommonFontStylePropertyAvailable= this.selectedObjects.GetCommonFontStyleProperty(ref capsFontStyle);
				}
				else
				{
					CommonFontStylePropertyAvailable=true;
				}

				// The combos are enabled only when the objects share a complete font, because a
				// single family or size cannot be shown otherwise.
				this.EnableComboboxes(CommonFontPropertyAvailable );
				if(CommonFontPropertyAvailable)
				{
					this.fontFamilyComboBox.SelectedItemDescription=selectedFontFamilyName;
					// Math.Round rounds halves to even, so 10.5 points shows as 10 and 11.5 as 12.
					this.selectedFontSize=Convert.ToInt32(Math.Round(originalFontSize));
					this.fontSizeComboBox.SelectedSize=selectedFontSize;
				}
				else
				{
					// Without a common font the style buttons are enabled (and unchecked) only if
					// a common style exists; their final state is set below from the device
					// capabilities.
					this.EnableToolbarFontStyleButtons(CommonFontStylePropertyAvailable );
				}
				if(CommonFontPropertyAvailable || CommonFontStylePropertyAvailable)
				{
					// The device's "Device_FontStyles" flags decide which style buttons may be
					// used; without a device the objects' common capability flags are used
					// instead, starting from Regular.
					IHmiDevice device=this.CurrentDevice;
					FontStyle deviceFontStyle = FontStyle.Regular;
					if(device!=null)
					{
						deviceFontStyle=(FontStyle)device.GetDeviceTypeInfo("Device_FontStyles");
					}
					else
					{
						this.selectedObjects.GetCommonFontStyleCapsProperty(ref deviceFontStyle);
					}

					if (this.btnBold != null)
					{
						// Example: device flags Bold|Italic and a common style of Bold give Bold
						// enabled and checked, Italic enabled and unchecked, and Underline
						// disabled and unchecked.
						if((deviceFontStyle & FontStyle.Bold) == FontStyle.Bold)
						{
							this.btnBold.Enabled = true;
							this.btnBold.Checked = ((capsFontStyle & FontStyle.Bold) == FontStyle.Bold);
						}
						else
						{
							this.btnBold.Checked = false;
							this.btnBold.Enabled = false;
						}
					}

					if (this.btnItalic != null)
					{
						if((deviceFontStyle & FontStyle.Italic) == FontStyle.Italic)
						{
							this.btnItalic.Enabled=true;
							this.btnItalic.Checked = ((capsFontStyle & FontStyle.Italic) == FontStyle.Italic);
						}
						else
						{
							this.btnItalic.Checked = false;
							this.btnItalic.Enabled = false;
						}

					}

					if (this.btnUnderline != null)
					{
						if((deviceFontStyle & FontStyle.Underline) == FontStyle.Underline)
						{
							this.btnUnderline.Enabled=true;
							this.btnUnderline.Checked = ((capsFontStyle & FontStyle.Underline) == FontStyle.Underline);
						}
						else
						{
							this.btnUnderline.Checked = false;
							this.btnUnderline.Enabled = false;
						}
					}
				}
				else
				{
					EnableToolbarFontStyleButtons(false);
					EnableComboboxes(false);
				}

				// The flash button is refreshed in every branch that has a selection.
				this.RefreshFlashButton();
			}
			else
			{
				EnableToolbarFontStyleButtons(false);
				EnableComboboxes(false);
				EnableFlashButton(false,false);
			}
		}

		/// <summary>
		/// The value returned through the ref parameter goes to EnableFlashButton's first parameter
		/// and the method's return value to its second.
		/// </summary>
		public void RefreshFlashButton()
		{
			bool isChecked=false;
			bool state=this.selectedObjects.GetCommonFlashProperty(ref isChecked);
			this.EnableFlashButton(isChecked,state);
		}

		public void EnableFlashButton(bool enable, bool isChecked)
		{
			if(btnFlash != null)
			{
				this.btnFlash.Enabled=enable;
				this.btnFlash.Checked=isChecked;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Unlike a global selection change, a focused sub-selection is applied immediately: the
		/// "Font" entry of the focused property table, either a list or a single object, becomes
		/// the new selection and Refresh runs.
		/// </summary>
		private void OnFocusedSubSelectionChanged(object sender, EventArgs e)
		{
			IPropertyTable currentDataContext = globalFocusService.FocusedSubSelection;

			if(currentDataContext!=null)
			{
				this.selectedObjects.Clear();
				object propertyTable = currentDataContext["Font"];
				if (propertyTable != null)
				{
					if (propertyTable != null)
					{
						IList objectList = propertyTable as IList;
						if (objectList != null)
						{
							foreach(object objectSelected in objectList)
							{
								if(objectSelected != null)
								{
									selectedObjects.Add(objectSelected);
								}
							}
						}
						else
						{
							this.selectedObjects.Add(propertyTable);
						}
					}

					bool textWithFormat=false;
					// The device is resolved from the focused selected text only if at least one
					// selected entry exposes a Font descriptor.
					foreach(ObjectPropertyDescriptorPair ddo in this.selectedObjects)
					{
						if(ddo["Font"]!=null)
						{
							textWithFormat=true;
							break;
						}

					}
					if(textWithFormat && globalFocusService.SelectedText!=null)
					{
						this.fontFamilyComboBox.DoSelection(GetDevice(globalFocusService.SelectedText));
					}
				}
			}
			else
			{
				this.selectedObjects.Clear();
			}
			this.Refresh();
		}

		/// <summary>
		/// The flag is set only when the toolbar is visible, so a hidden toolbar queues no rebuild.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			this.updateToolbar = fontToolBar.VisibleState;
		}

		/// <summary>
		/// The IsSelecting guard keeps selections made by code, such as Refresh setting
		/// SelectedSize, from being written back to the objects; a selected item of "12.6" applies
		/// size 13.
		/// </summary>
		private void OnFontSize_EditorSelectedItemChanged(object sender, EventArgs e)
		{
			DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit = sender as DevExpress.XtraEditors.ComboBoxEdit;

			if (!fontSizeComboBox.IsSelecting && comboBoxEdit.SelectedIndex != -1)
			{
				float newSize;

				if (float.TryParse(comboBoxEdit.SelectedItem?.ToString(), out newSize))
				{
					SetNewFont(Convert.ToInt32(Math.Round(newSize)));
				}
			}
		}
		/// <summary>
		/// When the size editor closes, the typed text is validated and applied by SetNewFont().
		/// </summary>
		private void OnFontSize_HiddenEditor(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!fontSizeComboBox.IsSelecting)
			{
				SetNewFont();
			}
		}
		/// <summary>
		/// Like the size handler, this ignores selections made by code and skips null or empty
		/// items; an item that is not a string is ignored.
		/// </summary>
		private void OnFontFamily_EditorSelectedItemChanged(object sender, EventArgs e)
		{
			DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit = sender as DevExpress.XtraEditors.ComboBoxEdit;
			
			if (!fontFamilyComboBox.IsSelecting && comboBoxEdit.SelectedIndex != -1)
			{
				string newFont = comboBoxEdit.SelectedItem as string;
				
				if (newFont != null && !String.IsNullOrEmpty(newFont))
				{
					SetNewFont(newFont);
				}
			}
		}
		/// <summary>
		/// When the family editor closes, its typed edit value is applied as the family name.
		/// </summary>
		private void OnFontFamily_HiddenEditor(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!fontFamilyComboBox.IsSelecting)
			{
				if (fontFamilyComboBox.ComboBox.EditItem != null && fontFamilyComboBox.ComboBox.EditItem.EditValue != null)
				{
					SetNewFont(fontFamilyComboBox.ComboBox.EditItem.EditValue.ToString());
				}
			}
		}
		private void OnLanguageChangedEventHandler(object source, ObjectChangedEventArgs e)
		{
			if(e.PropertyName=="EditingLanguageName")
			{
				isCharSetValid=false;
			}
		}

		/// <summary>
		/// Only a button resource that is itself a bar button item gets an accessible name; any
		/// other resource is left unchanged.
		/// </summary>
		private void SetAccessibleName(IToolBarButtonResource button, string name)
		{
			DevExpress.XtraBars.BarButtonItem barButtonItem = button as DevExpress.XtraBars.BarButtonItem;
			if(barButtonItem != null)
			{
				barButtonItem.AccessibleName = name;
			}
		}

		/// <summary>
		/// Enabling additionally requires a resolved current device; with an empty handle the
		/// controls are always disabled.
		/// </summary>
		private void EnableToolbarResources(bool enable)
		{
			enable &= !this.handleCurrentDevice.IsEmpty;
			this.EnableComboboxes(enable);
			this.EnableToolbarFontStyleButtons(enable);
		}
		/// <summary>
		/// The buttons are always unchecked here, so callers that want a checked state set it
		/// afterwards, as Refresh does.
		/// </summary>
		private void EnableToolbarFontStyleButtons(bool enable)
		{
			if (this.btnBold != null)
			{	
				this.btnBold.Enabled = enable;
				this.btnBold.Checked = false;
			}
			if (this.btnItalic != null)
			{
				this.btnItalic.Enabled = enable;
				this.btnItalic.Checked = false;
			}
			if (this.btnUnderline != null)
			{
				this.btnUnderline.Enabled = enable;
				this.btnUnderline.Checked = false;
			}
		}

		/// <summary>
		/// Both the bar resource and the inner combo are toggled, and disabling also clears the
		/// displayed selection so no stale value stays visible.
		/// </summary>
		private void EnableComboboxes(bool enable)
		{
			if(resourceFontComboBox != null)
			{
				resourceFontComboBox.Enabled=enable;
			}
			if(resourceFontSizeComboBox != null)
			{
				resourceFontSizeComboBox.Enabled=enable;
			}
			if(fontFamilyComboBox!=null)
			{
				fontFamilyComboBox.Enabled = enable;
				if(!enable)
				{
					fontFamilyComboBox.SelectedItem=null;
				}
			}
			if(fontSizeComboBox!=null)
			{
				fontSizeComboBox.Enabled = enable;
				if(!enable)
				{
					this.fontSizeComboBox.SelectedItem=null;
				}
			}
		}

		/// <summary>
		/// Returns null when no active view provider or no transaction host is available; callers
		/// then write the properties without a transaction. The flag only picks the undo text, font
		/// or flashing.
		/// </summary>
		private DesignerTransaction GetDesignerTransaction(bool fontChange)
		{
			if(activeServiceProvider!=null)
			{
				ITransactionHost transactionHost=activeServiceProvider.GetService(typeof(ITransactionHost)) as ITransactionHost;
				if(transactionHost != null)
				{
					return transactionHost.CreateTransaction(fontChange ? this.fontChangeString : this.flashChangeString);
				}
			}
			return null;
		}
		private DesignerTransaction GetDesignerTransaction()
		{
			return GetDesignerTransaction(true);
		}

		/// <summary>
		/// Examples: "12.4" rounds to 12, differs from the text and is written back as "12" before
		/// being applied; "0", "1000" or non-numeric text restore the last size without changing
		/// any object.
		/// </summary>
		private void SetNewFont()
		{
			int newFontSize = -1;
			//the combobox doesn't allow to type in other values than ints, but not every int works.
			//it needs to be in the range from 1 to 999
			string sourceText = this.fontSizeComboBox.ComboBox.EditItemValue?.ToString();
			float result;
			if(sourceText != null && float.TryParse(sourceText, out result))
			{
				newFontSize = Convert.ToInt32(Math.Round(result));
				if(newFontSize < 1 || newFontSize > 999)
				{
					this.fontSizeComboBox.ComboBox.EditItem.EditValue = this.selectedFontSize.ToString();
				}
				else
				{
					if(newFontSize.ToString() != sourceText)
					{
						this.fontSizeComboBox.ComboBox.EditItem.EditValue = newFontSize.ToString();
					}
					SetNewFont(this.selectedFontFamilyName, newFontSize);
				}
			}
			else
			{
				this.fontSizeComboBox.ComboBox.EditItem.EditValue = this.selectedFontSize.ToString();
			}
		}
		/// <summary>
		/// Keeps the remembered family and applies only the new size.
		/// </summary>
		private void SetNewFont(int size)
		{
			SetNewFont(this.selectedFontFamilyName, size);
		}
		/// <summary>
		/// A size of -1 means "keep each object's own size" and is used when the size editor is
		/// empty; text that fails to convert ends the call without applying anything.
		/// </summary>
		private void SetNewFont(string fontFamilyName)
		{
			int size = -1;
			if(this.fontSizeComboBox.ComboBox.EditItemValue != null && this.fontSizeComboBox.ComboBox.EditItemValue.ToString() != "")
			{
				try
				{
					//this is for the case when this method gets called when selecting a different fontsize and the fontFamily combobox consumes focus, this would lead to firing of two events
					//first the onhidden from the size combobox, then the selecteditemchanged from fontfamily, then the onhidden from the font family combobox which would change
					// the font back to the old size
					size = Convert.ToInt32(Math.Round(Convert.ToSingle(this.fontSizeComboBox.ComboBox.EditItemValue.ToString())));
				}
				catch(FormatException)
				{
					return;
				}
			}
			SetNewFont(fontFamilyName, size);
		}
		/// <summary>
		/// The command router takeover is forced before any font edit; failures while writing are
		/// logged and not rethrown, so a failed edit leaves the toolbar running.
		/// </summary>
		private void SetNewFont(string fontFamilyName, int size)
		{
			//take over the is commandroutrer on all new font interactions
			ICommandRouter takeOver = UtahApplication.SnapinContext.GetService(typeof(ICommandRouter)) as ICommandRouter;
			if(takeOver != null)
			{
				takeOver.EnforceTakeOver();
				takeOver = null;
			}
			try
			{
				if(this.selectedObjects.Count>0)
				{
					// With several objects the edit runs unless the family is empty and the size
					// is 0; with one object it runs only if family or size differs from the
					// remembered values, so reapplying the same family and size does nothing.
					if(this.selectedObjects.Count > 1 && ((fontFamilyName != string.Empty) || (size != 0))
						|| this.selectedObjects.Count == 1 && ((fontFamilyName != this.selectedFontFamilyName) || (size != this.selectedFontSize)) 
						&& ((fontFamilyName != string.Empty) || (size != 0)))
					{
						DesignerTransaction trans=GetDesignerTransaction();
						try
						{
							foreach	(ObjectPropertyDescriptorPair ddo in this.selectedObjects)
							{
								Font font=ddo.GetProperty("Font") as Font;
								Font newFont=null;
								if(font!=null)
								{
									// An empty family keeps each object's family, a size of -1
									// keeps each object's size, and the style is always kept; if
									// CreateFont returns null that object is left unchanged.
									newFont=CreateFont(fontFamilyName!=string.Empty ? fontFamilyName : font.FontFamily.Name,
										size!=-1 ? size : font.Size,
										font.Style);
									if(newFont!=null)
									{
										ddo.SetProperty("Font",newFont);
									}
								}
							}
							if(trans!=null)
							{
								trans.Commit();
							}
							// The remembered family and size are updated only after every object
							// was written and the transaction committed, so a failed edit keeps
							// the old comparison values.
							if(fontFamilyName!="")
							{
								this.selectedFontFamilyName=fontFamilyName;
							}
							if(size!=-1)
							{
								this.selectedFontSize = size;
							}
						}
						catch(SystemException sysEx)
						{
							if(trans!=null)
							{
								trans.Cancel();
							}
							FontSnapInDebug.LogException(this,sysEx);
						}
						finally
						{
							if(trans!=null)
							{
								((IDisposable)trans).Dispose();
							}
						}
					}
				}
			}
			catch(SystemException sysEx)
			{
				FontSnapInDebug.LogException(this,sysEx);
			}
 		}

		/// <summary>
		/// Each object is toggled from its own current style, so in a mixed selection objects flip
		/// independently: Bold|Italic toggling Bold becomes Italic, and Regular becomes Bold.
		/// Objects without a Font descriptor fall back to a "FontStyle" property. The method
		/// returns true even when nothing is selected.
		/// </summary>
		private bool HandleFontStyleRequest(IToolBarButtonResource btn, FontStyle fontStyle)
		{
			if(this.selectedObjects.Count>0)
			{
				DesignerTransaction trans=GetDesignerTransaction();
				try
				{
					foreach	(ObjectPropertyDescriptorPair ddo in this.selectedObjects)
					{
						PropertyDescriptor pd=ddo["Font"];
						if(pd!=null)
						{
							Font font=ddo.GetProperty("Font") as Font;
							if(font!=null)
							{
								FontStyle newStyle=font.Style;
								if((newStyle & fontStyle) == fontStyle)
								{
									newStyle ^=fontStyle;
								}
								else
								{
									newStyle |=fontStyle; 
								}

								// The new font keeps name and size, and its style goes through the
								// fallback in CreateFont, so the requested style may not be the
								// one actually applied.
								Font newFont=CreateFont(font.Name,
									font.Size,
									newStyle);
								if(newFont!=null)
								{
									ddo.SetProperty("Font",newFont);
								}
							}
						}
						else
						{
							pd=ddo["FontStyle"];
							if(pd!=null)
							{
								FontStyle newStyle=(FontStyle)pd.GetValue(ddo.ObjectSelected);
								if((newStyle & fontStyle) == fontStyle)
								{
									newStyle ^= fontStyle;
								}
								else
								{
									newStyle |=fontStyle; 
								}
								ddo.SetProperty("FontStyle", newStyle);
							}
						}
					}
				    if(trans!=null)
						{
							trans.Commit();
						}
					// Refresh rereads the objects so the button check states follow the values
					// actually written.
					this.Refresh();
				}
				catch(SystemException sysEx)
				{
					if(trans!=null)
					{
						trans.Cancel();
					}
					FontSnapInDebug.LogException(this,sysEx);
				}
				finally
				{
					if(trans!=null)
					{
						((IDisposable)trans).Dispose();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Each selected object's Flashing value is negated on its own, inside a transaction that
		/// uses the flashing undo text; objects without a "Flashing" descriptor are skipped.
		/// </summary>
		private bool SetFlashingStyle()
		{
			if(this.selectedObjects.Count>0)
			{
				DesignerTransaction trans=GetDesignerTransaction(false);
				try
				{
					foreach	(ObjectPropertyDescriptorPair ddo in this.selectedObjects)
					{
						PropertyDescriptor pd=ddo["Flashing"];
						if(pd!=null)
						{
							bool bf=(bool)pd.GetValue(ddo.ObjectSelected);
							pd.SetValue(ddo.ObjectSelected,!bf);
						}
					}
					if(trans!=null)
					{
						trans.Commit();
					}
					this.RefreshFlashButton();
				}
				catch(SystemException sysEx)
				{
					if(trans!=null)
					{
						trans.Cancel();
					}
					FontSnapInDebug.LogException(this,sysEx);
				}
				finally
				{
					if(trans!=null)
					{
						((IDisposable)trans).Dispose();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Tries three sources in order until one yields a device: the object as an HMI object
		/// (formatted text uses its parent's device), the HMI object behind the component's site,
		/// and an HMI object handle of a text type. The result is also stored in
		/// handleCurrentDevice, which is set to Empty when none is found.
		/// </summary>
		private IHmiDevice GetDevice(object objectWithFontProperty)
		{
			IHmiDevice device=null;
			IHmiObject hmiObject=objectWithFontProperty as IHmiObject;
			if(hmiObject!=null)
			{
				if (hmiObject is IBaseText)
				{
					// A text that is not formatted yields null here and falls through to the
					// site-based lookup below.
					device = HandleTextObject(hmiObject as IBaseText);
				}
				else
				{
					device=hmiObject.Device as IHmiDevice;
				}
			}
			if(device==null)
			{
				IComponent component = objectWithFontProperty as IComponent;
				if(component != null)
				{
					if(component.Site != null)
					{
						IUtahSite utahSite = component.Site as IUtahSite;
						if(utahSite != null)
						{
							IHmiObject objWithFontProperty = utahSite.HmiObject;
							if(objWithFontProperty != null)
							{
								device=objWithFontProperty.Device as IHmiDevice;
							}
						}
					}
				}
			}

			if (device == null)
			{
				try
				{
					if (objectWithFontProperty is HmiObjectHandle)
					{
						HmiObjectHandle hmiObjectHandle=(HmiObjectHandle)objectWithFontProperty;
						if(hmiObjectHandle != HmiObjectHandle.Empty)
						{
							// Only handles of the two text types are resolved; any other handle
							// type leaves the device null.
							if (hmiObjectHandle.HmiType == TypeResolver.TextObject || hmiObjectHandle.HmiType == TypeResolver.UITextObject)
							{
								IBaseText baseText=hmiObjectHandle.GetHmiObject(context) as IBaseText;
								device=HandleTextObject(baseText);
							}
						}
					}
				}
				catch(SystemException ex)
				{
					FontSnapInDebug.LogException(this, ex);
				}
			}

			if (device != null)
			{
				handleCurrentDevice = device.Handle;
			}
			else
			{
				this.handleCurrentDevice = HmiObjectHandle.Empty;
			}
			return device;
		}
    
		/// <summary>
		/// Only formatted texts give a device, taken from their parent object; every other case
		/// returns null.
		/// </summary>
		private IHmiDevice HandleTextObject(IBaseText baseText)
		{
			if (baseText != null && baseText.IsFormattedText)
			{
				// special handling for FormattedText
				IHmiObject  formattedTextParent=baseText.Parent.GetHmiObject(baseText.Context);

				if(formattedTextParent!=null && formattedTextParent.Device!=null)
				{
					return formattedTextParent.Device as IHmiDevice;
				}
			}
			return null;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Resolved from the stored handle on every read, so it follows the last GetDevice call
		/// rather than holding a device reference.
		/// </summary>
		private IHmiDevice CurrentDevice
        {
            get
            {
                IHmiObject device = this.handleCurrentDevice.GetHmiObject(this.context);
                if (device != null)
                {
                    return device.BaseHmiObject as IHmiDevice;
                }
                return null;
            }
        }

		/// <summary>
		/// Computed lazily from the editing language's culture; if there is no language or culture,
		/// the cache is still marked valid and keeps whatever value it held before.
		/// </summary>
		private byte  CurrentCharSet
		{
			get
			{
				if(!isCharSetValid)
				{
					ILanguage language = projectLanguageManager.EditingLanguage;
					if (language!=null && language.CultureInfo != null)
					{
						currentCharSet = FontAPI.GetCharacterSet(language.CultureInfo);
					}
					isCharSetValid = true;
				}
				return currentCharSet;
			}
		}
		#endregion

		#region helper
		/// <summary>
		/// A family that provides the symbol character set always gets it instead of the language's
		/// set. The style is chosen from requested, Regular, Bold, Italic and Bold|Italic, first
		/// available wins, and null is returned if the family offers none of them.
		/// </summary>
		private Font CreateFont(string fontFamilyName, float size, FontStyle style)
		{
			//force the symbol charset when the font provides it
			byte newCharset = CurrentCharSet;
			if (FontAPI.IsCharSetAvailable(fontFamilyName, FontAPI.SymbolCharset))
				newCharset = FontAPI.SymbolCharset;

			// Constructing a family that is not installed throws ArgumentException, a
			// SystemException, which the callers' handlers catch so that their transaction is
			// cancelled.
			FontFamily fontFamily = new FontFamily(fontFamilyName);
			if (fontFamily != null)
			{
				if (fontFamily.IsStyleAvailable(style))
					return FontGenerator.GenerateFont(fontFamily.Name, size, style, GraphicsUnit.Point, newCharset);
				// In some conditions font does not contain the specified font style
				FontStyle tempStyle = FontStyle.Regular;
				if (fontFamily.IsStyleAvailable(tempStyle))
					return FontGenerator.GenerateFont(fontFamily.Name, size, tempStyle, GraphicsUnit.Point, newCharset);
				tempStyle = FontStyle.Bold;
				if (fontFamily.IsStyleAvailable(tempStyle))
					return FontGenerator.GenerateFont(fontFamily.Name, size, tempStyle, GraphicsUnit.Point, newCharset);
				tempStyle = FontStyle.Italic;
				if (fontFamily.IsStyleAvailable(tempStyle))
					return FontGenerator.GenerateFont(fontFamily.Name, size, tempStyle, GraphicsUnit.Point, newCharset);
				tempStyle |= FontStyle.Bold;
				if (fontFamily.IsStyleAvailable(tempStyle))
					return FontGenerator.GenerateFont(fontFamily.Name, size, tempStyle, GraphicsUnit.Point, newCharset);
			}
			return null;
		}
		#endregion

    }   
}
