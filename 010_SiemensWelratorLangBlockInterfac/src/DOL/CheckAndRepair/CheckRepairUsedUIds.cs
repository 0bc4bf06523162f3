/*
 * Checks that the unique IDs (UIds) used by an interface's constant values, structural constant
 * usages and named value type usages are unique, and that none exceeds the HighestIdentUId stored
 * in the root version data. It can repair both problems. CheckRepair first gathers all UIds into
 * one set and notes any collision. It then raises HighestIdentUId if needed and, on collision,
 * gives every usage a fresh UId. The repair keeps the ident manager's cross-reference locations in
 * line: new locations are added while reassigning, and the replaced UIds are collected per ident
 * and deleted at the end. Instance DBs are limited to constant values in both the check and the
 * repair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

#pragma warning disable FU58

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{

    internal class CheckRepairUsedUIds
    {
        private readonly IConsistencyLogger m_Logger;

        /// <summary>
        /// A logger is required because every finding is reported through it, whether or not repair
        /// is requested.
        /// </summary>
        public CheckRepairUsedUIds( IConsistencyLogger logger )
        {
            m_Logger = logger ?? throw new ArgumentNullException( nameof( logger ) );
        }

        /// <summary>
        /// Returns true when no UIds exist or everything is consistent. With repair false, any
        /// finding gives false; with repair true, both repairs report true. Example: UIds {3, 7,
        /// 12}, stored highest 10 and no collision logs 12 against 10 and returns the repair flag.
        /// </summary>
        public bool CheckRepair( IDeclaration declaration, bool repair )
        {
            if( declaration == null )
            {
                throw new ArgumentNullException( nameof( declaration ) );
            }

            IStorageManager storageManager = declaration.StorageManager;
            ( HashSet<int> usedUIds, bool areUIdsDuplicate ) = CollectUsedUIds( storageManager, declaration.IsInstanceDB );
            // The empty case also protects CheckRepairHighestIdentUId, whose First call would
            // throw on an empty sequence.
            if( usedUIds.Count == 0 )
            {
                return true;
            }

            // The highest-UId step runs before the duplicate repair, and &= keeps a false from
            // either step.
            bool consistencyOk = CheckRepairHighestIdentUId( storageManager, usedUIds, repair );

            if( areUIdsDuplicate )
            {
                consistencyOk &= RepairDuplicatedUIds( declaration, repair );
            }

            return consistencyOk;
        }

        /// <summary>
        /// Compares the largest used UId with the stored highest. A stored value equal to or above
        /// it passes, so gaps are allowed. Only a smaller stored value is logged and, when
        /// repairing, raised to the largest used UId.
        /// </summary>
        private bool CheckRepairHighestIdentUId( IStorageManager storageManager, HashSet<int> usedUIds, bool repair )
        {
            IInterfaceVersionData rootData = InterfaceModelHelper.GetRootData( storageManager.RealRootObject );
            int currentHighest = rootData.HighestIdentUId;
            int newHighest = usedUIds.OrderByDescending( a => a ).First();

            if( newHighest <= currentHighest )
            {
                return true;
            }

            m_Logger.LogIncorrectHighestIdentUId( newHighest, currentHighest );
            if( repair )
            {
                rootData.HighestIdentUId = newHighest;
            }

            return repair;
        }

        /// <summary>
        /// HashSet.Add returning false marks a UId already seen in any of the three sources, so
        /// collisions across sources count as well as those within one. Instance DBs return after
        /// the constant values and leave structural constants and named value types out.
        /// </summary>
        private static ( HashSet<int>, bool ) CollectUsedUIds( IStorageManager storageManager, bool isInstanceDb )
        {
            var usedUIds = new HashSet<int>();
            bool idsAreNotUnique = CollectUIdsUsedByValueConstants( storageManager.ValuePartManager, usedUIds );

            if( isInstanceDb )
            {
                return ( usedUIds, idsAreNotUnique );
            }

            idsAreNotUnique |= CollectUIdsUsedByStructuralConstants( storageManager.StructuralConstantManager, usedUIds );
            idsAreNotUnique |= CollectUIdsUsedByNamedValueTypes( storageManager.NamedValueTypeManager, usedUIds );

            return ( usedUIds, idsAreNotUnique );
        }

        private static bool CollectUIdsUsedByNamedValueTypes( INamedValueTypeManager namedValueTypeManager, HashSet<int> usedUIds )
        {
            bool idsAreNotUnique = false;
            foreach( INamedValueTypeInstance namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances )
            {
                foreach( KeyValuePair<MemberID, CrossRefLocation> usage in namedValueTypeInstance.Usages )
                {
                    idsAreNotUnique |= !usedUIds.Add( usage.Value.UId );
                }
            }
            return idsAreNotUnique;
        }

        private static bool CollectUIdsUsedByStructuralConstants( IStructuralConstantManager structuralConstantManager, HashSet<int> usedUIds )
        {
            bool idsAreNotUnique = false;
            foreach( var constant in structuralConstantManager.Constants )
            {
                foreach( var usage in constant.Usages )
                {
                    idsAreNotUnique |= !usedUIds.Add( usage.UId );
                }
            }
            return idsAreNotUnique;
        }

        private static bool CollectUIdsUsedByValueConstants( IValuePartManager valuePartManager, HashSet<int> usedUIds )
        {
            // Asked with createIfNotExists false, so a missing part yields null and contributes no
            // UIds and no collision.
            ValuesExtensionPart valuesPart = valuePartManager.GetPart( createIfNotExists: false );
            if( valuesPart == null )
            {
                return false;
            }

            bool idsAreNotUnique = false;

            foreach( (_, ConstantValue constantValue) in valuesPart.GetConstantValues() )
            {
                idsAreNotUnique |= !usedUIds.Add( constantValue.UID );
            }

            return idsAreNotUnique;
        }

        /// <summary>
        /// Logs the collision and, without repair, reports failure without changing anything. With
        /// repair, it gives a new UId to every usage, not only the colliding ones, going through
        /// the sources in the same order as CollectUsedUIds. All dirty XML parts are flushed while
        /// the ident manager is still registered.
        /// </summary>
        private bool RepairDuplicatedUIds( IDeclaration declaration, bool repair )
        {
            m_Logger.LogDuplicatedUIdsInInterface();
            if( !repair )
            {
                return false;
            }

            using( IIdentManagerWrapper identManager = declaration.RegisterIdentManager() )
            {
                // This dictionary contains for each ident the UIds of references to it that we want to delete. The
                // reason for deleting these references is that we are going to add new references, thereby assigning
                // different unique IDs. Our new references may not conflict with existing references, so we have to
                // delete existing references that conflict.
                var locationsToRemove = new Dictionary<IIdent, IList<int>>();
                AssignNewUIdsToConstantValues( declaration, identManager, locationsToRemove );

                if( declaration.IsInstanceDB )
                {
                    RemoveObsoleteLocationsFromIdents( locationsToRemove );
                }
                else
                {
                    AssignNewUIdsToStructuralConstants( declaration, identManager, locationsToRemove );
                    AssignNewUIdsToNamedValueTypes( declaration, identManager, locationsToRemove );

                    RemoveObsoleteLocationsFromIdents( locationsToRemove );

                    // The xml part usually becomes dirty when an ident reference is modified. Our manipulations
                    // don't change the xml of the interface but of the ident reference list. We need to mark the
                    // interface as dirty so that it will be overwritten.
                    (declaration.RootPart as IXmlPartBase).SetDirty( true );
                }

                declaration.FlushDirtyXmlParts();
            }

            return true;
        }

        private static void AssignNewUIdsToConstantValues( IDeclaration declaration,
            IIdentManagerWrapper identManager, IDictionary<IIdent, IList<int>> locationsToRemove )
        {
            ValuesExtensionPart valuesPart = declaration.StorageManager.ValuePartManager.GetPart( createIfNotExists: false );
            if( valuesPart == null )
            {
                return;
            }

            foreach( (_, ConstantValue constantValue) in valuesPart.GetConstantValues() )
            {
                // Every constant value gets a fresh UId. The ident's new location is added before
                // UpdateUId, so the old UId is still readable for the removal list.
                int newUId = declaration.AcquireNextFreeUid();

                IIdent ident = identManager.Get( constantValue.RefId, false );
                AddLocationToIdent( ident, newUId, constantValue.UID, CrossRefAccessKind.DcbConstValueUDT, locationsToRemove );

                constantValue.UpdateUId( newUId );
            }

            // Set dirty after the loop, even when there were no constant values, so the changed
            // UIds are written by the flush.
            valuesPart.SetDirty( true );
        }

        private static void AssignNewUIdsToStructuralConstants( IDeclaration declaration,
            IIdentManagerWrapper identManager, IDictionary<IIdent, IList<int>> locationsToRemove )
        {
            IStructuralConstantManager structuralConstantManager = declaration.StorageManager.StructuralConstantManager;

            foreach( var constant in structuralConstantManager.Constants )
            {
                IIdent ident = identManager.Get( constant.RefId, false );
                // The usages are copied before Clear empties the live collection; iterating the
                // copy lets each usage be re-added with its own path and a new UId.
                var oldUsages = new List<StructuralConstant.Usage>( constant.Usages );
                constant.Usages.Clear();

                foreach( var usage in oldUsages )
                {
                    int newUId = declaration.AcquireNextFreeUid();
                    // GetAccessKind chooses between the index and value location kinds from the
                    // usage path.
                    AddLocationToIdent( ident, newUId, usage.UId, GetAccessKind( usage ), locationsToRemove );
                    constant.AddUsage( usage.Path, newUId );
                }
            }
        }

        private static void AssignNewUIdsToNamedValueTypes( IDeclaration declaration,
            IIdentManagerWrapper identManager, IDictionary<IIdent, IList<int>> locationsToRemove )
        {
            INamedValueTypeManager namedValueTypeManager = declaration.StorageManager.NamedValueTypeManager;

            foreach( var namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances )
            {
                IIdent ident = identManager.Get( namedValueTypeInstance.IdentRefId, false );
                // Same copy-clear-re-add pattern, except the created location object itself is
                // stored as the usage.
                var oldUsages = new Dictionary<MemberID, CrossRefLocation>( namedValueTypeInstance.Usages );
                namedValueTypeInstance.Usages.Clear();

                foreach( (MemberID usagePath, CrossRefLocation usage) in oldUsages )
                {
                    int newUId = declaration.AcquireNextFreeUid();
                    CrossRefLocation newLocation = AddLocationToIdent( ident, newUId, usage.UId, CrossRefAccessKind.DcbConstUDTValueName, locationsToRemove );
                    namedValueTypeInstance.AddUsage( usagePath, newLocation );
                }
            }
        }

        /// <summary>
        /// Creates the cross-reference location for the new UId. When an ident was found, it adds
        /// the location to that ident and records the old UId for later deletion. With a null ident
        /// the location is still returned, so the usage gets its new UId, but nothing is recorded.
        /// </summary>
        private static CrossRefLocation AddLocationToIdent( IIdent ident, int newUId, int oldUId,
            CrossRefAccessKind accessKind, IDictionary<IIdent, IList<int>> locationsToRemove )
        {
            var newLocation = new CrossRefLocation( accessKind, 0, string.Empty, 0, 0, newUId );
            if( ident != null )
            {
                ident.AddLocation( newLocation );
                // Store the list of idents that will not contain obsolete locations(UIDs) anymore so that the
                // locations can be deleted at the end.
                if( !locationsToRemove.ContainsKey( ident ) )
                {
                    locationsToRemove.Add( ident, new List<int>() );
                }
                locationsToRemove[ident].Add( oldUId );
            }
            return newLocation;
        }

        /// <summary>
        /// Runs only after all reassignments, so each ident's list holds every old UId replaced by
        /// any of the sources.
        /// </summary>
        private static void RemoveObsoleteLocationsFromIdents( IDictionary<IIdent, IList<int>> locationsToRemove )
        {
            // Iterate all idents that we added for the xref entries with new UIds (in AssignNew*)
            foreach( (IIdent ident, IList<int> obsoleteUIds) in locationsToRemove )
            {
                foreach( int uid in obsoleteUIds )
                {
                    // Remove the location with the (old) non unique uid from the ident, so that no constraints in the
                    // ident manager or id generation are violated.
                    ident.DeleteLocation( 0, uid );
                }
            }
        }

        /// <summary>
        /// Derives the access kind from the number that follows the member path and one separator
        /// character in the usage path. Example: member path "A" and path "A.20" give "20", which
        /// equals controlUsage and selects DCBStructConstIndex, while "A.3" gives
        /// DCBStructConstValue. An empty member path keeps -1, and an unparsable tail makes
        /// TryParse yield 0; both give the value kind.
        /// </summary>
        private static CrossRefAccessKind GetAccessKind( StructuralConstant.Usage usage )
        {
            const int controlUsage = 20;
            int lastFeaturebitIndex = -1;
            string memberPath = usage.GetMemberPath();
            if( !string.IsNullOrEmpty( memberPath ) )
            {
                string featureBitIndexString = usage.Path.Substring( memberPath.Length + 1 );
                int.TryParse( featureBitIndexString, out lastFeaturebitIndex );
            }
            return lastFeaturebitIndex == controlUsage ? CrossRefAccessKind.DCBStructConstIndex : CrossRefAccessKind.DCBStructConstValue;
        }
    }
}
