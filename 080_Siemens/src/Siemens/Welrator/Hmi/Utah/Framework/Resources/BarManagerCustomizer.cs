using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml;

using DevExpress.XtraBars;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// This contains the code to serialize/deserialize the bars to
	/// and from a file.
	/// </summary>
	public class BarManagerCustomizer
	{
		#region fields
		/// <summary>
		/// One mutex shared by every process on the machine, so two running instances never write
		/// the resources files at the same time.
		/// </summary>
		private static Mutex storeMutex = SecurityChecker.CreateGlobalMutex(false, "HMI_RESOURCES");
		private IContext context;
		private BarManager barManager;
		private PropertyConverter propertyConverter;
		private IBarManagerCreator creator;
		private string settingsString = String.Empty;
		#endregion fields

		#region construction
		public BarManagerCustomizer(IContext cont, BarManager manager)
		{
			context = cont;
			barManager = manager;
		}
		public BarManagerCustomizer(BarManager manager)
		{
			barManager = manager;
		}
		#endregion construction

		#region properties
		public ICustomizationService CustomizationService
		{
			get
			{
				ICustomizationService customizationService = null;

				if (context != null)
				{
					customizationService = context.GetService(typeof(ICustomizationService)) as ICustomizationService;
				}

				return customizationService;
			}
		}
		#endregion properties

		#region operations

		/// <summary>
		/// Serializes the current bar layout to a string and caches it under
		/// "BarManagerSettings.xml". It does nothing once the form is gone, because a disposed form
		/// has no layout worth keeping. Any failure is logged and not rethrown.
		/// </summary>
		private void SaveToXml()
		{
			try
			{
				if (barManager != null && barManager.Form != null && !barManager.Form.IsDisposed)
				{

					Stream memStream = new MemoryStream();
					barManager.SaveToStream(memStream);

					# region Reading as Stream and Converting to String

					string settingsString = string.Empty;
					StreamReader streamReader = new StreamReader(memStream);

					// The stream has to be rewound after SaveToStream, which leaves the position
					// at the end. Without the rewind the loop below would read nothing.
					streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
					streamReader.BaseStream.Position = 0; // the MemoryStream starts at the current position

					while (streamReader.BaseStream.Position < streamReader.BaseStream.Length)
					{
						// The buffer is sized in bytes, not characters. The loop runs once because
						// the position is then moved past the full length.
						Char[] charTable = new Char[memStream.Length];

						int charTableLength = (int)memStream.Length;
						streamReader.Read(charTable, 0, charTableLength);

						settingsString = new String(charTable);

						// advance to the next block
						streamReader.BaseStream.Position += charTableLength;
					}

					// close the reader and stream
					streamReader.DiscardBufferedData();
					streamReader.Close();
					memStream.Close();

					#endregion Reading as Stream and Converting to String


					// An empty result is never cached, so an earlier saved layout survives a
					// failed or empty serialization.
					if (settingsString != null && settingsString != String.Empty)
					{
						CachedSettingsHelper.SaveSetting(CustomizationTypes.CACHED_CUSTOMIZATION, "BarManagerSettings.xml", settingsString, context);
					}
				}

			}
			catch (Exception all)
			{
				ErrorService.AddMessageToLogFile(this, all);
			}
		}

		public void DoOnCultureChanged()
		{
		}

		/// <summary>
		/// Save the resource names based on the new culture.  This
		/// does not need to save to disk since this was done last time
		/// through the startup and should still be there.  Here, we
		/// just need to create a table to localize resources during restart.
		/// </summary>
		public void SaveResourcesToMemory()
		{
			using (new UtahWaitCursorHolder())
			{
				// The generated items are disposed before saving, so the cached layout leaves out
				// items that are rebuilt at the next plug-in.
				Remove();
				SaveToXml();
			}
		}

		/// <summary>
		/// Store the list of loaded resources to disk
		/// for use at the next startup.
		/// </summary>
		public void DoSaveToDisk()
		{
			// This runs only while a context is held. Clearing the context afterwards makes a
			// second call do nothing.
			if (context != null)
			{
				using (new UtahWaitCursorHolder())
				{
					StoreResourcesForDelayedStartup();

					// don't need to keep the context at this point
					context = null;
				}
			}
		}

		/// <summary>
		/// Remove items that have been 'created' using the
		/// 'Create Bars and Menus' tool. 
		/// This will clear the barmanager so that it will re-create them
		/// when the control is pluggen into the NPI.
		/// </summary>		
		private void Remove()
		{
			if (barManager != null)
			{
				ArrayList removableItems = new ArrayList();
				foreach(BarItem item in barManager.Items)
				{

					if (item != null && item is MenuItemX)
					{
						MenuItemX mItem = item as MenuItemX;

						// An item is removed when its internal name is empty, or when it sits
						// under "Window" and is not the "WindowsMenuID" entry itself.
						if (  (mItem.InternalName != null && mItem.InternalName.Equals(string.Empty)) ||
							(mItem.ParentInternalName != null && mItem.ParentInternalName.Equals("Window") && !mItem.InternalName.Equals("WindowsMenuID")))
						{
							removableItems.Add(mItem);
						}
					}
				}

				// Items are collected first and disposed afterwards, so the Items collection is
				// not changed while it is being enumerated.
				foreach (object internalName in removableItems.Clone() as ArrayList)
				{
					BarItem barItem = internalName as BarItem;
					barItem.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes out resource names from the new language to 
		/// a file located in the user's 'Application Data' directory.
		/// This file will be juggled to ensure intergrity.  If one is
		/// not there, it looks in a second location followed by a third.
		/// This guarantees at least 1 good file is present if this
		/// second startup does not work correctly.
		/// </summary>
		private void StoreResourcesForDelayedStartup()
		{
			Hashtable allDefaults = GeneratorHelper.CurrentLocalizableResources;
			// An empty resource table is never written, so the last good file on disk stays in
			// place.
			if (allDefaults != null && allDefaults.Count > 0)
			{
				IConfiguration configService = null;

				// get the config service
				if (context != null)
				{
					configService = context.GetService(typeof(IConfiguration)) as IConfiguration;
				}

				if (configService != null
					&& !string.IsNullOrEmpty(
						configService.GetFilename(
							"LocalApplicationData", 
							"ResourcesUsed.resx")))
				{
					try
					{
						// An abandoned mutex is still acquired by the wait, so the exception is
						// only logged and the store goes ahead.
						storeMutex.WaitOne();
					}
					catch (AbandonedMutexException all)
					{
						ErrorService.AddMessageToLogFile(this, all);
					}

					try
					{
						// save localized resource names to file
						Store(configService, 
							"LocalApplicationData", 
							"ResourcesUsed.resx", 
							allDefaults, 
							true);
						
						// The return value of this call is not used.
						configService.GetFilename("CommonApplicationDataRead", "ResourcesUsed.resx");
						
						// try to save to Common Application Data Path as well
						try
						{
							// The shared common location can be read-only for this user. An access
							// denial there is logged and does not undo the local copy already
							// written.
							Store(configService, 
								"CommonApplicationDataRead", 
								"ResourcesUsed.resx",
								allDefaults,
								false);
						}
						catch (UnauthorizedAccessException ex)
						{
							ErrorService.AddMessageToLogFile(this, ex);
						}
					}
					finally
					{
						// The mutex is released even when a store throws, so other processes are
						// not blocked.
						storeMutex.ReleaseMutex();
					}
				}
			}
		}

		private void Store(IConfiguration cs, string directoryType, string baseFileName, Hashtable table, bool storeLanguageUsedForCachedResources)
		{

			if (cs != null
				&& cs.CreateDirIfNotExist(cs.GetSubdirectory(directoryType))
				)
			{
				String current = cs.GetFilename(directoryType, baseFileName);

				if (!string.IsNullOrEmpty(current))
				{

					String newSettings = current + ".new";

					ResXResourceWriter writer = new ResXResourceWriter(newSettings);
					if (writer != null)
					{
						// indicate the language last used for the cached resources
						if (storeLanguageUsedForCachedResources)
						{
							// The entry is keyed by
							// ResourcesStringDefinitions.StartupLanguageNameCached and holds the
							// UI culture name, for example "de-DE". At startup it tells which
							// language the cached names belong to.
							table[ResourcesStringDefinitions.StartupLanguageNameCached] = Thread.CurrentThread.CurrentUICulture.Name;
						}

						IDictionaryEnumerator enumerator = table.GetEnumerator();
						while (enumerator.MoveNext())
						{
							writer.AddResource((string)enumerator.Key, enumerator.Value);
						}
						writer.Generate();
						writer.Close();
					}

					// move the file
					try
					{
						// File.Move fails if the target exists, so the old file is deleted first.
						if (File.Exists(current))
						{
							File.Delete(current);
						}

						File.Move(newSettings, current);
					}
					catch (StackOverflowException)
					{
						throw;
					}
					catch (OutOfMemoryException)
					{
						throw;
					}
					catch (Exception all)
					{
						ErrorService.AddMessageToLogFile(this, all);
					}
				}
			}
		}

		/// <summary>
		/// At startup time the resources that are loaded need to be
		/// read from a file previously saved to replace any localized text.
		/// This replacement occurs in ResourceSet.Category and ResourceSet.Label
		/// </summary>
		internal void ReadUsedResources()
		{
			Hashtable allDefaults = GeneratorHelper.CurrentLocalizableResources;
			if (allDefaults != null)
			{
				// get the config service
				IConfiguration configService = null;
				if (context != null)
				{
					configService = context.GetService(typeof(IConfiguration)) as IConfiguration;
				}

				if (configService != null )
				{
					string fileName = GetFileIfExists(configService);

					if (fileName != null)
					{
						// The file is merged over the current defaults. Keys in the file replace
						// the values already present.
						ResXResourceReader rsxr = new ResXResourceReader(fileName);

						try
						{
							if (rsxr != null)
							{
								IDictionaryEnumerator enumerator = rsxr.GetEnumerator();

								if (enumerator != null)
								{
									while (enumerator.MoveNext())
									{
										allDefaults[(string)enumerator.Key] = enumerator.Value;
									}
								}
								rsxr.Close();
							}
						}
						catch
						{
							// move file (with an extension)
							if (File.Exists(fileName))
							{
								try
								{
									// A file that cannot be read is renamed to ".err", so
									// GetFileIfExists falls through to the next location in the
									// retry.
									File.Move(fileName, fileName + ".err");
								}
								catch (StackOverflowException)
								{
									throw;
								}
								catch (OutOfMemoryException)
								{
									throw;
								}
								catch
								{
								}
							}

							allDefaults = null;

							// need to create it again.
							allDefaults = GeneratorHelper.CurrentLocalizableResources;

							fileName = GetFileIfExists(configService);

							if (fileName != null)
							{
								ResXResourceReader retryReader = new ResXResourceReader(fileName);
								if (retryReader != null)
								{
									IDictionaryEnumerator enumerator = retryReader.GetEnumerator();

									if (enumerator != null)
									{
										while (enumerator.MoveNext())
										{
											// The retry uses Add rather than the indexer, so a key
											// already in the table throws here, and that exception
											// is not caught.
											allDefaults.Add((string)enumerator.Key, enumerator.Value);
										}
									}
									retryReader.Close();
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Lookup order is the local application data folder, then the common data folder, then the
		/// Configs folder. It returns null when none of these files exists.
		/// </summary>
		private string GetFileIfExists(IConfiguration configService)
		{
			string fileName = configService.GetFilename("LocalApplicationData", "ResourcesUsed.resx");

			if (File.Exists(fileName))
			{
				return fileName;
			}
			else
			{
				fileName = configService.GetFilename("CommonApplicationDataRead", "ResourcesUsed.resx");
				if (File.Exists(fileName))
				{
					return fileName;
				}
				else
				{
					// get a file from the 'Configs' directory
					fileName = configService.GetFilename("ConfigsPath", "ResourcesUsed.resx");
					if (File.Exists(fileName))
					{
						return fileName;
					}
				}
			}
			return null;
		}

		#endregion operations

		#region bar layout


		public void RestoreSettingsStringFromCustomizer(string custFileName)
		{
			settingsString = CachedSettingsHelper.GetSetting(custFileName, context) as string;
		}
		/// <summary>
		/// Reloads the cached layout each time and applies it only to toolbar resources. It returns
		/// true when a matching bar was found and its properties were set.
		/// </summary>
		public bool CustomizeBars(object item)
		{

			bool updateRaised = false;
			RestoreSettingsStringFromCustomizer("BarManagerSettings.xml");

			if (settingsString != null  && settingsString != String.Empty && item is IToolBarResource)
			{
				updateRaised = ExtractBarProperties(item as IToolBarResource, settingsString);
			}
			return updateRaised;
		}

		/// <summary>
		/// take the string of xml and look for bar settings for the current item
		/// </summary>
		/// <param name="item"></param>
		private bool ExtractBarProperties(IToolBarResource item, string currentSettingsString)
		{
			bool applyNewSizes = false;

			XmlDataSupplier dataSupplier = new XmlDataSupplier();

			// get the node that contains 'Bars' information
			XmlNodeList nodes = dataSupplier.GetNodesWithTagNameFromString(currentSettingsString, "Bars");

			// if the list:
			//	 is empty =  there are no saved 'Bars'
			//	 has more than 1 node = bad xml input, there must be only one 'Bars' tag name.
			if (nodes != null && nodes.Count == 1)
			{
				XmlNode target = null;
				
				// from the 'Bars' node get the node that matches the current bar's internal name
				target = dataSupplier.ExtractNodeContainingTagAndValue(nodes[0], "InternalName", ((IResource)item).ID);

				if (target != null)
				{
					// The flag names are reversed inside EnableBarLayout. Passing false here stops
					// manager updates, and passing true later starts them again.
					EnableBarLayout(false);

					SetBarsWithCustomizableProperties(target, item);

					EnableBarLayout(true);

					applyNewSizes = true;
				}
			}
			return applyNewSizes;
		}


		private void SetBarsWithCustomizableProperties(XmlNode target, IToolBarResource item)
		{
			PropertyDescriptor propX = null;

			// create the property converter
			propertyConverter = new PropertyConverter();

			// get the list of properties of the bar
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(item.GetType());

			// for each child node of 'Bar'
			foreach (XmlNode node in target.ChildNodes)
			{
				// get the property that matches the node name
				propX = props.Find(node.Name, true);

				if (propX != null)
				{
					if (propertyConverter == null)
					{
						return;
					}
					// convert node text to the property type by using the property converter
					// for the current property
					object propertyValue = propertyConverter.GetInstanceFromProperty(propX, node.InnerText);

					// A value that cannot be converted returns null, and the property then keeps
					// its current value.
					if (propertyValue != null)
					{
						// set the bar property with the new property
						propX.SetValue(item, propertyValue);
					}
				}
			}
		}


		/// <summary>
		/// position the bars only
		/// </summary>
		/// <param name="item"></param>
		public bool PositionBarOnly(object item)
		{
			bool isPosition = false;
			// This reads "BarLayoutSettings.xml", a separate cache from the one CustomizeBars
			// uses.
			string currentSettingsString = CachedSettingsHelper.GetSetting("BarLayoutSettings.xml", context) as string;

			if (currentSettingsString != null  && currentSettingsString != String.Empty && item is IToolBarResource)
			{
				isPosition = ExtractBarProperties(item as IToolBarResource, currentSettingsString);
			}
			return isPosition;
		}

		private void EnableBarLayout(bool stopManagerUpdates)
		{
			if (context != null)
			{
				// The creator service is looked up once and then kept for later calls.
				if (creator == null)
				{
					creator = context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;
				}

				if (creator != null)
				{
					if (stopManagerUpdates)
					{
						// prevent updating of the managers until finished updating them.
						creator.StopManagerUpdates();
					}
					else
					{
						// allow managers to update.  Restores form to proper size.
						creator.StartManagerUpdates();
					}
				}
			}
		}
		#endregion
	}
}
