using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Framework;

public class RootNodes
{
	private ResourceManager resourceManager;
	private NameObjectCollection displayItems;

	public RootNodes(RootNodesEnum rne)
	{
		// Display names are read from resources that sit beside the enum type, so they follow the
		// current UI culture at the time of construction.
		resourceManager = new ResourceManager(rne.GetType());
		System.Reflection.FieldInfo[] arfi = rne.GetType().GetFields();
		displayItems = new NameObjectCollection();

		for (int i = 0; i < System.Enum.GetValues(rne.GetType()).Length; i++)
		{
			// GetFields on an enum type returns the instance field "value__" first and then one
			// static field per member, so index i + 1 skips that backing field. This relies on the
			// members coming back in declaration order and on there being no duplicate values,
			// since GetValues counts values, not names.
			string key = arfi[(i + 1)].Name;
			// A key with no entry in the resources gives a null display name, and that null is
			// stored under the key.
			string value = resourceManager.GetString(key);
			displayItems.Add(key, value);
		}
	}

	/// <summary>
	/// This method is exposed so that RootNode Display values be changed in an
	/// extensible way.
	/// </summary>
	/// <param name="Name">Should be a value from the RootNodesEnum</param>
	public string this[string Name]
	{
		get => displayItems[Name] as string;
		set => displayItems[Name] = value;
	}

	public string this[RootNodesEnum rne]
	{
		get => displayItems[rne.ToString()] as string;
		set => displayItems[rne.ToString()] = value;
	}
}

public class SelectionHolder
{
	private object selectedObject;
	private object oldObject;
	private object[] selectedObjects;
	private object[] oldObjects;
	private bool bSelectionChanged;

	public SelectionHolder(object currentObject, System.Collections.ICollection currentObjects) => SetSelection(currentObject, currentObjects);

	public bool SetSelection(object currentObject, System.Collections.ICollection currentObjects)
	{
		bSelectionChanged = true;
		oldObject = selectedObject;
		oldObjects = selectedObjects;
		selectedObject = currentObject;
		if (selectedObject != null)
		{
			// A multi-selection is copied only when it has more than one entry. Otherwise the
			// array holds just the primary object, so a set of one that differs from currentObject
			// is ignored.
			if (currentObjects != null && 1 < currentObjects.Count)
			{
				selectedObjects = new object[currentObjects.Count];
				currentObjects.CopyTo(selectedObjects, 0);
			}
			else
			{
				selectedObjects = new object[] { selectedObject };
			}
		}
		else
		{
			// A null primary object clears the whole selection, whatever currentObjects contains.
			selectedObjects = null;
		}

		// The same primary object with an equal number of selected objects is treated as no
		// change, even if the other members of the multi-selection differ.
		if (selectedObject == oldObject)
		{
			if (selectedObjects == null && oldObjects == null)
			{
				bSelectionChanged = false;
			}

			if (bSelectionChanged && selectedObjects != null && oldObjects != null && selectedObjects.Length == oldObjects.Length)
			{
				bSelectionChanged = false;
			}
		}
		return bSelectionChanged;
	}

	public object SelectedObject => selectedObject;

	public object[] SelectedObjects => selectedObjects;

	public object OldSelectedObject => oldObject;

	public object[] OldSelectedObjects => oldObjects;

	public bool SelectionChanged
	{
		get
		{
			if (bSelectionChanged)
			{
				// The getter recomputes the flag from the stored state, so it can turn a reported
				// change into "no change" when the same single object is selected again. Each read
				// writes the result back.
				bSelectionChanged = !(selectedObject == oldObject);
				// With the same primary object, only a different number of selected objects still
				// counts as a change. Different objects in an equal-length array do not count.
				if (!bSelectionChanged &&
					(selectedObjects != null && oldObjects != null && selectedObjects.Length != oldObjects.Length))
				{
					bSelectionChanged = true;
				}
			}
			return bSelectionChanged;
		}
	}
}

/// <summary>
/// The cache data containg the instance of the page.
/// </summary>
internal class PropertySheetCacheData : System.IComparable, System.IDisposable
{
	/// <summary>
	/// Instance of a page.
	/// </summary>
	private TemplateUIEditorHost pageInstance;

