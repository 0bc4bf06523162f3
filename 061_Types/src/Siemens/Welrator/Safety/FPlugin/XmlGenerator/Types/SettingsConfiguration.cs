/*
 * Describes a settings enum by its type name and the assembly file that declares it. It turns that
 * enum into command ids or a listing of member names grouped by category. GetSettingsCommandIds
 * and GetSettingsStructure both resolve the enum through GetEnumType, which loads
 * InterfaceAssembly and picks the type whose simple name equals EnumName. Command ids take the
 * form EnumName.Member. The structure groups member names by their Category attribute and sorts
 * each list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types
{
  public class SettingsConfiguration
  {
    public string EnumName { get; }
    public string InterfaceAssembly { get; }
    public string RessourceEntry { get; }
    public string MenuEntry { get; }

    public bool RequiresCommandObjects { get; }
    public string CommandBehaviour { get; }

    public SettingsConfiguration( string enumName,
                                  string interfaceAssembly,
                                  string ressourceEntry,
                                  string menuEntry, 
                                  bool requiresCommandObjects,
                                  string commandBehaviour )
    {
      EnumName = enumName;
      InterfaceAssembly = interfaceAssembly;
      RessourceEntry = ressourceEntry;
      MenuEntry = menuEntry;
      RequiresCommandObjects = requiresCommandObjects;
      CommandBehaviour = commandBehaviour;
    }

    public List<string> GetSettingsCommandIds()
    {
      List<string> commandIds = new List<string>();
      Type enumType = GetEnumType();
      
      if( enumType != null )
      {
        // Example: EnumName "DevelopmentSettings" with members A and B gives
        // "DevelopmentSettings.A" and "DevelopmentSettings.B", in the order Enum.GetValues returns
        // them, which is by underlying value.
        commandIds.AddRange( Enum.GetValues( enumType ).Cast<object>().Select( enumValue => string.Format( "{0}.{1}", EnumName, enumValue ) ) );
      }

      return commandIds;
    }

    Type GetEnumType()
    {
      // Matches on the simple name only, ignoring namespace. Single throws if no type, or more
      // than one type, has that name. The assembly path is loaded on every call.
      return Assembly.LoadFrom( InterfaceAssembly ).GetTypes()
        .Single( t => t.Name == EnumName );
    }

    public SortedDictionary<string, List<string>> GetSettingsStructure( out List<string> withoutCategory )
    {
      withoutCategory = new List<string>();
      SortedDictionary<string, List<string>> categorizedSettings = new SortedDictionary<string, List<string>>();
      Type enumType = GetEnumType();

      if( enumType != null )
      {
        // An enum's public static fields are its members. The Static flag excludes the instance
        // field that holds the underlying value.
        FieldInfo[] fieldInfoArray = enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);

        foreach (var field in fieldInfoArray)
        {
          // Passing null works because the fields are static. ToString on the boxed value gives
          // the member name.
          object value = field.GetValue( null );

          var categoryAttribute = GetCategoryAttribute( field ); 

          if (categoryAttribute != null)
          {
            List<string> settingsList;
            // A category's list is created on first use. The SortedDictionary keeps category keys
            // in comparer order.
            if( !categorizedSettings.TryGetValue( categoryAttribute.Category, out settingsList ) )
            {
              settingsList = new List<string>();
              categorizedSettings.Add( categoryAttribute.Category, settingsList );
            }

            settingsList.Add( value.ToString() );
          }
          else
          {
            withoutCategory.Add( value.ToString() );
          }
        }
      }

      // Sorting here and below makes the output independent of declaration order.
      withoutCategory.Sort();

      foreach (var settings in categorizedSettings)
      {
        settings.Value.Sort();
      }

      return categorizedSettings;
    }

    private CategoryAttribute GetCategoryAttribute( FieldInfo fieldInfo )
    {
      // Returns null for a field without a Category attribute, which sends that member to
      // withoutCategory.
      return fieldInfo.GetCustomAttributes( typeof( CategoryAttribute ), true )
        .OfType< CategoryAttribute >()
        .SingleOrDefault();
    }
  }
}
