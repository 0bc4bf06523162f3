/*
 * Three adapters built on the culture font adapter. CultureFontAdapterForUtah lets the script box
 * gain the symbol charset when the chosen family has it, and remembers that entry so it is added
 * only once. UtahFontDialogAdapter takes its culture from the project's editing language and its
 * device from the edited object. It asks a device font service for families and the device type
 * info for styles, and falls back to the base behaviour when either is missing.
 * DeviceFontSettingDefaultFontAdapter takes culture, families and styles from a device language
 * font setting, and offers no families when the object is not such a setting.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System.Linq;
	using System.Windows.Forms;
	using System.Drawing;
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;

	/// <summary>
	/// This class is the same as the CultureFontAdapter except that it supports the Symbol charset
	/// </summary>
	public class CultureFontAdapterForUtah: CultureFontAdapter
	{
		private const byte SymbolCharSet = 2;

		/// <summary>
		/// Holds the symbol entry once it has been added to the combo box, so later selections find
		/// it by IndexOf instead of adding a second copy. It is cached per adapter, so this assumes
		/// the same combo box is used for the adapter's whole life.
		/// </summary>
		private FontCharSet symbolCharSet = null;

		/// <summary>
		/// If the currently selected font supports symbol charset, that charset will be dynamically added to the ComboBox
		/// </summary>
		public override bool SetScriptComboBoxAfterSelection(System.Windows.Forms.ComboBox combobox, FontFamily fontfamily, System.Drawing.FontStyle style, ref int indexToSelect)
		{
			// Example: the box starts with the culture charset at index 0. If the chosen family
			// has the symbol charset, the entry is added at index 1 and indexToSelect becomes 1.
			// Choosing a family without it sets indexToSelect back to 0.
			if(FontAPI.IsCharSetAvailable(fontfamily, SymbolCharSet))
			{
				if(symbolCharSet == null)
				{
					// If no script of the family matches the symbol code, indexToSelect and
					// symbolCharSet are left unchanged, and the search runs again on the next
					// selection.
					foreach(FontCharSet fc in FontAPI.GetFontScript(fontfamily))
					{
						if(fc.CharSet == SymbolCharSet)
						{
							symbolCharSet = fc;
							indexToSelect = combobox.Items.Add(fc);
							break;
						}
					}
				}
				else
				{
					indexToSelect = combobox.Items.IndexOf(symbolCharSet);
				}
			}
			else
			{
				// IndexOf yields -1 if fontCharSet was never added to this box.
				indexToSelect = combobox.Items.IndexOf(fontCharSet);
			}

			// Returns true on every path, including when the symbol search found nothing.
			return true;
		}
	}


	/// <summary>
	/// This font type adapter is used for Utah objects
	/// </summary>
	public class UtahFontDialogAdapter: CultureFontAdapterForUtah
	{
		private Siemens.Welrator.Hmi.Utah.Common.Base.IContext utahContext;
		private Siemens.Welrator.Hmi.Utah.Device.IHmiDevice device;

		/// <summary>
		/// Constructor
		/// </summary>
		public UtahFontDialogAdapter(Siemens.Welrator.Hmi.Utah.Common.Base.IContext utahContext, object obj)
		{
			this.utahContext = utahContext;

			//get new cultureinfo from the Main Manager
			Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost managerHost = this.utahContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost)) as Siemens.Welrator.Hmi.Utah.Common.Base.IManagerHost;
			if(managerHost != null)
			{
				Siemens.Welrator.Hmi.Utah.Text.IProjectLanguageManager pLangManager = managerHost[Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.TextLanguage]
					as Siemens.Welrator.Hmi.Utah.Text.IProjectLanguageManager;

				if(pLangManager != null)
				{
					cultureInfo = pLangManager.EditingLanguage.CultureInfo;
					fontCharSet = Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts.FontAPI.GetCultureFontScript(cultureInfo);
				}
			}

			// The parameterless base constructor leaves cultureInfo null. If the manager host or
			// the language manager is missing, it stays null and construction fails here.
			if(cultureInfo == null)
				throw new System.Exception("Cannot get CultureInfo");


			Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiobj = obj as Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject;
			if(hmiobj != null)
			{
				// The device is looked up first through the HMI object. The site lookup below is
				// the second attempt, and device may still end up null.
				device = hmiobj.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice;
			}

			//fallback
			if(device == null)
			{
				System.ComponentModel.IComponent component = obj as System.ComponentModel.IComponent;
				if(component != null && component.Site != null)
				{
					Siemens.Welrator.Hmi.Utah.Common.Base.IUtahSite site = component.Site as Siemens.Welrator.Hmi.Utah.Common.Base.IUtahSite;
					if(site != null && site.HmiObject != null)
					{
						device = site.HmiObject.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice;
					}
				}
			}
		}



		/// <summary>
		/// Constructor
		/// </summary>
		public UtahFontDialogAdapter(Siemens.Welrator.Hmi.Utah.Common.Base.IContext utahContext, object obj, System.ComponentModel.PropertyDescriptor propertyDescriptor)
			: this(utahContext, obj)
		{
			// Only the first FontObjectPropertiesAttribute on the property is used. Without one,
			// FontObjectProperties stays null. propertyDescriptor must be non-null.
			FontObjectPropertiesAttribute foattr = propertyDescriptor.Attributes.OfType<FontObjectPropertiesAttribute>().FirstOrDefault();
			if(foattr != null)
			{
				this.FontObjectProperties = foattr;
			}
		}

		/// <summary>
		/// FontFamily collection
		/// </summary>
		public override System.Collections.ICollection FontFamilies
		{
			get
			{
				Siemens.Welrator.Hmi.Utah.Common.Services.IDeviceFontService deviceFontService =
					utahContext.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IDeviceFontService))
					as Siemens.Welrator.Hmi.Utah.Common.Services.IDeviceFontService;

				//get the Device Font Aliases which is workable according to the current device
				if(deviceFontService != null)
				{
					// The service is fetched on every read. device may be null here when neither
					// constructor lookup found one.
					return deviceFontService.GetWorkableFontFamilies(device);
				}
				else
				{
					return base.FontFamilies;
				}
			}
		}

		/// <summary>
		/// GetSupportedFontStyles
		/// </summary>
		public override System.Drawing.FontStyle GetSupportedFontStyles()
		{
			if(device != null)
			{
				// The object returned for "Device_FontStyles" must unbox to FontStyle, otherwise
				// the cast throws InvalidCastException.
				return (System.Drawing.FontStyle)device.GetDeviceTypeInfo("Device_FontStyles");
			}
			
			return base.GetSupportedFontStyles();
		}
	}


	/// <summary>
	/// This font type adapter is used for 'DeviceFontSettingDefaultFontAdapter'
	/// </summary>
	public class DeviceFontSettingDefaultFontAdapter: CultureFontAdapterForUtah
	{
		private Siemens.Welrator.Hmi.Utah.Text.IHmiDeviceLanguageFontSetting iHmiDeviceLanguageFontSetting;

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceFontSettingDefaultFontAdapter(Siemens.Welrator.Hmi.Utah.Common.Base.IContext utahContext, object obj)
		{
			// utahContext is not used here. The culture comes only from the setting's Name, which
			// the CultureInfo constructor must accept as a culture name or it throws.
			Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiobj = obj as Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject;
			if(hmiobj != null)
			{
				iHmiDeviceLanguageFontSetting = hmiobj.BaseHmiObject as Siemens.Welrator.Hmi.Utah.Text.IHmiDeviceLanguageFontSetting;

				if(iHmiDeviceLanguageFontSetting != null)
				{
					//cultureInfo
					cultureInfo = new System.Globalization.CultureInfo(iHmiDeviceLanguageFontSetting.Name);
					if(cultureInfo != null)
					{
						fontCharSet = Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts.FontAPI.GetCultureFontScript(cultureInfo);
					}
				}
			}
		}

		/// <summary>
		/// context font collection
		/// </summary>
		public override System.Collections.ICollection FontFamilies
		{
			get
			{
				if(iHmiDeviceLanguageFontSetting != null)
					return iHmiDeviceLanguageFontSetting.AvailableFontFamiliesForDefaultFontFamily;

				// An empty array rather than null, so a dialog can iterate it when obj was not a
				// device language font setting.
				return new object[0];
			}
		}

		/// <summary>
		/// GetSupportedFontStyles
		/// </summary>
		public override System.Drawing.FontStyle GetSupportedFontStyles()
		{
			// Styles come from the device that owns the setting; if any link in that chain is
			// missing, all four base styles are offered.
			if(iHmiDeviceLanguageFontSetting != null)
			{
				Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject hmiobject = iHmiDeviceLanguageFontSetting.Device;

				if(hmiobject != null)
				{
					Siemens.Welrator.Hmi.Utah.Device.IHmiDevice hmidevice = hmiobject as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice;

					if(hmidevice != null)
					{
						return (System.Drawing.FontStyle)hmidevice.GetDeviceTypeInfo("Device_FontStyles");
					}
				}
			}

			return base.GetSupportedFontStyles();
		}
	
	}
}
