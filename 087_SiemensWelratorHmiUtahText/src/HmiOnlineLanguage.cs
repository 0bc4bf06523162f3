/*
 * Models one online language of a device, named by its culture, together with a download order
 * that is assigned so that sibling languages under the same parent do not share a value. The
 * setter, copying and undeleting pass a requested order through MakeDownloadOrderValue, which asks
 * the OnlineLanguageManager about the siblings and returns either the requested slot or the lowest
 * free one. SetDownloadOrder then stores the value and raises the change notification. Deleting a
 * language shifts the higher orders down one at a time through ExchangeDownloadOrder. Prototype
 * instances swap in a property descriptor that shows the order as blank.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// HMI OnlineLanguage
	/// </summary>
	[FlatCopy]
	[NoReplace]
	[TypeConverter(typeof(LocalizableTypeConverter))]
	public class HmiOnlineLanguage : NameCrazyHmiObject, IHmiOnlineLanguage, IDisplayName, IProvidePrintingXmlData
	{
		#region Fields

		/// <summary>
		/// Backing value for DownloadOrder. Copying and loading persisted properties write it
		/// directly, which skips SetDownloadOrder and its change notification.
		/// </summary>
		[UtahIgnore]
		[NoCompare]
		private int downloadOrder;

		#endregion

		#region Construction

		public HmiOnlineLanguage()
			: base()
		{ }
		#endregion

		#region Language settings

		/// <summary>
		/// Derives the locale id from the culture whose name is this language's Name.
		/// </summary>
		public int LocaleID
		{
			get
			{
				int result = 0;
				CultureInfoX ci = new CultureInfoX(Name);
				if (ci != null)
				{
					result = ci.LCID;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets or sets the download order of this hmi online language.
		/// Note: X-01820: 0 is a valid value for the inmodified language.
		/// </summary>
		// Editable in the language settings, edited as a number.
		// The type converter is UInt16 since the max value for "DownloadOrder" is 32
		[Editor(typeof(UIBaseNumberTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(UInt16Converter))]
		public int DownloadOrder
		{
			get
			{
				return this.downloadOrder;
			}
			set
			{
				// Writes to a deleted language are ignored, and writing the current value does
				// nothing, so no change notification is raised.
				if (!Deleted && value != this.downloadOrder)
				{
					bool set = true;

					// Assign a download order that is not used yet.
					if (value > 0)
					{
						// Only positive requests are checked against the siblings; 0 and negative
						// values are stored as given. A result of -1 means there is no
						// OnlineLanguageManager, and the write is dropped.
						value = MakeDownloadOrderValue(value);

						if (value < 0)
						{
							set = false;
						}
					}
					// Compares again because the adjusted value can equal the current one: this
					// language is excluded from the sibling search, so its own value can come back
					// as the lowest free slot.
					if (set && value != this.downloadOrder)
					{
						this.SetDownloadOrder(value);
					}

				}
			}
		}

		/// <summary>
		/// Exchanges download order with one base language.
		/// </summary>
		/// <param name="onlineLanguage"></param>
		public void ExchangeDownloadOrder(IHmiOnlineLanguage onlineLanguage)
		{
			// Swaps the two orders through SetDownloadOrder instead of the DownloadOrder setter,
			// whose free-slot search would move each value because the other language holds it.
			// The argument must be an HmiOnlineLanguage, or the casts throw.
			int myDownloadOrder = this.DownloadOrder;

			// The other language is parked at -1 first, so the two never hold the same order
			// during the swap. Example: this has 1 and the other has 2; the other becomes -1, this
			// becomes 2, and the other becomes 1.
			int otherDownloadOrder = onlineLanguage.DownloadOrder;
			((HmiOnlineLanguage)onlineLanguage).SetDownloadOrder(-1);

			this.SetDownloadOrder(otherDownloadOrder);
			((HmiOnlineLanguage)onlineLanguage).SetDownloadOrder(myDownloadOrder);

		}
		private void SetDownloadOrder(int newValue)
		{
			// PrepareModification runs before the field is written, and OnObjectChanged receives
			// the old value afterwards.
			this.PrepareModification();
			int oldValue = downloadOrder;
			downloadOrder = newValue;

			this.OnObjectChanged("DownloadOrder", oldValue);
		}

		/// <summary>
		/// Make that no oder is double used, done in init, when deleting another, exception management.
		/// </summary>
		/// 
		private int MakeDownloadOrderValue(int downloadOrderCandidate)
		{
			// Returns the candidate when it is not above the sibling count and no sibling holds
			// it. Otherwise it returns the lowest value in 0..siblingCount that no sibling holds,
			// and it returns -1 only without an OnlineLanguageManager. Example: siblings hold 0, 1
			// and 3, and the candidate is 3; 3 is not above the count of 3 but is taken, so the
			// scan returns 2.
			int downloadOrder = -1; // Invalid
			bool valid = false;

			OnlineLanguageManager manager = this.Manager as OnlineLanguageManager;

			if (manager != null)
			{

				// Selects the other languages under the same parent in ascending order. Excluding
				// this object by Id keeps its own current value from counting as taken.
				MemberSelector downloadOrderSelector = ParentSelector.Create(this.Parent, "DownloadOrder ASC");
				downloadOrderSelector.AddFilter(new NotFilter(new IdFilter(this.Id)));

				int foundCount = manager.GetObjectCount(downloadOrderSelector);

				if (downloadOrderCandidate <= foundCount)
				{
					IMemberSelectorFilter downloadOrderFilter = new StringFilter(string.Format("DownloadOrder = {0}", downloadOrderCandidate));
					downloadOrderSelector.AddFilter(downloadOrderFilter);

					if (manager.GetObjectCount(downloadOrderSelector) == 0)
					{
						// Assign the desired DownloadOrder
						valid = true;
					}
					else
					{
						// Removes the equality filter so that the same selector loads all siblings
						// again for the scan below.
						downloadOrderSelector.RemoveFilter(downloadOrderFilter);
					}
				}

				if (!valid)
				{
					IList list = DAHelper.LoadObjects(manager, downloadOrderSelector);

					bool found = false;

					// The scan covers siblingCount + 1 values, so when the loaded list matches the
					// count at least one value is free.
					for (int order = 0; order < foundCount + 1; order++)
					{
						found = true;

						foreach (object item in list)
						{
							IHmiObject hmiObject = item as IHmiObject;
							if (hmiObject != null)
							{
								// Only items whose BaseHmiObject is an HmiOnlineLanguage can block
								// a slot.
								HmiOnlineLanguage lang = hmiObject.BaseHmiObject as HmiOnlineLanguage;
								if (lang != null)
								{
									if (lang.DownloadOrder == order)
									{
										found = false;
										break;
									}
								}
							}
						}

						if (found)
						{
							downloadOrder = order;
							break;
						}
					}
				}

				else
				{
					downloadOrder = downloadOrderCandidate;
				}
			}
			return downloadOrder;
		}

		/// <summary>
		/// Counts the languages under the same parent other than this one, and gives 0 without an
		/// OnlineLanguageManager. The count serves as the appended order of a new language and
		/// decides whether culture properties are read-only.
		/// </summary>
		private int GetHmiOnlineLanguageCount()
		{
			int count = 0;

			OnlineLanguageManager manager = this.Manager as OnlineLanguageManager;

			if (manager != null)
			{

				MemberSelector downloadOrderSelector = ParentSelector.Create(this.Parent, null);
				downloadOrderSelector.AddFilter(new NotFilter(new IdFilter(this.Id)));

				count = manager.GetObjectCount(downloadOrderSelector);
			}

			return count;
		}

		#endregion

		#region Other

		protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			bool isValid = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);

			if (isValid)
			{
				// Only an Int32 DownloadOrder value that the base already accepted is checked. It
				// must lie in 0..n-1, where n is the device's number of online languages, so for n
				// = 3 the value 3 fails. When the manager reports -1, no limit is applied.
				if (propertyName == "DownloadOrder" && valueToValidate is Int32)
				{
					int value = (int)valueToValidate;

					IHmiDevice device = this.Device as IHmiDevice;

					if (device != null)
					{
						OnlineLanguageManager manager = (OnlineLanguageManager)this.Manager;

						int number = manager.GetNumberOfOnlineLanguages(device);

						if (number != -1)
						{
							if (value < 0 || value >= number)
							{
								isValid = false;
							}
						}
					}
				}
			}

			return isValid;
		}

		protected override bool DoIsReadonly(string propertyName)
		{
			bool isReadonly = base.DoIsReadonly(propertyName);

			if (!isReadonly && propertyName != string.Empty)
			{
				// A property named by a culture name becomes read-only when no other language
				// exists under the same parent.
				if (CultureInfoX.IsCultureName(propertyName))
				{
					isReadonly = (GetHmiOnlineLanguageCount() == 0);
				}
			}

			return isReadonly;
		}

		/// <summary>
		/// Gets the user friendly name of this <see cref="HmiOnlineLanguage"/>.
		/// 
		/// The user friendly name of a language is its (short) ISO name.
		/// 
		/// Note: Must match OnlineLanguageManager.GetSupportedCultures.
		/// </summary>
		[Browsable(false)]
		[NotScan]
		public override string UserFriendlyName
		{
			get
			{
				// Goes through the explicit IDisplayName implementation, which gives "friendly
				// name (culture display name)" or falls back to Name.
				return ((IDisplayName)this).GetDisplayName(this.Name);
			}
		}

		/// <summary>
		/// Gets a localized name of this <see cref="HmiOnlineLanguage"/> instance.
		/// </summary>
		[Browsable(false)]
		[NotScan]
		public override string DisplayNameLocalized
		{
			get
			{
				CultureInfoX ci = new CultureInfoX(this.Name);
				if (ci != null)
				{
					return ci.DisplayName;
				}
				return base.DisplayNameLocalized;
			}
		}

		protected override void DoCopyProperties(IHmiObject source, System.Collections.IDictionary initData)
		{
			base.DoCopyProperties(source, initData);

			// In a device copy within the same application instance, an instance-to-instance copy
			// fits the source's order into the free slots among its new siblings, and other copy
			// types keep the order as it is. Any other copy gives a non-prototype the count of its
			// existing siblings; with 2 siblings the order is 2. A prototype keeps its field
			// value.
			if (copier != null && copier.IsDeviceCopy && !copier.IsDifferentApplicationInstance && source != null && source.Device != null)
			{
				if (copier.CopyType == CopyTypes.InstanceToInstance)
				{
					this.downloadOrder = this.MakeDownloadOrderValue(((IHmiOnlineLanguage)source).DownloadOrder);
				}
				else
				{
					this.downloadOrder = ((IHmiOnlineLanguage)source).DownloadOrder;
				}
			}
			else
			{
				if (!this.Prototype)
				{
					this.downloadOrder = GetHmiOnlineLanguageCount();
				}
			}

		}

		public override void UnDelete(bool root)
		{
			// Restoring goes ahead only when the project language manager still has a language
			// with this Name; otherwise the call does nothing.
			OnlineLanguageManager olManager = this.Manager as OnlineLanguageManager;
			if (olManager != null)
			{
				if (olManager.ProjectLanguageManager != null)
				{
					if (olManager.ProjectLanguageManager.GetHmiObject(Name) != null)
					{
						base.UnDelete(root);
					}
				}
			}
		}

		protected override void HandleOnObjectDeleted(bool root)
		{
			// Only the root of a deletion renumbers its siblings.
			if (root)
			{
				OnlineLanguageManager manager = this.Manager as OnlineLanguageManager;
				if (manager != null)
				{
					// Siblings are processed in ascending order, and each non-prototype sibling
					// above this order swaps with it, so the gap closes. Example: this language is
					// deleted at 1 and the siblings are 0, 2 and 3; the swap with 2 leaves this at
					// 2 and that sibling at 1, and the swap with 3 leaves the siblings at 0, 1 and
					// 2.
					MemberSelector downloadOrderSelector = ParentSelector.Create(this.Parent, "DownloadOrder ASC");
					downloadOrderSelector.AddFilter(new NotFilter(new IdFilter(this.Id)));

					IList list = DAHelper.LoadObjects(manager, downloadOrderSelector);

					// Exchange download orders with higher language
					if (list != null)
					{
						foreach (IHmiObject item in list)
						{
							if (item != null)
							{
								if (item.Handle != this.Handle)
								{
									HmiOnlineLanguage lang = item.BaseHmiObject as HmiOnlineLanguage;

									if (lang != null)
									{

										if (!lang.Prototype)
										{
											// IF OnlineLanguage is deleted then only exchange if the download order of deleted one is 
											// greater than other language download value
											if (lang.DownloadOrder > this.downloadOrder)
											{
												this.ExchangeDownloadOrder(lang);
											}
										}



									}

								}
							}
						}

						// If project doesn't have an unmodified language, create one!
						if (list.Count == 0)
						{
							// When no sibling remains, a language named after the project's
							// editing language is created under the same parent.
							manager.CreateHmiObject(Parent, manager.ProjectLanguageManager.EditingLanguageName);
						}
					}


				}
			}

		}

		protected override void HandleOnObjectUnDeleted(bool root)
		{
			// A restored language re-fits its stored order against the current siblings and stores
			// the result only if it differs.
			int downloadOrder = this.MakeDownloadOrderValue(this.downloadOrder);
			if (downloadOrder != this.downloadOrder)
			{
				this.SetDownloadOrder(downloadOrder);
			}
		}
		#endregion

		#region IHmiPersistable

		[NotScan]
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject properties = base.Properties;
				// The getter adds the order to the base bag. The setter expects a boxed int under
				// "DownloadOrder", writes the field without notification, and frees the additional
				// properties only after reading it.
				properties["DownloadOrder"] = this.downloadOrder;
				return properties;
			}
			set
			{
				base.Properties = value;

				this.downloadOrder = (int)value["DownloadOrder"];

				value.FreeAdditionalProperties();
			}

		}
		#endregion

		#region Properties


		/// <summary>
		/// X-01840: Do not display the number info in the AssignmentsView when inserting a OnlineLanguage
		/// </summary>
		protected class OrderPropertyDescriptor : SimplePropertyDescriptor
		{
			/// <summary>
			/// Read-only descriptor whose converter turns every value into an empty string.
			/// </summary>
			public OrderPropertyDescriptor()
				: base(typeof(HmiOnlineLanguage), "DownloadOrder", typeof(int), new Attribute[] { new ReadOnlyAttribute(true), new TypeConverterAttribute(typeof(OnlineLanguagePrototypeConverter)) })
			{

			}

			/// <summary>
			/// Always returns 0, and the converter shows it as blank; SetValue ignores writes.
			/// </summary>
			public override object GetValue(object component)
			{
				// We don't want to show the downloadOrder when inserting a object as a prototype.
				// The converter always displays it as an empty string.
				return 0;
			}

			public override void SetValue(object component, object value)
			{
				// Nothing to do
			}
		}
		#endregion

		#region ICustomTypeDescriptor

		/// <summary>
		/// Builds the descriptor collection once and caches it on the OnlineLanguageManager, so
		/// every prototype of that manager shares it. The collection copies the base descriptors
		/// and replaces only DownloadOrder. Manager must be an OnlineLanguageManager.
		/// </summary>
		private PropertyDescriptorCollection GetPrototypePropertyDescriptorCollection()
		{
			Siemens.Welrator.Hmi.Utah.Text.OnlineLanguageManager olManager = this.Manager as Siemens.Welrator.Hmi.Utah.Text.OnlineLanguageManager;

			/* First of all, we need to build the custom property descriptor collection */
			if (olManager.protoTypePropertyDescriptorCollection == null)
			{
				PropertyDescriptorCollection pdc = base.GetProperties();
				PropertyDescriptor pd = pdc["DownloadOrder"];
				int propIndex = pdc.IndexOf(pd);

				PropertyDescriptor[] newPdc = new PropertyDescriptor[pdc.Count];
				pdc.CopyTo(newPdc, 0);

				newPdc[propIndex] = new OrderPropertyDescriptor();

				olManager.protoTypePropertyDescriptorCollection = new PropertyDescriptorCollection(newPdc);
			}

			return olManager.protoTypePropertyDescriptorCollection;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			if (this.Prototype == true)
				return GetPrototypePropertyDescriptorCollection();
			else
				return base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Prototypes get the cached collection whatever attribute filter is passed.
			if (this.Prototype == true)
				return GetPrototypePropertyDescriptorCollection();
			else
				return base.GetProperties(attributes);
		}

		public class OnlineLanguagePrototypeConverter : TypeConverter
		{
			#region TypeConverter members

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(System.String) || sourceType == typeof(System.Int32))
					return true;
				else
					return false;
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(System.String))
					return true;

				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				// Convert.ToInt32 throws on text that is not numeric.
				if (value is string)
					return System.Convert.ToInt32(value as string);
				else if (value is int)
					return value;

				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// Any value converted to a string comes out empty.
				if (typeof(System.String) == destinationType)
					return System.String.Empty;

				return base.ConvertTo(context, culture, value, destinationType);
			}
			#endregion

		}
		#endregion

		#region IDisplayName implementation

		string IDisplayName.GetDisplayName(string name)
		{
			try
			{
				// Reading Manager is inside the try, so a SystemException raised there, as when
				// detached, falls back to Name. The name argument is not used.
				_ = this.Manager;
				CultureInfoX ci = new CultureInfoX(this.Name);
				if (ci != null)
				{
					return string.Format("{0} ({1})", base.UserFriendlyName, ci.DisplayName);
				}
			}
			catch (System.SystemException)
			{
				// We can be called when in detach state
			}

			return this.Name;
		}

		#endregion

		#region static properties

		static public int MaxNrOfInstances
		{
			get
			{
				return -1;
			}
		}

		#endregion

		#region implementation of IProvidePrintingXmlData

		/// <summary>
		/// IProvidePrintingXmlData implementation for the documentation of the settings of online
		/// languages.
		/// </summary>
		/// <param name="xmlTextWriter">A XmlTextWriter to write the documentation of this object instance</param>
		void IProvidePrintingXmlData.ProvidePrintingXmlData(XmlTextWriter xmlTextWriter)
		{
			// Writes an element named after the type, with R holding the culture display name. It
			// contains one Entry: L is the localized label or "Download Order", V is empty, and DV
			// is the order.
			xmlTextWriter.WriteStartElement(HmiType.Name);
			CultureInfoX ci = new CultureInfoX(this.Name);
			xmlTextWriter.WriteAttributeString("R", ci.DisplayName);

			PropertyDescriptorLocalizer locDownloadOrder = new PropertyDescriptorLocalizer(this.HmiType);
			xmlTextWriter.WriteStartElement("Entry");
			xmlTextWriter.WriteAttributeString("L", (locDownloadOrder != null) ? locDownloadOrder.GetString("DownloadOrder_Name") : "Download Order");
			xmlTextWriter.WriteAttributeString("V", string.Empty);
			xmlTextWriter.WriteAttributeString("DV", this.DownloadOrder.ToString());
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteEndElement();
		}
		#endregion
	}
}
