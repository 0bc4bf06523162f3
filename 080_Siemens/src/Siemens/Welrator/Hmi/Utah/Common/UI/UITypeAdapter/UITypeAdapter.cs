using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter
{
	/// <summary>
	/// The type descriptor context of a property of the selected objects: it finds the property's
	/// descriptor, type converter and editor, serves the context's services (and the owner's editor
	/// service) to them, and runs the transaction an edit of the property is undone by.
	/// </summary>
	public class UITypeAdapter : IUITypeAdapter
	{
		private readonly IComponent owner;
		private object selectedObject;
		private object[] selectedObjects;
		private Type selectedType;

		public UITypeAdapter(IComponent owner)
		{
			this.owner = owner;
		}

		public UITypeAdapter(IComponent owner, IContext context, object selectedObject, string propertyName)
			: this(owner)
		{
			this.Context = context;
			this.PropertyName = propertyName;
			this.SetSelectedObjects(selectedObject, null);
		}

		public IContext Context { get; set; }

		public string PropertyName { get; set; }

		/// <summary>The transaction of the edit running; null between edits.</summary>
		public DesignerTransaction CurrentTransaction { get; private set; }

		public object SelectedObject
		{
			get { return this.selectedObject; }
			set { this.selectedObject = value; }
		}

		/// <summary>All objects edited at once; the selected object alone where there is no multiple selection.</summary>
		public object[] SelectedObjects
		{
			get { return this.selectedObjects ?? (this.selectedObject != null ? new[] { this.selectedObject } : new object[0]); }
		}

		/// <summary>The type the value is edited as; the property's type where none is set.</summary>
		public Type SelectedType
		{
			get { return this.selectedType ?? this.PropertyDescriptor?.PropertyType; }
			set { this.selectedType = value; }
		}

		/// <summary>The property's descriptor of each selected object (null where an object lacks it).</summary>
		public PropertyDescriptor[] PropertyDescriptors
		{
			get
			{
				object[] objects = this.SelectedObjects;
				PropertyDescriptor[] descriptors = new PropertyDescriptor[objects.Length];
				for (int i = 0; i < objects.Length; i++)
				{
					descriptors[i] = Descriptor(objects[i], this.PropertyName);
				}
				return descriptors;
			}
		}

		public TypeConverter TypeConverter
		{
			get { return this.PropertyDescriptor?.Converter; }
		}

		public UITypeEditor TypeEditor
		{
			get { return this.PropertyDescriptor?.GetEditor(typeof(UITypeEditor)) as UITypeEditor; }
		}

		public UITypeEditorEditStyle EditStyle
		{
			get { return this.TypeEditor?.GetEditStyle(this) ?? UITypeEditorEditStyle.None; }
		}

		public IContainer Container
		{
			get { return this.owner?.Site?.Container; }
		}

		public object Instance
		{
			get { return this.selectedObject; }
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get { return Descriptor(this.selectedObject, this.PropertyName); }
		}

		public void SetSelectedObjects(object selectedObject, object[] selectedObjects)
		{
			this.selectedObject = selectedObject;
			this.selectedObjects = selectedObjects;
		}

		public DesignerTransaction CreateTransaction(string name)
		{
			return this.CreateTransaction(false, name);
		}

		/// <summary>Opens the edit's transaction on the context's transaction host, unless one runs already.</summary>
		public DesignerTransaction CreateTransaction(bool editProperty, string name)
		{
			if (this.CurrentTransaction == null && this.Context?.GetService(typeof(ITransactionHost)) is ITransactionHost host)
			{
				this.CurrentTransaction = host.CreateTransaction(new MultiLanguageString(name ?? this.PropertyName ?? string.Empty));
			}
			return this.CurrentTransaction;
		}

		/// <summary>Opens the transaction of an edit of the property; force ends a running one first (committing it).</summary>
		public DesignerTransaction CreateEditPropertyTransaction(bool force, bool nested)
		{
			if (force && this.CurrentTransaction != null)
			{
				this.FinishUtahTransaction(true);
			}
			return this.CreateTransaction(true, this.PropertyName);
		}

		/// <summary>Commits or cancels the edit's transaction.</summary>
		public void FinishUtahTransaction(bool commit)
		{
			DesignerTransaction transaction = this.CurrentTransaction;
			this.CurrentTransaction = null;
			if (transaction != null && !transaction.Committed && !transaction.Canceled)
			{
				if (commit)
				{
					transaction.Commit();
				}
				else
				{
					transaction.Cancel();
				}
			}
		}

		public bool OnComponentChanging()
		{
			return !(this.PropertyDescriptor?.IsReadOnly ?? true);
		}

		public void OnComponentChanged()
		{
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(ITypeDescriptorContext) || serviceType == typeof(IUITypeAdapter) || serviceType == typeof(UITypeAdapter))
			{
				return this;
			}
			if (serviceType == typeof(IContext))
			{
				return this.Context;
			}
			if (serviceType == typeof(IWindowsFormsEditorService) && this.owner is IServiceProvider ownerServices)
			{
				object editorService = ownerServices.GetService(serviceType);
				if (editorService != null)
				{
					return editorService;
				}
			}
			return this.Context?.GetService(serviceType) ?? this.owner?.Site?.GetService(serviceType);
		}

		private static PropertyDescriptor Descriptor(object component, string propertyName)
		{
			if (component == null || string.IsNullOrEmpty(propertyName))
			{
				return null;
			}
			return TypeDescriptor.GetProperties(component)[propertyName];
		}
	}
}