	/// <summary>
	/// Last used date
	/// </summary>
	private System.DateTime lastUsed;

	/// <summary>
	/// The key associated with this cache item
	/// </summary>
	private string cacheKey;

	public PropertySheetCacheData(TemplateUIEditorHost pageInstance, string cacheKey)
	{
		this.cacheKey = cacheKey;
		this.pageInstance = pageInstance;

		ResetCacheAge();
	}

	public void Dispose()
	{
		if (null != pageInstance)
		{
			pageInstance.Dispose();
		}
	}

	public TemplateUIEditorHost CachedInstance
	{
		get
		{
			// Reading the instance counts as a use and moves the entry to the back of the eviction
			// order.
			ResetCacheAge();
			IncrementUsageCount();
			return pageInstance;
		}
	}

	/// <summary>
	/// Every entry reports itself unused, so eviction never skips an entry because it is in use.
	/// </summary>
	public bool IsUnused => true;

	public string CacheKey => cacheKey;

	public bool IsCachedInstanceEqualTo(TemplateUIEditorHost queryInstance) => System.Object.Equals(pageInstance, queryInstance);

	/// <summary>
	/// Sorting by this ordering puts the oldest lastUsed first, so eviction starts with the least
	/// recently used entries.
	/// </summary>
	int System.IComparable.CompareTo(object compareObj)
	{
		int nReturnValue = 0;
		// This is a reference comparison. Any other object is cast directly, so comparing with a
		// different type throws InvalidCastException.
		if (this != compareObj)
		{
			nReturnValue = lastUsed.CompareTo(((PropertySheetCacheData)compareObj).lastUsed);
		}

		return nReturnValue;
	}

	private void ResetCacheAge() => lastUsed = System.DateTime.UtcNow;

	private void IncrementUsageCount() => ResetCacheAge();
}

/// <summary>
/// This class caches a number of page instance for reuse. The caching algorithm
/// is very simple: when the cache grows beyond its threshold the least recently
/// used pages are disposed.
/// </summary>
public class PropertySheetCache : System.IDisposable
{
	private const int CacheTreshhold = 10;
	private Dictionary<string, PropertySheetCacheData> cacheData;
	private int maxCachEntries = 20;
	private List<TemplateUIEditorHost> keepAliveSheets = new List<TemplateUIEditorHost>();

	/// <summary>
	/// Constructor for the class
	/// </summary>
	/// <param name="maxCacheInstances">The maximum number of cached page instances.</param>
	public PropertySheetCache(int maxCacheInstances)
	{
		// The smallest allowed size is 20. A smaller or negative request keeps 20.
		if (maxCachEntries < maxCacheInstances)
		{
			maxCachEntries = maxCacheInstances;
		}
		// Extra entries for caching and some buffer.
		cacheData = new Dictionary<string, PropertySheetCacheData>(maxCachEntries + CacheTreshhold);
	}

	/// <summary>
	/// Implementation of IDisposable.
	/// </summary>
	void System.IDisposable.Dispose() => Dispose(true);

	/// <summary>
	/// Get a sheet instance from the cache
	/// </summary>
	/// <param name="assemblyName">Name of the assembly</param>
	/// <param name="typeName">Name of the type for the sheet instance</param>
	/// <returns>A non null page instance if it is found in the cache</returns>
	public TemplateUIEditorHost GetSheetInstanceFromCache(string assemblyName, string typeName)
	{
		TemplateUIEditorHost pageInstance = null;
		string cacheIndex = GetCacheIndex(assemblyName, typeName);

		PropertySheetCacheData cachedObj;
		if (cacheData.TryGetValue(cacheIndex, out cachedObj))
		{
			pageInstance = cachedObj.CachedInstance;
			// A page that was disposed elsewhere is dropped from the cache here and reported as a
			// miss, so the caller creates a new one.
			if (null != pageInstance && pageInstance.IsDisposed)
			{
				// Remove this page because it has already been disposed.
				cacheData.Remove(cacheIndex);
				pageInstance = null;
			}
		}

		return pageInstance;
	}

