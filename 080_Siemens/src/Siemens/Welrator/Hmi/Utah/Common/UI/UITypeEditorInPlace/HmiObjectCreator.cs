using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
/// <summary>
/// Creates project objects and collects the init data and filters declared for them on the
/// ApplicableTypes attribute.
/// </summary>
internal static class HmiObjectCreator
{
    /// <summary>
    /// Creates the HmiObject identified by typeToCreate that lives in parentHandle
    /// </summary>
    /// <param name="selector">The selector containing all relevant filter information.</param>
    public static IHmiObject Create(
       Type typeToCreate,
       HmiObjectHandle parentHandle,
       Hashtable initData,
       string propertyName,
       IInitData selectedObject,
       IContext context,
       IHmiObjectMemberSelector selector)
    {
        // Returns null for a null type, an empty parent handle, a null context, a missing manager
        // host, or no object collection for the type.
        if ((null != typeToCreate) && (HmiObjectHandle.Empty != parentHandle) && context != null)
        {
            if (context.GetService(typeof(IManagerHost)) is IManagerHost managerHost)
            {
                IHmiObjects contents = managerHost[typeToCreate];
                if (contents != null)
                {
                    // This is either the caller's initData with the object's entries merged in, or
                    // the object's own dictionary.
                    System.Collections.IDictionary data = QueryObjectForInitData(selectedObject, typeToCreate, propertyName, selector, initData);
                    return contents.CreateHmiObject(parentHandle, string.Empty, data);
                }
            }
        }

        return null;
    }

    //
    // Summary:
    //     Retrieves the init data declared for the selected type on the property of the type context.
    //
    // Parameters:
    //   selectedItemType:
    //     The target type of the object (the type of object needed by the property.).
    //
    //   typeContext:
    //     The type context of the property.
    //
    // Returns:
    //     The init data, or null if no type context is given.
    public static Hashtable RetrieveIniData(Type selectedItemType, ITypeDescriptorContext typeContext)
    {
        if (typeContext != null && (null != selectedItemType))
        {
            return RetrieveIniData(typeContext.PropertyDescriptor.ComponentType, selectedItemType,
                typeContext.PropertyDescriptor.Name);
        }
        return null;
    }

    /// <summary>
    /// Looks up the first member named propertyName on the first type. It uses the first
    /// ApplicableTypes attribute whose first entry in Types equals the second type. Never returns
    /// null; with no match the table is empty.
    /// </summary>
    public static Hashtable RetrieveIniData(Type selectedItemType, Type targetType, string propertyName)
    {
        Hashtable hashtable = new Hashtable();
        if (null != selectedItemType && propertyName != null)
        {
            MemberInfo[] member = selectedItemType.GetMember(propertyName);
            // GetMember may return several overloads. Only the first one is checked.
            if (member != null && member.Length != 0)
            {
                ApplicableTypes[] applicableTypesAttributes = (ApplicableTypes[])Attribute.GetCustomAttributes(member[0], typeof(ApplicableTypes));
                if (applicableTypesAttributes != null)
                {
                    foreach (ApplicableTypes applicableTypes in applicableTypesAttributes)
                    {
                        // Only the first entry of Types is compared. Later entries never match.
                        if (applicableTypes.Types[0] == targetType)
                        {
                            // The attribute gives the init data as one ';'-separated list of
                            // alternating keys and values, as it gives its types.
                            SetStringsIntoTable(applicableTypes.InitData?.Split(';'), hashtable);
                            break;
                        }
                    }
                }
            }
        }
        return hashtable;
    }

    //
    // Summary:
    //     Retrieves the initial filter declared for the selected type on the property of the type context.
    //
    // Parameters:
    //   selectedItemType:
    //     The target type of the object (the type of object needed by the property.).
    //
    //   typeContext:
    //     The type context of the property.
    //
    // Returns:
    //     The initial filter, or null if no type context is given.
    public static string RetrieveInitialFilter(Type selectedItemType, ITypeDescriptorContext typeContext)
    {
        if (typeContext != null && (null != selectedItemType))
        {
            return RetrieveFilter(typeContext.PropertyDescriptor.ComponentType, selectedItemType,
                typeContext.PropertyDescriptor.Name);
        }
        return null;
    }

    /// <summary>
    /// Asks the object to give some data which is merged into the initData hashtable.
    /// </summary>
    /// <param name="selector">The selector containing all relevant filter information.</param>
    private static System.Collections.IDictionary QueryObjectForInitData(IInitData selectedObject, Type typeToCreate,
        string propertyName, IHmiObjectMemberSelector selector, System.Collections.IDictionary initData)
    {
        if (selectedObject != null && (null != typeToCreate) && propertyName != null)
        {
            System.Collections.IDictionary dictionary = selectedObject.InitData(typeToCreate, propertyName,
                    (selector != null) ? selector.FilterString : null);
            if (dictionary != null && dictionary.Count > 0)
            {
                // The object's values overwrite equal keys, so they take priority over attribute
                // data. The caller's table is modified in place.
                if (initData == null)
                {
                    return dictionary;
                }
                foreach (DictionaryEntry dictionaryEntry in dictionary)
                {
                    if (!initData.Contains(dictionaryEntry.Key))
                    {
                        initData.Add(dictionaryEntry.Key, dictionaryEntry.Value);
                    }
                    else
                    {
                        initData[dictionaryEntry.Key] = dictionaryEntry.Value;
                    }
                }
            }
        }
        // Returned as passed in, possibly null, when the object supplies nothing.
        return initData;
    }

    /// <summary>
    /// Strings alternate key and value: ["Name", "A", "Size", "2"] gives Name=A, Size=2. An odd
    /// count adds nothing. A repeated key makes Hashtable.Add throw.
    /// </summary>
    private static void SetStringsIntoTable(string[] initDataStrings, Hashtable initData)
    {
        if (initDataStrings != null && initData != null && initDataStrings.Length % 2 == 0)
        {
            for (int i = 0; i < initDataStrings.Length; i += 2)
            {
                if (i + 1 <= initDataStrings.Length)
                {
                    initData.Add(initDataStrings[i], initDataStrings[i + 1]);
                }
            }
        }
    }

    private static string RetrieveFilter(Type selectedItemType, Type targetType, string propertyName)
    {
        // Returns an empty string, not null, when nothing matches.
        string filter = string.Empty;

        if (null != selectedItemType && propertyName != null)
        {
            MemberInfo[] member = selectedItemType.GetMember(propertyName);
            if (member != null && member.Length != 0)
            {
                ApplicableTypes[] applicableTypesAttributes = (ApplicableTypes[])Attribute.GetCustomAttributes(member[0], typeof(ApplicableTypes));
                if (applicableTypesAttributes != null)
                {
                    foreach (ApplicableTypes applicableTypes in applicableTypesAttributes)
                    {
                        if (applicableTypes.Types[0] == targetType)
                        {
                            filter = applicableTypes.InitialFilter;
                            break;
                        }
                    }
                }
            }
        }

        return filter;
    }
}
