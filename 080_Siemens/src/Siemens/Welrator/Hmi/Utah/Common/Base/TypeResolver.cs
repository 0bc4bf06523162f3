/*
 * Maps type names to Type objects through one shared cache, keyed by full name and filled as names
 * are asked for. Resolve first expands a relative name with FullName and answers from the cache.
 * Otherwise it searches the named assembly, then this class's own assembly, then every loaded
 * assembly, and caches what it finds. RegisterType fills or overwrites that cache directly. The
 * named properties resolve their fixed relative names on every access, and each Is check passes
 * one of them to Is, so an unresolved base type makes the check return false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Finds the program's HMI object types by name, so that parts name each other's types without a
	/// reference: a name that starts with '.' is relative to Siemens.Welrator.Hmi.Utah. Types are looked
	/// up among those registered, then in the loaded assemblies; a type that no loaded assembly holds
	/// resolves to null. The named HMI types below and their Is... checks (a type or one derived from it)
	/// go through the same lookup.
	/// </summary>
	public static class TypeResolver
	{
		/// <summary>
		/// Prefixed to relative names, which keep their leading dot: ".Tag.HmiTag" becomes
		/// "Siemens.Welrator.Hmi.Utah.Tag.HmiTag".
		/// </summary>
		private const string RootNamespace = "Siemens.Welrator.Hmi.Utah";

		/// <summary>
		/// Cache keyed by full name, compared case-sensitively. It is shared by all callers, so
		/// every read and write takes a lock on the dictionary itself. Only hits are stored: a name
		/// that resolves to null is searched for again on each call.
		/// </summary>
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.Ordinal);

		/// <summary>The full type name of a name that may be relative to the root namespace.</summary>
		public static string FullName(string typeName)
		{
			// Only a leading dot marks a relative name. Null and empty names come back unchanged,
			// and so does an already full name.
			if (typeName != null && typeName.StartsWith(".", StringComparison.Ordinal))
			{
				return RootNamespace + typeName;
			}
			return typeName;
		}

		/// <summary>Makes the type known by its full name, also where its assembly is not loaded by name.</summary>
		public static void RegisterType(Type type)
		{
			// A null type is ignored rather than reported.
			if (type == null)
			{
				return;
			}
			lock (types)
			{
				// Assigning through the indexer replaces an earlier entry with the same full name
				// instead of throwing, so the last registration wins.
				types[type.FullName] = type;
			}
		}

		/// <summary>
		/// Same search without an assembly hint: the cache, this assembly, then all loaded
		/// assemblies.
		/// </summary>
		public static Type Resolve(string typeName)
		{
			return Resolve(typeName, null);
		}

		/// <summary>The type of the name, looked for first in the named assembly; null where none holds it.</summary>
		public static Type Resolve(string typeName, string assemblyName)
		{
			// Normalised first, so the cache only ever holds full names, whichever form the caller
			// used.
			string fullName = FullName(typeName);
			// Stops here for null or empty names, before the dictionary is asked (a null key would
			// throw).
			if (string.IsNullOrEmpty(fullName))
			{
				return null;
			}
			// The lock covers only the cache lookup. The slower search below runs unlocked, so two
			// threads may search the same name at once, and both register their result.
			lock (types)
			{
				if (types.TryGetValue(fullName, out Type known))
				{
					return known;
				}
			}
			Type type = null;
			// An assembly-qualified name ("Full.Name, AssemblyName") limits the lookup to that
			// assembly. With throwOnError false, a type that is not found gives null, and the
			// search goes on.
			if (!string.IsNullOrEmpty(assemblyName))
			{
				type = Type.GetType(fullName + ", " + assemblyName, false);
			}
			// Reached when there is no hint or the hinted assembly did not hold the type.
			if (type == null)
			{
				type = typeof(TypeResolver).Assembly.GetType(fullName, false);
			}
			if (type == null)
			{
				// Only assemblies already loaded into the application domain are searched, in the
				// order GetAssemblies gives them. The first one holding the name wins.
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(fullName, false);
					if (type != null)
					{
						break;
					}
				}
			}
			// Caching the hit makes later calls for the same name a dictionary lookup.
			if (type != null)
			{
				RegisterType(type);
			}
			return type;
		}

		/// <summary>
		/// IsAssignableFrom holds for the type itself, for derived classes and for implemented
		/// interfaces. A null on either side gives false instead of an exception.
		/// </summary>
		private static bool Is(Type hmiType, Type baseType)
		{
			return hmiType != null && baseType != null && baseType.IsAssignableFrom(hmiType);
		}

		/// <summary>
		/// Each property calls Resolve on every access. Only the first successful access searches
		/// the assemblies; later ones are answered from the cache. A type that stays unresolved is
		/// null here, and it is searched for on every access.
		/// </summary>
		public static Type ASAddress => Resolve(".Communication.HmiASAddress");
		public static Type AnalogMessage => Resolve(".Alarm.HmiAnalogMessage");
		public static Type Connection => Resolve(".Communication.HmiConnection");
		public static Type ConstValue => Resolve(".Tag.HmiConstValue");
		public static Type Curve => Resolve(".Trend.HmiCurve");
		public static Type Cycle => Resolve(".Cycle.HmiCycle");
		public static Type DataLog => Resolve(".Log.HmiDataLog");
		public static Type DataTransfer => Resolve(".Transfer.HmiDataTransfer");
		public static Type DataType => Resolve(".Tag.HmiDataType");
		public static Type Device => Resolve(".Device.HmiDevice");
		public static Type DeviceLanguageFontSetting => Resolve(".Text.HmiDeviceLanguageFontSetting");
		public static Type Dynamic => Resolve(".Dynamics.HmiDynamic");
		public static Type Enum => Resolve(".Tag.HmiEnum");
		public static Type EventLog => Resolve(".Log.HmiEventLog");
		public static Type Folder => Resolve(".Common.Base.HmiFolder");
		public static Type FunctionList => Resolve(".FunctionList.HmiFunctionList");
		public static Type FunctionListEntry => Resolve(".FunctionList.HmiFunctionListEntry");
		public static Type GifPlayer => Resolve(".Screen.HmiGifPlayer");
		public static Type HmiIotMqttConfigure => Resolve(".Iot.HmiIotMqttConfigure");
		public static Type HmiIotSimicasConfigure => Resolve(".Iot.HmiIotSimicasConfigure");
		public static Type HmiReadBasicObject => Resolve(".Common.Base.HmiReadBasicObject");
		public static Type HmiXYTrendView => Resolve(".Screen.HmiXYTrendView");
		public static Type ImageList => Resolve(".Text.HmiImageList");
		public static Type LibraryLink => Resolve(".Library.HmiLibraryLink");
		public static Type MessageClass => Resolve(".Alarm.HmiMessageClass");
		public static Type MultiplexEntry => Resolve(".Tag.HmiMultiplexEntry");
		public static Type OnlineLanguage => Resolve(".Text.HmiOnlineLanguage");
		public static Type ParameterInstance => Resolve(".Screen.HmiParameterInstance");
		public static Type Project => Resolve(".Project.HmiProject");
		public static Type PropertyDialog => Resolve(".Framework.PropertyDialog");
		public static Type PropertyInterfaceProperty => Resolve(".Screen.HmiPropertyInterfaceProperty");
		public static Type RTAuthorization => Resolve(".UserAdministration.HmiRTAuthorization");
		public static Type Recipe => Resolve(".Recipe.HmiRecipe");
		public static Type RecipeData => Resolve(".Recipe.HmiRecipeData");
		public static Type RecipeEntry => Resolve(".Recipe.HmiRecipeEntry");
		public static Type ReportRuntime => Resolve(".Report.HmiReportRuntime");
		public static Type S7HmiProxy => Resolve(".Communication.HmiS7HmiProxy");
		public static Type Screen => Resolve(".Screen.HmiScreen");
		public static Type ScreenItem => Resolve(".Screen.HmiScreenItem");
		public static Type ScreenModuleTag => Resolve(".Screen.HmiScreenModuleTag");
		public static Type ScreenModuleType => Resolve(".Screen.HmiScreenModuleType");
		public static Type ScreenModuleView => Resolve(".Screen.HmiScreenModuleView");
		public static Type ScreenNavObject => Resolve(".Screen.HmiScreenNavObject");
		public static Type Structure => Resolve(".Tag.HmiStructure");
		public static Type StructureEntry => Resolve(".Tag.HmiStructureEntry");
		public static Type Symbol => Resolve(".Tag.HmiSymbol");
		public static Type SystemMessage => Resolve(".Alarm.HmiSystemMessage");
		public static Type TableColumn => Resolve(".TableColumn.HmiTableColumn");
		public static Type Tag => Resolve(".Tag.HmiTag");
		public static Type Template => Resolve(".Screen.HmiTemplate");
		public static Type TextFontList => Resolve(".Text.HmiFontList");
		public static Type TextHmiUiLanguage => Resolve(".Text.HmiUiLanguage");
		public static Type TextHmiUiLanguageSettings => Resolve(".Text.HmiUiLanguageSettings");
		public static Type TextImage => Resolve(".Text.HmiTextImageList");
		public static Type TextImageRange => Resolve(".Text.HmiTextImageRange");
		public static Type TextInternalImage => Resolve(".Text.HmiInternalImage");
		public static Type TextLanguage => Resolve(".Text.HmiProjectLanguage");
		public static Type TextLanguageSettings => Resolve(".Text.HmiProjectLanguageSettings");
		public static Type TextList => Resolve(".Text.HmiTextList");
		public static Type TextObject => Resolve(".Text.HmiText");
		public static Type TextSystemDictionary => Resolve(".Text.HmiSystemDictionary");
		public static Type TextUserDictionary => Resolve(".Text.HmiUserDictionary");
		public static Type ThemeColor => Resolve(".Screen.HmiThemeColor");
		public static Type UITextObject => Resolve(".Text.HmiUIText");
		public static Type UserScript => Resolve(".Scripting.HmiUserScript");
		public static Type WebTemplate => Resolve(".Screen.HmiWebTemplate");
		public static Type XYCurve => Resolve(".XYCurve.HmiXYCurve");
		public static Type YValueAxis => Resolve(".ValueAxis.HmiYValueAxis");

		/// <summary>
		/// Types needed only by the Is checks below, so they are not exposed.
		/// </summary>
		private static Type BitMessageType => Resolve(".Alarm.HmiBitMessage");
		private static Type HmiBlobType => Resolve(".Common.Base.HmiBlob");
		private static Type PopupScreenType => Resolve(".Screen.HmiPopupScreen");
		private static Type ReportsViewType => Resolve(".Screen.HmiReportsView");
		private static Type ScreenItemSoftkeyType => Resolve(".Screen.HmiScreenItemSoftkey");
		private static Type WebReportsViewType => Resolve(".Screen.HmiWebReportsView");

		/// <summary>
		/// Each check is true for the named type or any type assignable to it. It is false for a
		/// null argument and while the named type cannot be resolved.
		/// </summary>
		public static bool IsASAddress(Type hmiType) => Is(hmiType, ASAddress);
		public static bool IsAnalogMessage(Type hmiType) => Is(hmiType, AnalogMessage);
		public static bool IsBitMessage(Type hmiType) => Is(hmiType, BitMessageType);
		public static bool IsConnection(Type hmiType) => Is(hmiType, Connection);
		public static bool IsConstValue(Type hmiType) => Is(hmiType, ConstValue);
		public static bool IsCurve(Type hmiType) => Is(hmiType, Curve);
		public static bool IsCycle(Type hmiType) => Is(hmiType, Cycle);
		public static bool IsDataLog(Type hmiType) => Is(hmiType, DataLog);
		public static bool IsDataType(Type hmiType) => Is(hmiType, DataType);
		public static bool IsDevice(Type hmiType) => Is(hmiType, Device);
		public static bool IsEnum(Type hmiType) => Is(hmiType, Enum);
		public static bool IsFolder(Type hmiType) => Is(hmiType, Folder);
		public static bool IsHmiBlob(Type hmiType) => Is(hmiType, HmiBlobType);
		public static bool IsImageList(Type hmiType) => Is(hmiType, ImageList);
		/// <summary>
		/// Declared as an extension method, so it can also be called as
		/// someType.IsMultiplexEntry().
		/// </summary>
		public static bool IsMultiplexEntry(this Type hmiType) => Is(hmiType, MultiplexEntry);
		public static bool IsPopupScreen(Type hmiType) => Is(hmiType, PopupScreenType);
		public static bool IsProject(Type hmiType) => Is(hmiType, Project);
		public static bool IsRecipeEntry(Type hmiType) => Is(hmiType, RecipeEntry);
		public static bool IsReportRuntime(Type hmiType) => Is(hmiType, ReportRuntime);
		public static bool IsReportsView(Type hmiType) => Is(hmiType, ReportsViewType);
		public static bool IsScreen(Type hmiType) => Is(hmiType, Screen);
		public static bool IsScreenItem(Type hmiType) => Is(hmiType, ScreenItem);
		public static bool IsScreenItemSoftkey(Type hmiType) => Is(hmiType, ScreenItemSoftkeyType);
		/// <summary>
		/// Also an extension method, callable as someType.IsStructure().
		/// </summary>
		public static bool IsStructure(this Type hmiType) => Is(hmiType, Structure);
		public static bool IsStructureEntry(Type hmiType) => Is(hmiType, StructureEntry);
		public static bool IsSymbol(Type hmiType) => Is(hmiType, Symbol);
		public static bool IsSystemMessage(Type hmiType) => Is(hmiType, SystemMessage);
		public static bool IsTableColumn(Type hmiType) => Is(hmiType, TableColumn);
		public static bool IsTag(Type hmiType) => Is(hmiType, Tag);
		public static bool IsTextImage(Type hmiType) => Is(hmiType, TextImage);
		public static bool IsTextImageRange(Type hmiType) => Is(hmiType, TextImageRange);
		public static bool IsTextList(Type hmiType) => Is(hmiType, TextList);
		public static bool IsTextObject(Type hmiType) => Is(hmiType, TextObject);
		public static bool IsUITextObject(Type hmiType) => Is(hmiType, UITextObject);
		public static bool IsWebReportsView(Type hmiType) => Is(hmiType, WebReportsViewType);
		public static bool IsXYCurve(Type hmiType) => Is(hmiType, XYCurve);
		/// <summary>
		/// Like every check here, this resolves its base type on each call, so it follows whatever
		/// RegisterType last stored under that name.
		/// </summary>
		public static bool IsYValueAxis(Type hmiType) => Is(hmiType, YValueAxis);
	}
}