	/// <summary>
	/// Add a sheet instance to the cache.
	/// </summary>
	/// <param name="assemblyName">Name of the assembly</param>
	/// <param name="typeName">Name of the type for the sheet instance</param>
	/// <param name="pageInstance">Instance of the page</param>
	public void AddSheetInstanceToCache(string assemblyName, string typeName, TemplateUIEditorHost pageInstance)
	{
		CheckCacheSize();
		string cacheIndex = GetCacheIndex(assemblyName, typeName);
		PropertySheetCacheData newEntry = new PropertySheetCacheData(pageInstance, cacheIndex);
		// Add will not update an existing key so assign it instead
		cacheData[cacheIndex] = newEntry;
	}

	/// <summary>
	/// Dispose the one specific page instance.
	/// </summary>
	/// <param name="checkObj">The page to check for dispose</param>
	public void PrepareSheetForDisposal(TemplateUIEditorHost checkObj) => CheckAndDisposePage(checkObj, false);

	/// <summary>
	/// Dispose the page instances in the array.
	/// </summary>
	/// <param name="checkObj">The page array to check for dispose</param>
	public void PrepareSheetForDisposal(TemplateUIEditorHost[] checkObj)
	{
		if (null != checkObj)
		{
			for (int i = 0; i < checkObj.Length; i++)
			{
				CheckAndDisposePage(checkObj[i], false);
			}
		}
	}

	/// <summary>
	/// The Disposed implementation of IDisposable.
	/// </summary>
	/// <param name="bIsDisposing">Is the class being disposed</param>
	protected virtual void Dispose(bool bIsDisposing)
	{
		if (bIsDisposing)
		{
			ForceCacheCleanup();
		}
	}

