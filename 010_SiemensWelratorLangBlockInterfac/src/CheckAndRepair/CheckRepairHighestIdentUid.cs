/*
 * Compares the highest ident UId recorded in the root object's interface version data with the
 * highest UId actually in use, gathered from value constants and, outside instance DBs, from
 * structural constants and named value type usages. CheckRepair collects the used UIds into one
 * set, takes its maximum and reports a mismatch only when the recorded value is lower; with repair
 * enabled it raises the recorded value to that maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	/// <summary>
	/// Checks and repairs the integrity of <see cref="IInterfaceVersionData.HighestIdentUId"/>.
	/// </summary>
	internal class CheckRepairHighestIdentUid
	{
		/// <summary>
		/// Never null; receives every detected mismatch, whether or not the call repairs it.
		/// </summary>
		private readonly IConsistencyLogger m_Logger;



		/// <summary>
		/// Initializes a new instance of the <see cref="CheckRepairHighestIdentUid"/> class.
		/// </summary>
		/// <param name="logger">The consistency logger.</param>
		/// <exception cref="ArgumentNullException"><c>null</c> is passed as <paramref name="logger"/>.</exception>
		public CheckRepairHighestIdentUid( IConsistencyLogger logger )
		{
			m_Logger = logger ?? throw new ArgumentNullException( "logger" );
		}



		public bool CheckRepair( IDeclaration declaration, bool repair )
		{
			if( declaration == null )
			{
				throw new ArgumentNullException( "declaration" );
			}

			IStorageManager storageManager = declaration.StorageManager;

			// An empty set returns true at once, so the root data is not read at all.
			HashSet<int> usedUids = CollectUsedUids( storageManager, declaration.IsInstanceDB );
			if( usedUids.Count == 0 )
			{
				return true;
			}

			// Sorting descending and taking the first element yields the maximum, e.g. {4, 9, 2}
			// gives 9.
			int highestUsedUid = usedUids.OrderByDescending( a => a ).ToArray()[0];

			IInterfaceVersionData rootData = storageManager.RealRootObject.GetAttributeSet<IInterfaceVersionData>();
			int highestIdentUid = rootData.HighestIdentUId;

			// A recorded value above the used maximum is accepted, e.g. used 9 with recorded 12
			// returns true; only a lower recorded value counts as an error.
			if( highestUsedUid <= highestIdentUid )
			{
				return true;
			}

			// Logged before repairing, so repair mode also reports the mismatch.
			m_Logger.LogIncorrectHighestIdentUid( highestUsedUid, highestIdentUid );

			if( repair )
			{
				// After a repair the result is true; false comes only from an unrepaired mismatch.
				rootData.HighestIdentUId = highestUsedUid;
				return true;
			}

			return false;
		}

		private static HashSet<int> CollectUsedUids( IStorageManager storageManager, bool isInstanceDb )
		{
			var usedUids = new HashSet<int>();

			// Value constants
			CollectUidsUsedByValueConstants( storageManager.ValuePartManager, usedUids );

			// Instance DBs contribute only value constant UIds.
			if( !isInstanceDb )
			{
				// StructuralConstants (no constants in instance DBs)
				CollectUidsUsedByStructuralConstants( storageManager.StructuralConstantManager, usedUids );

				// UDT etc. (no UDT etc. in instance DBs)
				CollectUidsUsedByNamedValueTypes( storageManager.NamedValueTypeManager, usedUids );
			}

			return usedUids;
		}

		private static void CollectUidsUsedByNamedValueTypes(
			INamedValueTypeManager namedValueTypeManager,
			HashSet<int> usedUids )
		{
			foreach( INamedValueTypeInstance namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances )
			{
				foreach( KeyValuePair<MemberID, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> keyValuePair in namedValueTypeInstance.Usages )
				{
					usedUids.Add( keyValuePair.Value.UId );
				}
			}
		}

		private static void CollectUidsUsedByStructuralConstants(
			IStructuralConstantManager structuralConstantManager,
			HashSet<int> usedUids )
		{
			foreach( IStructuralConstant structuralConstant in structuralConstantManager.Constants )
			{
				foreach( StructuralConstant.Usage usage in structuralConstant.Usages )
				{
					usedUids.Add( usage.UId );
				}
			}
		}

		private static void CollectUidsUsedByValueConstants(
			IValuePartManager valuePartManager,
			HashSet<int> usedUids )
		{
			// createIfNotExists is false so checking never creates the part; a missing part adds
			// no UIds.
			ValuesExtensionPart valuesPart = valuePartManager.GetPart( createIfNotExists: false );
			if( valuesPart == null )
			{
				return;
			}

			// Only the keys are taken as UIds; the paired values are ignored.
			foreach( KeyValuePair<int, int> usage in valuesPart.GetUsedXRefLocations() )
			{
				usedUids.Add( usage.Key );
			}
		}
	}
}
