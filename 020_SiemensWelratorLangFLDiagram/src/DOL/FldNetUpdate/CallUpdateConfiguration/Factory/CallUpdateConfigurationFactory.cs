/*
 * Builds the call-update settings for a network as one container holding one configuration each
 * for the Part, CREF and LREF consumers, derived from four caller flags. Part and CREF pass
 * forceUpdate, updateInstanceDB and deleteActualValues straight through. LREF applies its own rule
 * based on the library-lock flag. Every entry sets AutoDelete to false and
 * ProcessCallUpdateRequest to true.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Factory
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;

  internal static class CallUpdateConfigurationFactory
  {
    public static ICallUpdateConfigurationContainer GetCallUpdateConfigurationContainer(
      bool forceUpdate,
      bool updateInstanceDB, 
      bool deleteActualValues,
      bool isLockedInstanceOfLibraryUserType)
    {

      // AddConfiguration replaces any existing entry for a consumer, so the three calls below
      // leave exactly three entries. Lookups for any other consumer fall back to the Part entry.
      var container = new CallUpdateConfigurationContainer();

      AddConfigurationForPart(
        container,
        forceUpdate,
        updateInstanceDB,
        deleteActualValues);

      AddConfigurationForCREF(
        container,
        forceUpdate,
        updateInstanceDB,
        deleteActualValues);

      // Only the LREF configuration depends on isLockedInstanceOfLibraryUserType.
      AddConfigurationForLREF(
        container,
        forceUpdate,
        updateInstanceDB,
        deleteActualValues,
        isLockedInstanceOfLibraryUserType);

      return container;
    }

    private static void AddConfigurationForPart(
      CallUpdateConfigurationContainer container, 
      bool forceUpdate, 
      bool updateInstanceDB,
      bool deleteActualValues)
    {
      container.AddConfiguration(ConfigurationConsumer.Part
        ,new CallUpdateConfiguration {
          AutoDelete = false,
          DeleteActualValues = deleteActualValues,
          Force = forceUpdate,
          UpdateInstanceDB = updateInstanceDB,
          ProcessCallUpdateRequest = true,
          AddActualValues = true,
          ModifyTemplateValuesDisplayedToTheUser = true,
        });
    }

    private static void AddConfigurationForLREF(
      CallUpdateConfigurationContainer container, 
      bool forceUpdate, 
      bool updateInstanceDB, 
      bool deleteActualValues,
      bool isLockedInstanceOfLibraryUserType)
    {
      // By default LREF forces the update and deletes, adds and modifies values no matter what
      // forceUpdate or deleteActualValues the caller passed. Only updateInstanceDB is taken from
      // the caller.
      var autoDelete = false;
      var addActualValues = true;
      var modifyTemplateValues = true;
      var force = true;
      var deleteValues = true;

      // For example, locked=true with forceUpdate=false turns deleteValues, addActualValues,
      // modifyTemplateValues and force all to false. Locked=true with forceUpdate=true, or any
      // unlocked case, keeps all four true.
      if (isLockedInstanceOfLibraryUserType && !forceUpdate)
      {
        deleteValues = false;
        addActualValues = false;
        modifyTemplateValues = false;
        force = false;
      }

      container.AddConfiguration(ConfigurationConsumer.LREF
        , new CallUpdateConfiguration()
        {
          AutoDelete = autoDelete,
          DeleteActualValues = deleteValues,
          Force = force,
          UpdateInstanceDB = updateInstanceDB,
          ProcessCallUpdateRequest = true,
          AddActualValues = addActualValues,
          ModifyTemplateValuesDisplayedToTheUser = modifyTemplateValues
        });
    }

    private static void AddConfigurationForCREF(
      CallUpdateConfigurationContainer container, 
      bool forceUpdate, 
      bool updateInstanceDB,
      bool deleteActualValues)
    {
      container.AddConfiguration(ConfigurationConsumer.CREF
        , new CallUpdateConfiguration()
        {
          AutoDelete = false,
          Force = forceUpdate,
          DeleteActualValues = deleteActualValues,
          UpdateInstanceDB = updateInstanceDB,
          ProcessCallUpdateRequest = true,
          AddActualValues = true,
          ModifyTemplateValuesDisplayedToTheUser = true
        });
    }
  }
}
