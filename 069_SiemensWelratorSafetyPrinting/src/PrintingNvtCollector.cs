using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Linq;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Implementierung der Suche für die verwendeten Systemklassen sowie für die ausdrucksbaren   //     Systemklassen.
	public class PrintingNvtCollector
	{
		// Summary:
		//     Implementierung zur Suche nach den verwendeten Systemklassen, sowie auch der ausdruckbaren   //     Systemklassen.
		//
		// Parameters:
		//   factoryWrapper:
		//     Der wrapper.
		//
		//   failsafeNvtCollector:
		//     Instanz FailsafeNvtCollector.
		//
		//   workingContext:
		//     Die Widget-Technologie.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Rückgabe, wenn failsafeNvtCollector einen Null bekommt.
		//
		//   System.ArgumentNullException:
		//     Wird zurückgegeben, wenn workingContext einen Null bekommt.
		public PrintingNvtCollector(IFailsafeNvtCollector failsafeNvtCollector, IWorkingContext workingContext, IDomainEntityAccessWrapper factoryWrapper = null)
		{
			// Both result lists are filled only once, by GetNvts; after that the getters return
			// the same cached lists.
			m_AllUsedSystemNvts = new List<SystemNvtData>();
			m_AllUsedUserNvts = new List<FailsafeNvtData>();
			m_GotNvts = false;
			m_FailsafeNvtCollector = (failsafeNvtCollector ?? throw new ArgumentNullException("failsafeNvtCollector"));
			m_WorkingContext = (workingContext ?? throw new ArgumentNullException("workingContext"));
			if (factoryWrapper == null)
			{
				// When no wrapper is passed, the default DomainEntitiyAccessWrapper is used.
				factoryWrapper = new DomainEntitiyAccessWrapper();
			}
			m_FactoryWrapper = factoryWrapper;
		}

		// Summary:
		//     Bereitstellung von Methoden, um Zugriff auf die FailsafeDevSetting-Instanz über   //     WorkingContext zu bekommen.
		private IFailsafeDevSetting DevSetting
		{
			get
			{
				// The developer settings DLC is loaded again on every access. A failed cast gives
				// null here.
				return m_WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch) as IFailsafeDevSetting;
			}
		}

		// Summary:
		//     Sucht nach ausdruckbaren Systemklasse in allen verwendeten Systemklassen, und gibt   //     die Liste von ausdruckbaren Systemklassen zurück.
		//
		// Parameters:
		//   fBlock:
		//     Leerer F-Baustein.
		//
		// Returns:
		//     Die Liste der ausdruckbaren Systemklassen.
		public IEnumerable<FailsafeNvtData> GetUsedNvts(IFBlock fBlock)
		{
			// This is not cached, unlike the CPU-wide lists, so every call queries the collector
			// again.
			IEnumerable<FailsafeNvtData> allNvts = m_FailsafeNvtCollector.GetAllUsedNvts(fBlock);
			return FilterDuplicateNvts(allNvts);
		}

		// Summary:
		//     Suchen Sie die benutzerdefinierten Systemklasse in allen verwendeten Systemklassen,   //     und gibt die Liste von den benutzerdefinierten Systemklassen zurück.
		//
		// Parameters:
		//   fCpu:
		//     Leerer F-plc-Programm.
		//
		// Returns:
		//     Die Liste der benutzerdefinierten Systemklassen.
		public IEnumerable<FailsafeNvtData> GetUsedUserNvts(IFCpu fCpu)
		{
			// The fCpu argument is used only on the first call. Later calls return the lists built
			// for the first CPU, even when another CPU is passed.
			if (!m_GotNvts)
			{
				GetNvts(fCpu);
			}
			return m_AllUsedUserNvts;
		}

		// Summary:
		//     Sucht nach der Systemklasse in allen verwendeten Systemklassen.
		//
		// Parameters:
		//   fCpu:
		//     Leerer F-plc-Programm.
		//
		// Returns:
		//     Die Liste der Systemklassen.
		public IEnumerable<SystemNvtData> GetUsedSystemNvts(IFCpu fCpu)
		{
			if (!m_GotNvts)
			{
				GetNvts(fCpu);
			}
			return m_AllUsedSystemNvts;
		}

		// Summary:
		//     Sucht alle Systemklassen, die in F-CPU.
		//
		// Parameters:
		//   fCpu:
		//     Leere FCPU.
		private void GetNvts(IFCpu fCpu)
		{
			// Duplicates are removed by type first, so each type is resolved and added at most
			// once.
			IEnumerable<FailsafeNvtData> allNvts = FilterDuplicateNvts(m_FailsafeNvtCollector.GetAllUsedNvts(fCpu));
			ISystemLibraryElementsResolver systemLibraryElementsResolver = m_FactoryWrapper.GetSystemLibraryElementsResolver(fCpu, m_WorkingContext);
			ISystemLibraryElement version;
			foreach (FailsafeNvtData failsafeNvtData in allNvts)
			{
				// A type that the system library can resolve counts as a system type and is
				// printed with its library version. Any other type counts as a user type.
				if (systemLibraryElementsResolver.TryResolveSystemLibraryElement<INamedValueType>(failsafeNvtData.Type, out version))
				{
					SystemNvtData item = new SystemNvtData(((Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel.ISystemLibraryElementInternal)version).Versions.First().VersionString, failsafeNvtData.Type);
					m_AllUsedSystemNvts.Add(item);
				}
				else
				{
					m_AllUsedUserNvts.Add(failsafeNvtData);
					bool emulateNvtPrinting = IsDeveloperSettingActive(DevelopmentSettings.EmulateNvtPrintingEnabled);
					if (emulateNvtPrinting)
					{
						// With the emulation setting active, each user type is also listed as a
						// system type with a placeholder version, so that section can be shown
						// without real system types.
						m_AllUsedSystemNvts.Add(new SystemNvtData("V1.1 (TestDummy)", failsafeNvtData.Type));
					}
				}
			}
			// The flag is set only after the loop ends, so if resolving throws, the next call runs
			// GetNvts again on top of the lists already partly filled.
			m_GotNvts = true;
		}

		// Summary:
		//     Gets value indicating whether the passed <see cref="T:Siemens.Welrator.Safety.Interface.DevelopmentSettings" /> is active.
		//
		// Parameters:
		//   developmentSettings:
		//     Developer setting to be checked.
		//
		// Returns:
		//     true in case setting is active false otherwise.
		protected virtual bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings)
		{
			// This is virtual so derived classes can answer without loading the DLC.
			return DevSetting.IsDeveloperSettingActive(developmentSettings);
		}

		// Summary:
		//     Bearbeitet eine NvtListe und entfernt doppelte Einträge.
		//
		// Parameters:
		//   allNvts:
		//     Eine Liste von Nvt.
		//
		// Returns:
		//     Bearbeitete nvt Liste.
		private IEnumerable<FailsafeNvtData> FilterDuplicateNvts(IEnumerable<FailsafeNvtData> allNvts)
		{
			// Grouping keeps the first entry of each Type in the order first seen. For example, A,
			// B, A gives A, B.
			return from nvt in allNvts
				   group nvt by nvt.Type into nvtGroup
				   select nvtGroup.First<FailsafeNvtData>();
		}

		private bool m_GotNvts;

		private readonly IList<SystemNvtData> m_AllUsedSystemNvts;

		private readonly IList<FailsafeNvtData> m_AllUsedUserNvts;

		private readonly IFailsafeNvtCollector m_FailsafeNvtCollector;

		private readonly IWorkingContext m_WorkingContext;

		private readonly IDomainEntityAccessWrapper m_FactoryWrapper;
	}
}
