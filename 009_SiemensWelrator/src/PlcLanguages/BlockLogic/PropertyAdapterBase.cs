/*
 * Provides the shared machinery for property adapters over a block's extension memory and its
 * array data-block settings. The base class lazily resolves the block object, its structural
 * member view and the extension memory from the owner, and derived adapters read and write through
 * these. Setting PropertyValue is routed through an undoable command whose target calls back into
 * the derived SetValueWithoutCommand. RegisterEvents is tied to the first and last PropertyChanged
 * subscriber. The explicit attribute interfaces map property names to data-exchange names and
 * decide which attributes are dynamic, writable and published.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;

	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.Openness.ObjectModel;
	using Siemens.Automation.Openness.ObjectModel.DataExchange;
	using Siemens.Automation.Openness.State;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.NamedValueTypes.Core.Internal;
	using Siemens.Welrator.Lang.PLInternal.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

	/// <summary>
	/// Only forwards its arguments, giving the extension-memory adapters a common base type.
	/// </summary>
	abstract class ExtMemAdapterBase : PropertyAdapterBaseMovedFromBlockInterface
	{
		protected ExtMemAdapterBase (ICoreObject propertyOwner, string propertyName, Type propertyType, string heading = null)
			: base (propertyOwner, propertyName, propertyType, heading) { }
	}

	abstract class PropertyAdapterBaseMovedFromBlockInterface : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider, IDynamicAttribute, IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
	{
		private IMemberStructuralView m_MemberView;
		private IExtensionMemory m_ExtensionMemory;
		private readonly ICoreObject m_PropertyOwner;
		private readonly string m_PropertyName;
		private readonly Type m_PropertyType;
		private readonly string m_Heading;
		private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
		private IIECPLObject m_IECPLObject;
		private TypeConverter m_TypeConverter;

		#region Construction and Destruction
		/// <summary>
		/// The owner is stored without a null check, while an empty name is rejected with
		/// ArgumentNullException just like a null one.
		/// </summary>
		protected PropertyAdapterBaseMovedFromBlockInterface (ICoreObject propertyOwner, string propertyName, Type propertyType, string heading = null)
		{
			if (string.IsNullOrEmpty (propertyName))
			{
				throw new ArgumentNullException (nameof (propertyName));
			}

			if (null == propertyType)
			{
				throw new ArgumentNullException (nameof (propertyType));
			}

			this.m_PropertyOwner = propertyOwner;
			this.m_PropertyName = propertyName;
			this.m_PropertyType = propertyType;
			this.m_Heading = heading;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Created on first access from the block interface with all view elements and cached;
		/// building it requires IECPLObject to resolve.
		/// </summary>
		protected virtual IMemberStructuralView MemberView
		{
			get
			{
				return this.m_MemberView ?? (this.m_MemberView = ((IECPLObject.BlockInterface.CreateStructuralView (ViewElements.All))));
			}
		}

		/// <summary>
		/// Cached only once non-null; if the view is null or offers no IExtensionMemory, the lookup
		/// is repeated on each access, which is why derived adapters test it for null every time.
		/// </summary>
		protected IExtensionMemory ExtensionMemory
		{
			get
			{
				return this.m_ExtensionMemory
						   ?? (this.m_ExtensionMemory = (MemberView)?.GetService<IExtensionMemory>());
			}
		}

		protected IIECPLObject IECPLObject
		{
			get { return this.m_IECPLObject ?? (this.m_IECPLObject = IecplUtilities.GetIECPLObject (this.m_PropertyOwner)); }
		}

		/// <summary>
		/// Unlike the cached copy in the activation adapter, this one is fetched from the PLC on
		/// every access.
		/// </summary>
		IInternalFeatureSet InternalFeatureSet
		{
			get
			{
				IInternalFeatureSet internalFeatureSet = this.IECPLObject.PLC.GetFeatureSet<IInternalFeatureSet>();
				return internalFeatureSet;
			}
		}

		/// <summary>
		/// Read from the owner each time rather than cached.
		/// </summary>
		protected IWorkingContext WorkingContext
		{
			get { return this.m_PropertyOwner.GetWorkingContext (); }
		}

		protected bool IsInstanceDB
		{
			get { return this.MemberView.IsInstanceDB; }
		}
		#endregion

		#region Methods

		protected virtual void RegisterEvents (bool register)
		{
		}

		/// <summary>
		/// Answers only IPropertyAdapter with this adapter; every other type gets null, which
		/// overriding adapters check before adding their own services.
		/// </summary>
		public virtual object GetService (Type serviceType)
		{
			if (null == serviceType)
			{
				throw new ArgumentNullException (nameof (serviceType),
					$"The parameter '{nameof (serviceType)}' can not be null!");
			}
			else if (serviceType == typeof (IPropertyAdapter))
			{
				return this;
			}

			return null;
		}
		#endregion

		public virtual bool Browsable
		{
			get { return true; }
		}

		public virtual bool Enable
		{
			get { return true; }
		}

		public string PropertyName
		{
			get { return this.m_PropertyName; }
		}

		public object PropertyOwner
		{
			get { return this.m_PropertyOwner; }
		}

		public Type PropertyType
		{
			get { return this.m_PropertyType; }
		}

		public virtual bool ReadOnly
		{
			get { return true; }
		}

		public TypeConverter TypeConverter
		{
			get
			{
				// For the two boolean flags the adapter itself is the converter, so values pass
				// through the ConvertTo override below; other properties get the standard
				// converter for their type, for example the UInt32 converter for VolatileSize.
				if ((this.PropertyName == "PlcLanguages.BlockLogic.Block.RetainEnabled") ||
					(this.PropertyName == "PlcLanguages.BlockLogic.Block.IsActivated"))
				{
					return this;
				}
				return TypeDescriptor.GetConverter (this.m_PropertyType);
			}
		}

		public object TypeEditor
		{
			get { return null; }
		}

		/// <summary>
		/// overwrites ConvertTo to convert true bool to Yes or No
		/// </summary>
		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value,
			Type destinationType)
		{
			// The helper receives base.ConvertTo as the fallback for values it does not convert
			// itself.
			return PropertyAdapterHelper.ConvertBoolYesNo (context, culture, value, destinationType, base.ConvertTo);
		}

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{
				// Checked before adding so RegisterEvents(true) runs only on the change from no
				// subscribers to one.
				if (this.m_PropertyChanged == null)
				{
					this.RegisterEvents (true);
				}
				this.m_PropertyChanged += value;
			}

			remove
			{
				this.m_PropertyChanged -= value;

				// Once the last handler is gone, the external subscriptions are dropped so those
				// sources no longer reference this adapter.
				if (this.m_PropertyChanged == null)
				{
					this.RegisterEvents (false);
				}
			}
		}

		#region Binding-Functions
		public abstract object PropertyValue { get; set; }

		public virtual void SetValueWithoutCommand (object value)
		{
		}
		#endregion

		IEnumerable<Type> ISimpleTypes.SimpleTypes
		{
			get
			{
				return new[] { this.m_PropertyType };
			}
		}

		string IAttributePropertyAdapter.PropertyAdapterName
		{
			get { return this.m_PropertyName; }
		}

		string IAttribute.Name
		{
			get
			{
				string attributeName = string.Empty;
				// The qualified property name and its short form map to the same data-exchange
				// attribute name; any other name yields an empty string.
				switch (this.m_PropertyName)
				{
					case "PlcLanguages.BlockLogic.Block.IsActivated":
					case "IsActivated":
						attributeName = "DownloadWithoutReinit";
						break;
					case "PlcLanguages.BlockLogic.Block.RetainEnabled":
					case "RetainEnabled":
						attributeName = "IsRetainMemResEnabled";
						break;
					case "PlcLanguages.BlockLogic.Block.VolatileSize":
					case "VolatileSize":
						attributeName = "MemoryReserve";
						break;
					case "PlcLanguages.BlockLogic.Block.RetainSize":
					case "RetainSize":
						attributeName = "RetainMemoryReserve";
						break;
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType":
					case "ArrayDataBlockType":
						attributeName = "ArrayDataType";
						break;
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound":
					case "ArrayDataBlockUpperBound":
						attributeName = "ArrayLimitUpperBound";
						break;
				}
				return attributeName;
			}
		}

		IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
		{
			get { return PublicationProvider.PublishedDataExchange; }
		}

		IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
		{
			get
			{
				// The six memory and array properties are published for system data exchange
				// writes; any other name is not published for writing.
				switch (this.m_PropertyName)
				{
					case "PlcLanguages.BlockLogic.Block.RetainEnabled":
					case "RetainEnabled":
					case "PlcLanguages.BlockLogic.Block.IsActivated":
					case "IsActivated":
					case "PlcLanguages.BlockLogic.Block.VolatileSize":
					case "VolatileSize":
					case "PlcLanguages.BlockLogic.Block.RetainSize":
					case "RetainSize":
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType":
					case "ArrayDataBlockType":
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound":
					case "ArrayDataBlockUpperBound":
						return PublicationProvider.SystemDataExchange;
					default:
						return PublicationProvider.None;
				}
			}
		}

		bool IDynamicAttribute.IsDynamicAttribute (string attributeName)
		{
			bool isDynamicAttribute = false;
			DatablockTypeStructure datablockType;
			// Only qualified names are matched here; short or unknown names leave the attribute
			// non-dynamic.
			switch (attributeName)
			{
				case "PlcLanguages.BlockLogic.Block.IsActivated":
					if (this.ExtensionMemory != null)
					{
						// An instance data block qualifies only when its type is NCINSTANCE; other
						// instance blocks are never dynamic.
						if (this.IsInstanceDB)
						{
							datablockType = ((IDataBlock)this.IECPLObject).DatablockType;
							if (datablockType.Type != DatablockType.NCINSTANCE)
							{
								return false;
							}
						}
						// Requires symbolic-only access on the block and bumpless download support
						// from the PLC's feature set.
						if (this.IECPLObject.OnlySymbolicAccess
							&& this.InternalFeatureSet.IsBumplessDownloadSupported (this.IECPLObject, false))
						{
							isDynamicAttribute = true;
						}
					}
					break;
				case "PlcLanguages.BlockLogic.Block.RetainEnabled":
				case "PlcLanguages.BlockLogic.Block.VolatileSize":
					// These settings become dynamic only while the memory is not activated, and
					// also need symbolic-only access and bumpless download support.
					if (this.ExtensionMemory != null
						&& (!this.ExtensionMemory.IsActivated && this.IECPLObject.OnlySymbolicAccess)
						&& this.InternalFeatureSet.IsBumplessDownloadSupported (this.IECPLObject, false))
					{
						isDynamicAttribute = true;
					}
					break;
				case "PlcLanguages.BlockLogic.Block.RetainSize":
					// Same conditions as above, plus the retain option must be enabled.
					if (this.ExtensionMemory != null
						&& this.ExtensionMemory.RetainEnabled
						&& (!this.ExtensionMemory.IsActivated && this.IECPLObject.OnlySymbolicAccess)
						&& this.InternalFeatureSet.IsBumplessDownloadSupported (this.IECPLObject, false))
					{
						isDynamicAttribute = true;
					}
					break;
				case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType":
				case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound":
					// Array settings apply only to data blocks of ARRAY type on a PLC whose
					// IsPlusPLC is true, and then follow the feature set's array support.
					if (this.IECPLObject.PLC.IsPlusPLC)
					{
						var dataBlock = this.IECPLObject as IDataBlock;
						if (dataBlock != null)
						{
							datablockType = dataBlock.DatablockType;
							if (datablockType.Type == DatablockType.ARRAY)
							{
								isDynamicAttribute = this.InternalFeatureSet.IsArrayDBSupported ();
							}
						}
					}
					break;
			}
			return isDynamicAttribute;
		}

		void IDynamicAttribute.SetTypeConverter (TypeConverter typeConverter)
		{
			this.m_TypeConverter = typeConverter;
		}

		public string DynamicAttributeNameWithPrefix
		{
			get { return this.m_PropertyName; }
		}

		T IAttributeServiceProvider.GetService<T> ()
		{
			// Returns the adapter itself when it implements T, otherwise throws
			// NotSupportedException naming the type.
			var service = this as T;
			if (service == null)
			{
				throw new NotSupportedException (string.Format ("Service '{0}' not supported.", typeof (T)));
			}
			return service;
		}

		DataExchangeAttributeAccess IAttributeDataExchangeService.Access
		{
			get
			{
				DataExchangeAttributeAccess attributeAccess = DataExchangeAttributeAccess.None;
				// Without an owner no block can be resolved, so nothing is writable.
				if (this.m_PropertyOwner == null)
				{
					return attributeAccess;
				}

				switch (this.PropertyName)
				{
					case "PlcLanguages.BlockLogic.Block.IsActivated":
					case "IsActivated":
						// Activation is writable for any code or data block; the retain flag and
						// reserve sizes only for NCINSTANCE data blocks; array settings only for
						// ARRAY data blocks.
						if (this.IECPLObject is ICodeBlock || this.IECPLObject is IDataBlock)
						{
							attributeAccess = DataExchangeAttributeAccess.Write;
						}
						break;
					case "PlcLanguages.BlockLogic.Block.RetainEnabled":
					case "RetainEnabled":
					case "PlcLanguages.BlockLogic.Block.VolatileSize":
					case "VolatileSize":
					case "PlcLanguages.BlockLogic.Block.RetainSize":
					case "RetainSize":
						if (this.IECPLObject is IDataBlock
							&& ((IDataBlock)this.IECPLObject).DatablockType.Type == DatablockType.NCINSTANCE)
						{
							attributeAccess = DataExchangeAttributeAccess.Write;
						}
						break;
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType":
					case "ArrayDataBlockType":
					case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound":
					case "ArrayDataBlockUpperBound":
						if (this.IECPLObject is IDataBlock)
						{
							if (((IDataBlock)this.IECPLObject).DatablockType.Type == DatablockType.ARRAY)
							{
								attributeAccess = DataExchangeAttributeAccess.Write;
							}
						}
						break;
				}
				return attributeAccess;
			}
		}

		TypeConverter IDataExchangeTypeConverter.TypeConverter
		{
			// Returns whatever SetTypeConverter stored, or null if it was never called.
			get { return this.m_TypeConverter; }
		}
		#region Binding support

		/// <summary>
		/// Call undo/redo command to set a new value
		/// </summary>
		protected void SetPropertyValue (object value)
		{
			// The command processor comes from the owner's working context; executing the command
			// calls CommandExecutor.Execute, which applies the value through the derived
			// SetValueWithoutCommand, so the setter and direct writes share the same logic.
			IWorkingContextServiceFacade serviceFacade = WorkingContextExtensionFacade.Instance;
			ICommandProcessor commandProcessor = serviceFacade.GetCommonService<ICommandProcessor> (this.WorkingContext);
			var commandExecutor = new CommandExecutor (this, commandProcessor);
			commandExecutor.SetValue (value);
		}

		protected void FirePropertyChangedEvent ()
		{
			// Nothing is raised without subscribers, and every notification uses the same
			// visualization-changed arguments whatever changed.
			if (this.m_PropertyChanged != null)
			{
				this.m_PropertyChanged (this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
			}
		}

		protected MultiLanguageString GetUndoDescription (object newValue, object oldValue)
		{
			// The heading is itself a resource looked up by its id, and null old or new values
			// appear as empty strings.
			MultiLanguageString heading = this.GetResString (this.m_Heading);
			return this.GetResString ("UndoDescription_PropertyChanged", heading,
				oldValue ?? string.Empty, newValue ?? string.Empty);
		}

		protected MultiLanguageString GetResString (string resId, params object[] parameters)
		{
			return new MultiLanguageString (resId,
				"Siemens.Welrator.Lang.BlockInterface",
				"Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding", parameters);
		}

		/// <summary>
		/// Command target for one value change; a new instance is created per SetPropertyValue call
		/// and keeps the old and new values for its undo text.
		/// </summary>
		sealed class CommandExecutor : CommandTargetBase
		{
			private readonly PropertyAdapterBaseMovedFromBlockInterface m_PropertyAdapter;
			private readonly ICommandProcessor m_CommandProcessor;

			private MultiLanguageString m_UndoDescription;
			private object m_OldValue;
			private object m_NewValue;

			public CommandExecutor (PropertyAdapterBaseMovedFromBlockInterface propertyAdapter,
				ICommandProcessor commandProcessor)
			{
				if (propertyAdapter == null)
				{
					throw new ArgumentNullException (nameof (propertyAdapter));
				}
				if (commandProcessor == null)
				{
					throw new System.ArgumentNullException (nameof (commandProcessor));
				}

				this.m_PropertyAdapter = propertyAdapter;
				this.m_CommandProcessor = commandProcessor;
			}

			public void SetValue (object value)
			{
				// The old value is read before the command runs, so the undo description still
				// shows it after the change.
				this.m_OldValue = this.m_PropertyAdapter.PropertyValue;
				this.m_NewValue = value;
				ICommand command = this.m_CommandProcessor.CreateCommand ("Common.SetProperty");
				command.CommandTarget = this;
				command.Arguments.Add ("PropertyValue", value);
				command.AddMultiuserAutomarkObject (this.m_PropertyAdapter.m_PropertyOwner);
				this.m_CommandProcessor.Execute (command);
			}

			public override CommandResult Execute (ICommand command)
			{
				if (command == null)
				{
					throw new ArgumentNullException (nameof (command));
				}
				// The value is taken from the command's PropertyValue argument rather than from
				// m_NewValue.
				this.m_PropertyAdapter.SetValueWithoutCommand (command.Arguments ["PropertyValue"]);
				return Handled;
			}

			public override void GetDescription (ICommand command,
				out MultiLanguageString simpleDescription,
				out MultiLanguageString detailedDescription,
				out MultiLanguageString tooltipText)
			{
				// Built once on the first request and reused; the simple, detailed and tooltip
				// texts are all the same string.
				if (this.m_UndoDescription == null)
				{
					this.m_UndoDescription = this.m_PropertyAdapter.GetUndoDescription (this.m_NewValue,
						this.m_OldValue);
				}
				tooltipText =
					detailedDescription =
						simpleDescription = this.m_UndoDescription;
			}
		}

		#endregion
	}
}