	/// <summary>
	/// Get the cache index
	/// </summary>
	/// <param name="assemblyName">Name of the assembly</param>
	/// <param name="typeName">Name of the type for the sheet instance</param>
	protected virtual string GetCacheIndex(string assemblyName, string typeName)
	{
		StringBuilder key = new StringBuilder("Type: ");
		key.Append(typeName);
		key.Append(", Culture: ");
		// The UI culture is part of the key, so pages built for one culture are not reused after a
		// culture change. Entries for the old culture stay until they are evicted.
		key.Append(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
		key.Append(", Assembly: ");
		// The assembly path is lower-cased, so paths that differ only in case share one entry. The
		// type name keeps its case.
		key.Append(assemblyName.ToLower());
		return key.ToString();
	}

	/// <summary>
	/// ForceCacheCleanup
	/// </summary>
	private void ForceCacheCleanup()
	{
		foreach (PropertySheetCacheData csInstance in cacheData.Values)
		{
			try
			{
				((System.IDisposable)csInstance).Dispose();
			}
			catch (System.Exception exp)
			{
				PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
			}
		}
		cacheData.Clear();
	}

	/// <summary>
	/// Check the cache size and to see if we have exceeded the threshold for this cache.
	/// </summary>
	private void CheckCacheSize()
	{
		// Eviction starts only after the count goes above max plus threshold (for example 100 + 10
		// = 110). It then removes the oldest entries until fewer than max remain, so 111 entries
		// drop to 99 before the new one is added.
		if (cacheData.Count > maxCachEntries + CacheTreshhold)
		{
			List<PropertySheetCacheData> cachedDataSorted = new List<PropertySheetCacheData>(cacheData.Values);
			// The entries are copied into a separate list before sorting, so removing keys from
			// the dictionary inside the loop does not invalidate the enumeration.
			cachedDataSorted.Sort();
			foreach (PropertySheetCacheData cachedInstance in cachedDataSorted)
			{
				if (cachedInstance.IsUnused)
				{
					PropertySheetCacheData dummy = cachedInstance;
					cacheData.Remove(dummy.CacheKey);
					cachedInstance.Dispose();
				}
				// This check runs after each removal, so the loop ends as soon as the count falls
				// below max.
				if (cacheData.Count < maxCachEntries)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Check if this page should be disposed and process it
	/// </summary>
	/// <param name="objToCheckDispose">The page to check for dispose</param>
	/// <param name="bForceEnqueDispose">In-Activate the page and queue it for disposal later or just dispose.</param>
	private void CheckAndDisposePage(TemplateUIEditorHost objToCheckDispose, bool bForceEnqueDispose)
	{
		// First, sheets that earlier asked to be kept alive but have since cleared KeepAlive are
		// disposed. Then the given page is either kept, left to the cache, or disposed.
		if (null != keepAliveSheets)
		{
			// The cache check comes before any disposal, so a page the cache still holds is never
			// disposed here.
			bool bIsCachedObject = IsCachedPage(objToCheckDispose);

			// Dispose any 'unwanted' keepAlive sheets
			int i = 0;
			while (i < keepAliveSheets.Count)
			{
				TemplateUIEditorHost ps = keepAliveSheets[i];
				if (null != ps && !ps.KeepAlive)
				{
					// The item is removed without advancing i, because the next item moves into
					// this slot.
					keepAliveSheets.Remove(ps);
					try
					{
						if (!ps.IsDisposed)
						{
							((System.IDisposable)ps).Dispose();
						}
					}
					catch (System.Exception exp)
					{
						PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
					}
				}
				else
				{
					i++;
				}
			}

			// Move 'wanted' sheets into the keepAlive list, or dispose them.
			if (null != objToCheckDispose && !objToCheckDispose.IsDisposed)
			{
				// A KeepAlive page is added to the list even if it is also cached, and nothing
				// here stops the same page from being added twice.
				if (objToCheckDispose.KeepAlive)
				{
					keepAliveSheets.Add(objToCheckDispose);
				}
				else if (!bIsCachedObject)
				{
					try
					{
						((System.IDisposable)objToCheckDispose).Dispose();
					}
					catch (System.Exception exp)
					{
						PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
					}
				}
			}
		}
	}

	/// <summary>
	/// Is the page in the cache.
	/// </summary>
	/// <param name="pageToCheck">The page to check for dispose</param>
	/// <returns>True if the page is held in the cache.</returns>
	private bool IsCachedPage(TemplateUIEditorHost pageToCheck)
	{
		bool isCached = false;

		// Get cached page (if any) created
		// possibly by the other caller.
		if (null != pageToCheck)
		{
			Dictionary<string, PropertySheetCacheData>.ValueCollection.Enumerator loop = cacheData.Values.GetEnumerator();
			while (loop.MoveNext())
			{
				if (null != loop.Current && loop.Current.IsCachedInstanceEqualTo(pageToCheck))
				{
					isCached = true;
					break;
				}
			}
		}

		return isCached;
	}
}

/// <summary>
/// Used to hold objects that contain information about a property sheet and its parent node in the Property Tree.
/// </summary>
public class PropertySheetTreeInfo
{
	private string internalName;
	private string displayName;
	private string parentName;

	public PropertySheetTreeInfo(string internalName, string displayName)
	{
		// Only the General sheet sits under the General root. Every other sheet is placed under
		// OtherProperties.
		if (RootNodesEnum.General.ToString() == internalName)
		{
			Initialize(internalName, displayName, RootNodesEnum.General.ToString());
		}
		else
		{
			Initialize(internalName, displayName, RootNodesEnum.OtherProperties.ToString());
		}
	}

	/// <summary>
	/// The internal name of this object.
	/// </summary>
	public string InternalName => internalName;

	/// <summary>
	/// Text that shows up in the Tree
	/// </summary>
	public string DisplayName => displayName;

	/// <summary>
	/// The root node of the node
	/// </summary>
	public string ParentName => parentName;

	private void Initialize(string internalName, string displayName, string parentName)
	{
		this.internalName = internalName;
		this.displayName = displayName;
		this.parentName = parentName;
	}
}

/// <summary>
/// Cache sheet Info in this class for more efficient access
/// </summary>
public class SheetInfoHolder : System.IDisposable
{
	private const int SmartCacheInstances = 100;
	private bool bIsDisposed = false;
	private PropertyClass propertyClass;

	// Need three objects and these objects can be generated from GenericSheetInfo
	private System.Type cachedTypeData;
	private IPropertySheetInfo cachedSheetInfo;
	private TemplateUIEditorHost[] cachedPageInstances;
	private string[] cachedCategories;

    private PropertySheetCache loadedSheetsCache;

	/// <summary>
	/// Constructor for this class
	/// </summary>
	/// <param name="propertyClass">The holder class that is using this property.</param>
	public SheetInfoHolder(PropertyClass propertyClass)
	{
        loadedSheetsCache = new PropertySheetCache(SmartCacheInstances);
        this.propertyClass = propertyClass;
	}

	/// <summary>
	/// Implementation of IDisposable.
	/// </summary>
	public void Dispose() => Dispose(true);

	/// <summary>
	/// Get an array of Internal names and display names to display the language
	/// specfic names in the property sheet.
	/// </summary>
	public PropertySheetTreeInfo[] PropertySheetTreeInfo
	{
		get
		{
			PropertySheetTreeInfo[] treeNodesInfo = null;
			// Reading the categories also refreshes the sheet info for the current selection, so
			// cachedSheetInfo must be read after this call.
			string[] categories = SheetCategories();
			if (null != categories && null != cachedSheetInfo && null != cachedSheetInfo.SheetInfo)
			{
				List<PropertySheetTreeInfo> psTreeList = new List<PropertySheetTreeInfo>(categories.Length);

				for (int i = 0; i < cachedSheetInfo.SheetInfo.Length; i++)
				{
					// Sheets flagged ShowAlways are listed whatever categories the object reports.
					// The others need an exact, case-sensitive match with one of the object's
					// categories.
					bool which = cachedSheetInfo.SheetInfo[i].ShowAlways;
					string sheetCategory = cachedSheetInfo.SheetInfo[i].Category;
					if (!which)
					{
						for (int j = 0; j < categories.Length; j++)
						{
							if (sheetCategory == categories[j])
							{
								which = true;
								break;
							}
						}
					}

					if (which)
					{
						// Sheets whose page cannot be created are left out of the tree. If none
						// remain, the result is null rather than an empty array.
						TemplateUIEditorHost pageInstance = GetPageInstance(sheetCategory);
						if (null != pageInstance)
						{
							psTreeList.Add(new PropertySheetTreeInfo(sheetCategory,	pageInstance.TextDisplay));
						}
					}
				}

				if (null != psTreeList && 0 < psTreeList.Count)
				{
					treeNodesInfo = new PropertySheetTreeInfo[psTreeList.Count];
					psTreeList.CopyTo(treeNodesInfo);
				}
			}
			return treeNodesInfo;
		}
	}

	/// <summary>
	/// Should the Animations be shown for this object
	/// </summary>
	public bool ShowAnimations
	{
		get
		{
			bool bShowAnimations = true;

			if (null != cachedSheetInfo)
			{
				bShowAnimations = cachedSheetInfo.ShowAnimations;
			}

			return bShowAnimations;
		}
	}

	/// <summary>
	/// Should the events be shown.
	/// </summary>
	public bool ShowEvents
	{
		get
		{
			bool bShowEvents = true;

			if (null != cachedSheetInfo)
			{
				bShowEvents = cachedSheetInfo.ShowEvents;
			}

			return bShowEvents;
		}
	}

	/// <summary>
	/// Check if this page should be disposed and process it
	/// </summary>
	/// <param name="checkObj">The page to check for dispose</param>
	public void CheckAndDisposePage(TemplateUIEditorHost checkObj) => loadedSheetsCache.PrepareSheetForDisposal(checkObj);

	/// <summary>
	/// Does the object support a property sheet.
	/// </summary>
	/// <param name="selectedObject">SelectedObject that will be tested.</param>
	/// <param name="contextSnapIn">The Property Context that is used to get the sheet info for this object.</param>
	/// <returns>Does the object provide categories that would create a "property sheet" to be displayed.</returns>
	internal static bool ObjectSupportsPropertyView(object selectedObject, object[] selectedObjects, IContext contextSnapIn)
	{
		bool bReturnValue = false;
		IPropertySheetInfo sheetInfo = GetIPropertySheetInfo(selectedObject, contextSnapIn);

		if (null != sheetInfo && null != sheetInfo.SheetInfo && 0 != sheetInfo.SheetInfo.Length)
		{
			// The SelectedObject is being tested at multiple levels these include :
			// 1. GetPropertySheetInfo() 2. Any Internal or external category references (GraphX, Winforms,HMI) 3.    ShowAlways Option.
			// We now get the categories objects can specify themselves those categories they need pages for. This allows types to have methods
			// to return categories. The method IPropertyViewSupport also allows you to set to ShowAlways regardless of the categories reported.
			string[] categories = ReflectionUtilities.GetObjectCategories(selectedObject);
			for (int i = 0; i < sheetInfo.SheetInfo.Length && !bReturnValue; i++)
			{
				if (null != sheetInfo.SheetInfo[i])
				{
					bReturnValue = sheetInfo.SheetInfo[i].ShowAlways;
					if (!bReturnValue)
					{
						string sheetInfoCategory = sheetInfo.SheetInfo[i].Category;
						if (null != categories && null != sheetInfoCategory && string.Empty != sheetInfoCategory)
						{
							// Here categories match without regard to case, unlike the tree
							// listing, which compares them exactly. A sheet can therefore make an
							// object supported here and still not be listed in the tree.
							sheetInfoCategory = sheetInfoCategory.ToLower();
							for (int j = 0; j < categories.Length; j++)
							{
								if (null != categories[j] && sheetInfoCategory == categories[j].ToLower())
								{
									bReturnValue = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		return bReturnValue;
	}

	/// <summary>
	/// Get the IPropertySheetInfo object for the selected object. This first checks for
	/// an object that inherits IPropertyViewSupport (preferred) then it checks for an
	/// directly implemented object it.
	/// </summary>
	/// <param name="selectedObject">Selected object to check for the IPropertySheetInfo object</param>
	/// <param name="contextSnapIn">SnapIn context to check for the IPropertyViewSupport object.</param>
	/// <returns>IPropertySheetInfo else returns null</returns>
	internal static IPropertySheetInfo GetIPropertySheetInfo(object selectedObject, IContext contextSnapIn)
	{
		IPropertySheetInfo info = null;
		if (null != selectedObject)
		{
			IPropertyViewSupport viewSupport = GetIPropertyViewSupportForObject(selectedObject, contextSnapIn);
			if (null != viewSupport)
			{
				info = viewSupport.GetPropertySheetInfo(selectedObject);
			}

			// When no snap-in supplies the info, the object is asked to describe its own sheets.
			if (null == info)
			{
				info = selectedObject as IPropertySheetInfo;
			}
		}
		return info;
	}

	/// <summary>
	/// Get the IPropertyViewSupport from this object. The order of lookup is as follows
	/// 1. The object is of type IHmiObject then the SubType of the IHmiObject
	/// 2. The type of the object itself.
	/// 3. The default support.
	/// </summary>
	/// <param name="srcObject">The object that will be the source object.</param>
	/// <returns>The IPropertyViewSupport</returns>
	internal static IPropertyViewSupport GetIPropertyViewSupportForObject(object srcObject, IContext context)
	{
		IPropertyViewSupport viewSupport = null;
		if (null != srcObject && null != context)
		{
			ISnapInHost snapInHost = context.GetService(typeof(ISnapInHost)) as ISnapInHost;

			if (null != snapInHost)
			{
				IHmiObject hmiObject = HmiObjectHelper.IHmiObjectFromObject(srcObject, true);
				if (null != hmiObject)
				{
					// Lookup order: the HMI sub type, then the HMI object's runtime type, then the
					// selected object's own type, and finally the general property snap-in as the
					// fallback.
					viewSupport = snapInHost.GetSnapIn(hmiObject.SubType, LoadOptions.None) as IPropertyViewSupport;
					// If this snapin does not exist then get the base type of this object.
					if (null == viewSupport)
					{
						viewSupport = snapInHost.GetSnapIn(hmiObject.GetType(), LoadOptions.None) as IPropertyViewSupport;
					}
				}

				// By default resort to the type of the object
				if (null == viewSupport)
				{
					viewSupport = snapInHost.GetSnapIn(srcObject.GetType(), LoadOptions.None) as IPropertyViewSupport;
				}

				// SnapIn needs to implement thsi interface.
				if (null == viewSupport)
				{
					viewSupport = snapInHost.GetSnapIn(typeof(PropertySnapIn), LoadOptions.None) as IPropertyViewSupport;
				}
			}
		}
		return viewSupport;
	}

	/// <summary>
	/// Get the page instance for the give property sheet name
	/// </summary>
	/// <param name="sheetCategoryName">Sheet category name, which is also the name of the page.</param>
	/// <returns>A valid page instance or null.</returns>
	internal TemplateUIEditorHost GetPageInstance(string sheetCategoryName)
	{
		TemplateUIEditorHost pageInstance = null;

		// Cannot get a page from an empty category or invalid caches
		if (!string.IsNullOrEmpty(sheetCategoryName) && null != cachedSheetInfo && null != cachedSheetInfo.SheetInfo && null != cachedPageInstances)
		{
			try
			{
				for (int i = 0; i < cachedSheetInfo.SheetInfo.Length; i++)
				{
					// Pages are stored by the sheet's index, so cachedPageInstances must always be
					// the same length as SheetInfo. Only the first sheet with a matching category
					// is used.
					if (sheetCategoryName == cachedSheetInfo.SheetInfo[i].Category)
					{
						if (null == cachedPageInstances[i])
						{
							// The page is created on first request and reused after that, until
							// the selection type changes.
							cachedPageInstances[i] = CreateSheetInstance(cachedSheetInfo.SheetInfo[i].Assembly,
								cachedSheetInfo.SheetInfo[i].ClassName);
						}
						pageInstance = cachedPageInstances[i];
						break;
					}
				}
			}
			catch (System.Exception exp)
			{
				pageInstance = null;
				PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
			}
		}

		return pageInstance;
	}

	/// <summary>
	/// Should we refresh the page info.
	/// </summary>
	/// <param name="selectedObject">The new selected object that will be used to refresh the sheet info.</param>
	/// <param name="selectedObjects">The new array of selected objects.</param>
	/// <param name="context">The context for the snapin</param>
	internal void RefreshSheetInfo(object selectedObject, object[] selectedObjects, IContext context)
	{
		// Clearing the categories makes them be read again even when the type has not changed,
		// because objects of the same type can report different categories.
		cachedCategories = null;
		RefreshSheetInfo(selectedObject, selectedObjects, context, false);
	}

	/// <summary>
	/// Ensure that changes to Culture settings are reflected in Property Sheets
	/// </summary>
	internal void CultureChanged()
	{
		if (null != propertyClass)
		{
			RefreshSheetInfo(propertyClass.SelectedObject, propertyClass.SelectedObjects, propertyClass.Context, true);
		}
		else
		{
			RefreshSheetInfo(null, null, null, true);
		}
	}

	/// <summary>
	/// Get categories that belong to this sheet
	/// </summary>
	/// <returns>An array of strings containing the category names.</returns>
	internal string[] SheetCategories()
	{
		if (null != propertyClass && null != propertyClass.SelectedObject)
		{
			RefreshSheetInfo(propertyClass.SelectedObject, propertyClass.SelectedObjects, propertyClass.Context, false);
			return cachedCategories;
		}
		return null;
	}

	/// <summary>
	/// Implementation of IDisposeable
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!bIsDisposed)
		{
			if (disposing)
			{
				// Dispose of the sheet cache.
				if (null != loadedSheetsCache)
				{
					// Pages are released while the cache still exists, so the cache check still
					// protects cached pages before the cache disposes them all.
					loadedSheetsCache.PrepareSheetForDisposal(cachedPageInstances);
					((System.IDisposable)loadedSheetsCache).Dispose();
					loadedSheetsCache = null;
				}
				propertyClass = null;
				cachedPageInstances = null;
				cachedSheetInfo = null;
			}
			bIsDisposed = true;
		}
	}

	/// <summary>
	/// Refresh the sheet info for the new object if necessary.
	/// </summary>
	/// <param name="selectedObject">The new selected object that will be used to refresh the sheet info.</param>
	/// <param name="selectedObjects">The new array of selected objects.</param>
	/// <param name="context">The context for the snapIn</param>
	private void RefreshSheetInfo(object selectedObject, object[] selectedObjects, IContext context, bool bForceRefresh)
	{
		// Sheet info is rebuilt only when forced or when the runtime type of the selection
		// changes. Another object of the same type reuses the pages already built.
		if (bForceRefresh || null != selectedObject &&
			(null == cachedTypeData || cachedTypeData != selectedObject.GetType()))
		{
			cachedCategories = null;
			// The types for the selected objects are not the same
			// So recache all the sheet info
            // Cleanup used sheets and add it to the cache.
			loadedSheetsCache.PrepareSheetForDisposal(cachedPageInstances);
			cachedPageInstances = null;

			cachedTypeData = (null == selectedObject ? null : selectedObject.GetType());
			cachedSheetInfo = GetIPropertySheetInfo(selectedObject, context);
			if (null != cachedSheetInfo)
			{
				if (null != cachedSheetInfo.SheetInfo && 0 != cachedSheetInfo.SheetInfo.Length)
				{
					cachedPageInstances = new TemplateUIEditorHost[cachedSheetInfo.SheetInfo.Length];
				}
				else
				{
					// An empty sheet list is stored as null, so the other members only need to
					// check for null.
					cachedSheetInfo = null;
				}
			}
		}
		if (null != selectedObject)
		{
			if (null == cachedCategories)
			{
				// Ensure categories from the selected object or one that is marked static.
				cachedCategories = ReflectionUtilities.GetObjectCategories(selectedObject);
			}
		}
		else
		{
			cachedCategories = null;
		}
	}

	/// <summary>
	/// Create an instance of the sheet based on the type and assembly provided.
	/// </summary>
	/// <param name="assemblyName">name of the assembly which may be absolute</param>
	/// <param name="fullTypeName">Full name which includes the namespace</param>
	/// <returns>An instance of the requested object which is from the base class TemplateUIEditorHost.</returns>
	private TemplateUIEditorHost CreateSheetInstance(string assemblyName, string fullTypeName)
	{
		TemplateUIEditorHost pageInstance = null;

		if ((null != assemblyName) && (null != fullTypeName)
			&& (string.Empty != assemblyName) && (string.Empty != fullTypeName))
		{
			// First see if the object has already been created. They are
			// stored in the cache.
			string fullyQualifiedAssemblyPath = null;
			System.Reflection.Assembly newAssembly = null;
			object newObject = null;

			// If it is not rooted then create the full path.
			if (!System.IO.Path.IsPathRooted(assemblyName))
			{
				// Relative assembly names are resolved against the application's base directory,
				// so the same plug-in always gives the same cache key.
				fullyQualifiedAssemblyPath = System.IO.Path.Combine(UtahApplication.Configuration.BaseDirectory,
					assemblyName);
			}
			else
			{
				fullyQualifiedAssemblyPath = assemblyName;
			}

			// Now try getting it from the Cache
			pageInstance = loadedSheetsCache.GetSheetInstanceFromCache(fullyQualifiedAssemblyPath, fullTypeName);

			if (null == pageInstance)
			{
				// Use the UtahAssembly resolver as we may end up dealing with configuration GAC policies that are not in the normal AssemblyResolution.
				try
				{
					newAssembly = UtahAssemblyResolver.LoadFromAssemblyPath(fullyQualifiedAssemblyPath);
				}
				catch (System.Exception exp)
				{
					PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
				}

				if (null != newAssembly)
				{
					try
					{
						// CreateInstance returns null when the type is not found, and that case is
						// handled the same way as a failed load.
						newObject = newAssembly.CreateInstance(fullTypeName);
					}
					catch (System.Exception exp)
					{
						PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
					}
				}

				if (null != newObject)
				{
					pageInstance = newObject as TemplateUIEditorHost;
					// An object that is not a page is disposed if it can be, and null is returned.
					// It is never cached.
					if (null == pageInstance)
					{
						System.IDisposable idObject = (newObject as System.IDisposable);
						if (null != idObject)
						{
							try
							{
								idObject.Dispose();
							}
							catch (System.Exception exp)
							{
								PropertySnapIn.CheckRethrowGlobalExceptions(this, exp);
							}
						}
					}
					else
					{
						// Add the new page to the cache
						loadedSheetsCache.AddSheetInstanceToCache(fullyQualifiedAssemblyPath, fullTypeName, pageInstance);
					}
				}
			}
		}


		return pageInstance;
	}
}

public class TemplateLayout : TemplateUIEditorHost
{
	public TemplateLayout()
	{
		BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.TemplateLayout_BackColor;
		Font = FontMetrics.DefaultFont;
	}
}
