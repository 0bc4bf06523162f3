/*
 * Caches the selectable controller head modules for a shared device item as name/id pairs and
 * rebuilds the list lazily. The PossibleValues getter rebuilds it in three cases: no list exists
 * yet, Invalidate has cleared the valid flag, or the current culture's language differs from the
 * last one seen. BuildPossibleValues queries a CollectAssignedControllers service built from the
 * repository provider and sets the valid flag again. The list always ends with an "outside of
 * project" entry.
 */
using System;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Provider;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Flyweight
{
   internal sealed class AdapterFlyweight : IAdapterFlyweight
   {
      private ICoreObject m_PassedObject;
      private readonly IIntegratedSharedDeviceRepositoryProvider m_RepositoryProvider;
      private List<NamedValue> m_PossibleValues;
      /// <summary>
      /// Holds the last seen three-letter language name of the current culture, in upper case.
      /// </summary>
      private String m_Language = string.Empty;
      /// <summary>
      /// False after Invalidate, until the next rebuild sets it back to true.
      /// </summary>
      private Boolean m_Valid = true;

      public List<NamedValue> PossibleValues
      {
         get
         {
            // LanguageChanged runs only if the first two checks are false, and it stores the new
            // language. For example, if the list is invalid and the language has changed from DEU
            // to ENU, the first read rebuilds without recording ENU. The next read then sees the
            // change and rebuilds a second time.
            if( m_PossibleValues == null || !m_Valid || LanguageChanged )
            {
               m_PossibleValues = BuildPossibleValues();
            }
            return m_PossibleValues;
         }
      }

      public IHwcnBasicsFacade Facade
      {
         get;
      }

      private Boolean LanguageChanged
      {
         get
         {
            // Upper-cased with the current culture, for example "deu" becomes "DEU", to match the
            // value stored by the constructor.
            String currentLanguage = CultureInfo.CurrentCulture.ThreeLetterISOLanguageName.ToUpper( CultureInfo.CurrentCulture );
            if( currentLanguage == m_Language )
            {
               return false;
            }

            m_Language = currentLanguage;
            return true;
         }
      }

      public AdapterFlyweight( ICoreObject passedObject, IIntegratedSharedDeviceRepositoryProvider repositoryProvider )
      {
         m_RepositoryProvider = repositoryProvider ?? throw new ArgumentNullException( nameof( repositoryProvider ) );
         m_PassedObject = passedObject ?? throw new ArgumentNullException( nameof( passedObject ) );
         Facade = m_PassedObject.LoadHwcnBasicsFacadeDlc();

         // Set at construction so that the first read of PossibleValues does not count as a
         // language change.
         m_Language = Thread.CurrentThread.CurrentCulture.ThreeLetterISOLanguageName.ToUpper( Thread.CurrentThread.CurrentCulture );
      }

      private List<NamedValue> BuildPossibleValues()
      {
         IList<IControllerHeadmodule> availableHeadmodules = GetNameCollectorService().Collect( m_PassedObject.Id.ToString() );
         // Entries flagged EsObjectOnly are dropped; ?. keeps a null collector result null, so the
         // empty-case branch below applies.
         availableHeadmodules = availableHeadmodules?.Where( a => !a.EsObjectOnly ).ToList();
         List<NamedValue> possibleValues = new List<NamedValue>();
         if( availableHeadmodules == null || !availableHeadmodules.Any() )
         {
            // When no head module remains, one entry with the unknown-access text and a null value
            // is added instead.
            possibleValues.Add( new NamedValue( AccessNotAssigned, null ) );
         }
         else
         {
            foreach( IControllerHeadmodule headmodule in availableHeadmodules )
            {
               possibleValues.Add( new NamedValue( headmodule.Name, ObjectId.Parse( headmodule.IODeviceConnectorId ) ) );
            }
         }
         // ObjectId.Null separates this entry from the null value of the unknown-access entry.
         possibleValues.Add( new NamedValue( OutsideOfProject, ObjectId.Null ) );

         m_Valid = true;
         return possibleValues;
      }

      private ICollectAssignedControllers GetNameCollectorService()
      {
         // A new collector is built from the provider's four repositories on every rebuild.
         return new CollectAssignedControllers(
            m_RepositoryProvider.DecentralHeadmoduleRepository,
            m_RepositoryProvider.DecentralInterfaceRepository,
            m_RepositoryProvider.IODeviceConnectorRepository,
            m_RepositoryProvider.CPUHeadmoduleRepository );
      }


      private MultiLanguageString AccessNotAssigned
      {
         get
         {
            return SharedDevicePropertyAdapterHelper.AccessUnknown;
         }
      }

      private MultiLanguageString OutsideOfProject
      {
         get
         {
            return SharedDevicePropertyAdapterHelper.AccessOutsideOfProject;
         }
      }

      public void Invalidate()
      {
         // Only clears the flag; the list is rebuilt on the next PossibleValues read.
         m_Valid = false;
      }
   }
}
