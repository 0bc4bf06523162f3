using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.DropDown;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.ObjectPicker;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Tag;

#if ((!SDK))
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
#else
using Siemens.ROS.HMIRT.Error;
#endif


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIConstValueEditor is the typeEditor for enum data types
	/// </summary>
	public class UIConstValueEditor : HmiUITypeEditor, ICustomEditButton
	{
		#region Construction
		public UIConstValueEditor() { }
		#endregion

		#region UITypeEditor Members

		public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
		{
			bool refreshValue = false;

			// refreshValue == true, wait for feedback prior to Display
			if (IsDateTime(typeContext))
			{
				newValue = DateTime.Now.ToString(CultureInfo.CurrentUICulture);
				refreshValue = true;
			}

			if (!refreshValue)
			{
				return base.EditValue(typeContext, provider, value);
			}
			else
			{
				return newValue;
			}
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			editStyle = System.Drawing.Design.UITypeEditorEditStyle.None;

			if (context != null && context.Instance is IPropertyAccess)
			{
				try
				{
					if (((HmiObjectHandle)((IPropertyAccess)context.Instance)["DataType"]).HmiType == TypeResolver.Enum)
					{
						editStyle = System.Drawing.Design.UITypeEditorEditStyle.DropDown;
					}
					else if (IsDateTime(context))
					{
						editStyle = System.Drawing.Design.UITypeEditorEditStyle.Modal;
					}
				}
				catch (SystemException ex)
				{
					TemplateUIEditorControl.CheckRethrowGlobalExceptions(this, ex);
				}
				catch (PropertyNotExistException) { }
			}
			return editStyle;
		}

		#endregion

		#region Protected Methods

		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			return new EnumValueControl();
		}

		#endregion

		private bool IsDateTime(ITypeDescriptorContext context)
		{
			bool result = false;

			if (context != null && context.Instance is IServiceProvider)
			{
				IDataTypeInfoService dateTypeInfoService = ((IServiceProvider)context.Instance).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
				if (dateTypeInfoService != null)
				{
					InternalDataTypes dataType = (InternalDataTypes)dateTypeInfoService.InternalDataType;

					if (dataType >= InternalDataTypes.Time && dataType <= InternalDataTypes.DateAndTime)
					{
						result = true;
					}
				}
			}
			return result;
		}

		#region ICustomEditButton Members

		public Type ResourceType(ITypeDescriptorContext context)
		{
			if (!IsDateTime(context))
			{
				return null;
			}

			return this.GetType();
		}

		public string ButtonId(ITypeDescriptorContext context)
		{
			if (!IsDateTime(context))
			{
				return null;
			}

			return "ApplySystemTime_Bitmap";
		}

		public string ToolTipId(ITypeDescriptorContext context)
		{
			if (!IsDateTime(context))
			{
				return null;
			}

			return "ApplySystemTime_ToolTip";
		}
		#endregion

		#region EnumConst-Editor

		///--------------------------------------------------------
		/// <summary>
		/// Control for selecting an enum value
		/// </summary>
		///--------------------------------------------------------
		class EnumValueControl : ObjectPicker.ObjectPicker
		{

			#region Constructors
			public EnumValueControl() { }
			#endregion

			#region Methods
			/// <summary>
			/// Searches for the Node to be selected
			/// </summary>
			/// <param name="valueType">The object for the Node to be selected</param>
			/// <returns>The Node to be selected</returns>
			protected override ObjectPicker.ObjectPicker.PickerNode SelectNode(object valueType)
			{
				if (internalTreeView != null && valueType != null)
				{
					foreach (PickerNode node in internalTreeView.Nodes)
					{
						if (node.Tag.ToString() == valueType.ToString())
						{
							internalTreeView.SelectedNode = node;
							return node;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Adds the NodeList to the Tree
			/// </summary>
			protected override void DoStart()
			{
				if (context == null || typeContext == null || !(typeContext.Instance is IPropertyAccess))
				{
					return;
				}
				HmiObjectHandle handle = (HmiObjectHandle)((IPropertyAccess)typeContext.Instance)["DataType"];
				Hashtable table = (handle.GetHmiObject(context).ManagerHost[TypeResolver.Enum] as IHmiEnumManager).GetValidValues(handle);
				if (table.Count == 0)
				{
					return;
				}
				PickerNode node = null;
				foreach (string key in table.Keys)
				{
					node = new PickerNode(key);
					node.Tag = table[key];
					internalTreeView.Nodes.Add(node);

					if (selectedObject == null)
					{
						selectedObject = node;
					}
				}
			}
			#endregion

			#region Properties
			public override object Value
			{
				get
				{
					if (selectedObject != null)
					{
						return selectedObject.Tag;
					}
					return string.Empty;
				}
				set
				{
					if (internalTreeView != null && value != null)
					{
						string tmp = value.ToString();
						if (value is HmiObjectHandle)
						{
							if (((HmiObjectHandle)value).HmiType == TypeResolver.ConstValue)
							{
								IHmiObject hmiObject = ((HmiObjectHandle)value).GetHmiObject(Context);
								if (hmiObject != null && hmiObject.BaseHmiObject is IHmiConstValue)
								{
									tmp = ((IHmiConstValue)hmiObject.BaseHmiObject).InternalValue;
								}
							}
						}
						foreach (PickerNode node in internalTreeView.Nodes)
						{
							if (node.Tag.ToString() == tmp)
							{
								selectedObject = node;
								return;
							}
						}
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
