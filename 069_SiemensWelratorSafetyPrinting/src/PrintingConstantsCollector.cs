using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Hat die Funktion zur Überprüfung des einen Inhalts "Nutzerkonstanten verwenden" für   //     die Hauptsicherheitsprogramm (F-Source-Editor) und FB/DB (F-System-Editor).
	public class PrintingConstantsCollector
	{
		// Summary:
		//     Die Implementation zur Überprüfung des Hauptsicherheitsprogramms.
		//
		// Parameters:
		//   failsafeObjectFactory:
		//     Eine Fabrik zum Erstellen von Objekten.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird zurückgegeben, wenn ein Argument auf Null ist.
		public PrintingConstantsCollector(IFailsafeObjectFactory failsafeObjectFactory)
		{
			// Rejecting a null factory here means every later tag table lookup can assume the
			// factory exists.
			m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
		}

		// Summary:
		//     Findet hart codierte Konstanten im FbBlock.
		//
		// Parameters:
		//   fCpu:
		//     Die CPU.
		//
		// Returns:
		//     Alle gefundene Tags, die mit den Bausteinnamen vorkamen.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird zurückgegeben, wenn ein Argument auf Null ist.
		public IEnumerable<ConstantData> LocateUsedConstantsInFCpu(IFCpu fCpu)
		{
			// The check must come before fCpu.FailsafeProgram is read, so a null CPU gives a named
			// ArgumentNullException and not a NullReferenceException.
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}
			return LocateConstantsUsedInFailsafeProgram(fCpu.FailsafeProgram.UsedFBlocks);
		}

		// Summary:
		//     Findet hart codierte Konstanten in F-Blöcken.
		//
		// Parameters:
		//   blocks:
		//     Fehlersicheren OsmBlock-Sammlung.
		//
		// Returns:
		//     Liste der Konstanten Daten
		private IEnumerable<ConstantData> LocateConstantsUsedInFailsafeProgram(IEnumerable<IOfflineBlockBase> blocks)
		{
			// Starting from an empty list makes a program with no used blocks return an empty
			// sequence, not null.
			IEnumerable<ConstantData> constants = new List<ConstantData>();
			foreach (IOfflineBlockBase offlineBlockBase in blocks)
			{
				IEnumerable<ConstantData> second = LocateConstantsUsedInBlock(offlineBlockBase);
				// Concat only chains the sequences lazily; the work is done when the result is
				// enumerated.
				constants = constants.Concat(second);
			}
			// Distinct removes a constant that several blocks use, relying on the equality that
			// ConstantData defines.
			constants = constants.Distinct();
			return constants;
		}

		// Summary:
		//     Findet Verweise von Tag-Tabellen mit reservierten Konstanten verwendet, um den Namen   //     des Tags in den Tabellen in einem Baustein zu überprüfen.
		//
		// Parameters:
		//   block:
		//     Ein Baustein.
		//
		// Returns:
		//     Eine Reihe von Tabellen.
		private IEnumerable<ConstantData> LocateConstantsUsedInBlock(IOfflineBlockBase block)
		{
			IList<ConstantData> list = new List<ConstantData>();
			// The ident manager is disposed when the using block ends, so all idents are read and
			// copied into the list before that point.
			using (IFailsafeIdentManager failsafeIdentManager = block.RegisterIdentManager(false))
			{
				// Idents with a null or empty name are dropped before the cast, so every
				// ConstantData gets a named constant.
				IEnumerable<IGlobalConstant> enumerable = failsafeIdentManager.IdentManager.GetIdentsByType(typeof(IConstant), true, IdentSearchMode.ConstantsOnly).Where(delegate (IIdent t)
				{
					string name = t.Name;
					return !string.IsNullOrEmpty(name);
				}).OfType<IGlobalConstant>();
				if (enumerable.Any<IGlobalConstant>())
				{
					foreach (IGlobalConstant val in enumerable)
					{
						// One tag table object is created from the factory for each constant
						// found.
						ITagtable tagtable = GetTagtable(val);
						list.Add(new ConstantData(val, tagtable));
					}
				}
			}
			return list;
		}

		// Summary:
		//     Fakultativ das Tag mit Konstant-Tags in einer Tabelle zu finden.
		//
		// Parameters:
		//   globalConstant:
		//     Eine globalConstant.
		//
		// Returns:
		//     Das Tag in einer Tabelle.
		private ITagtable GetTagtable(IGlobalConstant globalConstant)
		{
			return m_FailsafeObjectFactory.Create<ITagtable>(globalConstant.GetTagConstant().TagTable);
		}

		private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
	}
}
