using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIObjectPickerEditor
	/// </summary>
	public class UIObjectPickerEditor : HmiUITypeEditor, IServiceProvider, IObjectPickerDropDown
	{
		#region Private Members

		/// <summary>
		/// defaultType
		/// </summary>
		private Type				defaultType					= null;

		/// <summary>
		/// pickerType		
		/// </summary>
		private ObjectPickerTypes	pickerType					= ObjectPickerTypes.BrowseAllObject;

		/// <summary>
		/// userDefinedSelector		
		/// </summary>
		private IHmiObjectMemberSelector userDefinedSelector	= null ;

		/// <summary>
		/// emptyItemRequired		
		/// </summary>
		private bool				emptyItemRequired			= false;

		/// <summary>
		/// Support browsing of Screen items without parent.
		/// </summary>
		private bool				browsingWithoutParentFolder = false;

		/// <summary>
		/// Parent folder object
		/// </summary>
		private IHmiObject			parentFolder				= null;

		/// <summary>
		/// validationStyle
		/// </summary>
		private ValidationStyle		validationStyle				= ValidationStyle.All;

		/// <summary>
		/// Used for assigning to a list of UIObjectPickerEditor
		/// </summary>
		private string				customDefinedPropertyName	= string.Empty;
		/// <summary>
		/// browseAllDevices
		/// </summary>
		private bool                browseAllDevices = false;
		/// <summary>
		/// If true then it is possible to select array for tag
		/// </summary>
		private bool                isArrayTagEnabled = false;
		/// <summary>
		/// If true then it is possible to select structures for tag
		/// </summary>
		private bool                isStructureTagEnabled = false;
		/// <summary>
		/// If true then it is possible to create new objects in the ObjectPickerDropDown
		/// </summary>
		private bool                canCreateNewObjects = true;
		/// <summary>
		/// If true, the selected object of the ObjectPickerDropDown will change its type.
		/// </summary>
		private bool                typeUpdateRequired = true;
        
		/// <summary>
		/// intellisenseSolutionProvider
		/// </summary>
		private IntellisenseHMIObjectSolutionProvider		intellisenseSolutionProvider;
		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// constructor
		/// </summary>
		public UIObjectPickerEditor() : base()
		{
			// The full constructor below does not chain to this one, so it sets the border itself.
			borderStyle = BorderStyle.None;
		}


		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="defType">defType</param>
		public UIObjectPickerEditor(Type defType) : this()
		{
			defaultType = defType;
		}


		/// <summary>
		/// constructor: a picker of the type and kind with the member selector; the other settings
		/// keep their defaults (no empty item, all validation, new objects may be created).
		/// </summary>
		public UIObjectPickerEditor(Type defType, ObjectPickerTypes type, IHmiObjectMemberSelector selector)
			: this(defType, type, selector, false, ValidationStyle.All, string.Empty, false, null, false, false, true, true)
		{
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="defType">defType</param>
		/// <param name="type">Type</param>
		/// <param name="selector">selector</param>
		/// <param name="emptyItemRequired">emptyItemRequired</param>
		/// <param name="validationStyle">validationStyle</param>
		/// <param name="propertyName">propertyName</param>
		/// <param name="browseScreenItems">browseScreenItems</param>
		/// <param name="parentFolder">parentFolder</param>
		public UIObjectPickerEditor(Type defType, ObjectPickerTypes type, IHmiObjectMemberSelector selector, bool emptyItemRequired, ValidationStyle validationStyle, string propertyName, bool browseScreenItems, IHmiObject parentFolder, bool isArrayTagEnabled, bool isStructureTagEnabled, bool canCreateNewObjects, bool typeUpdateRequired)
		{
			// browseAllDevices is not a constructor argument. It keeps its default until the
			// BrowseAllDevices property is set.
			pickerType					= type;
			defaultType					= defType;
			userDefinedSelector			= selector;
			this.emptyItemRequired		= emptyItemRequired;
			this.validationStyle		= validationStyle;
			this.customDefinedPropertyName	= propertyName;
			this.browsingWithoutParentFolder = browseScreenItems;
			this.parentFolder			= parentFolder;

			borderStyle			= BorderStyle.None; 

            this.isArrayTagEnabled = isArrayTagEnabled;
            this.isStructureTagEnabled = isStructureTagEnabled;
			this.canCreateNewObjects = canCreateNewObjects;
			this.typeUpdateRequired = typeUpdateRequired;
		}
		#endregion

		#region Overrides ObjectPickerDropDown

		/// <summary>
		/// Creates the editor control intance.
		/// </summary>
		/// <returns>The created instance of the editor control.</returns>
		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			MemberSelector selector = null;

			if (userDefinedSelector != null)
			{

				// The selector is cloned so that filters added for one edit do not pile up on the
				// shared selector.
				selector = (MemberSelector)userDefinedSelector.Clone();
				TagEditData data = this.typeContext.Instance as TagEditData;

				if (data != null)
				{
					// Tag edit data adds its own tag filter to the clone when it has one.
					IHmiObjectMemberSelector filter = data.TagFilter;
					if (filter != null)
						selector.AddFilter((IMemberSelectorFilter)filter);
				}
                else if (this.typeContext.PropertyDescriptor.Name == "TagHandle")
                {
                    // Text-list data adds its filter only when the edited property is named
                    // "TagHandle".
                    TextListEditData plcData = this.typeContext.Instance as TextListEditData;
                    if (plcData != null)
				{
                        IHmiObjectMemberSelector filter = plcData.TagFilter;
					if (filter != null)
						selector.AddFilter((IMemberSelectorFilter)filter);
				}
				}
			}

			// A new drop-down is built on every call from the settings held at that moment.
			ObjectPickerDropDown d = new ObjectPickerDropDown(defaultType, pickerType, 
				selector, emptyItemRequired, validationStyle, 
				customDefinedPropertyName, browsingWithoutParentFolder, 
				parentFolder, this.isArrayTagEnabled, this.isStructureTagEnabled, this.canCreateNewObjects, this.browseAllDevices, this.typeUpdateRequired);

			return d;
		}


		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>A service object of the specified type, or null if the service object could not be created.</returns>
		public virtual Object GetService(Type serviceType)
		{
			if (typeof (IAutoCompletionSolutionProvider) == serviceType)
			{
				// The provider is created lazily on first request, and the same instance is
				// returned afterwards.
				if (intellisenseSolutionProvider == null)
					intellisenseSolutionProvider = new IntellisenseHMIObjectSolutionProvider();
				return intellisenseSolutionProvider;
			}
			// Every other service type gets null.
			return null;
		}
		#endregion

		#region IObjectPickerDropDown Members

		/// <summary>
		/// The default type that is used when searching for objects (if none of the selection flags is set or all of
		/// them are not set which is the same thing actually). Any derived type will do too. For example, IHmiObject is
		/// a good choice because any HMI object is derived from it. But the same time this will cause all available HMI
		/// objects to be displayed in the hierarhical picker/browser... You have to make sure the default type is set
		/// accordingly. Especially in case when you want to use the editor to reference images, for example: make sure
		/// the default type is IImage.
		/// </summary>
		public Type DefaultType 
		{
			get 
			{
				return defaultType;
			}
			set 
			{
				defaultType = value;
				// The new value is also pushed to an already created drop-down, so the change
				// reaches a control that is already in use.
				if (editorControl is IObjectPickerDropDown)
					(editorControl as IObjectPickerDropDown).DefaultType = value;
			}
		}

		/// <summary>
		/// BrowseAllDevices
		/// </summary>
		public bool BrowseAllDevices
		{		
			get
			{
				return browseAllDevices;
			}
			set
			{
				browseAllDevices = value;
				// The value is also pushed to an existing drop-down.
				if (editorControl is IObjectPickerDropDown)
					(editorControl as IObjectPickerDropDown).BrowseAllDevices = value;
			}
		}


		/// <summary>
		/// ValidationStyleNew
		/// </summary>
		public ValidationStyle ValidationStyleNew
		{		
			get
			{
				return validationStyle;
			}
			set
			{
				validationStyle = value;
				// The value is also pushed to an existing drop-down.
				if (editorControl is IObjectPickerDropDown)
					(editorControl as IObjectPickerDropDown).ValidationStyleNew = value;
			}
		}
		#endregion
		#region Overrides

		/// <summary>
		/// Dispose method where clean up takes place.
		/// </summary>
		/// <param name="dispose">Indicate whether objects should be disposed or not.</param>
		protected override void Dispose(bool dispose)
		{
			// The references are cleared only on explicit disposal. The base class is disposed in
			// both cases.
			if( dispose )
			{
				// objects to release
				defaultType			= null;
				emptyItemRequired	= false;
				parentFolder		= null;
				intellisenseSolutionProvider = null;
			}

			// first perform the subclass's dispose then call the base's
			base.Dispose(dispose);
		}
		#endregion
	}
}
