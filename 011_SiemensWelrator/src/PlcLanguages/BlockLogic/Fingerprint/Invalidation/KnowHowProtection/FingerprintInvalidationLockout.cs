/*
 * Tracks reference-counted lockouts that tell callers whether fingerprint invalidation for a
 * block's comments or code is currently suppressed. Comment lockouts and code lockouts each have
 * their own shared table. Creating a lockout finds or adds an InvalidationLockInfo for the
 * object's Id, inside a list keyed by the persistence Id. It then returns an
 * InvalidationLockHolder that counts up when created and down on Dispose. The Is…Active checks
 * look up the same table and report whether the matching entry still has a nonzero count. Callers
 * must dispose each returned holder to end the lockout, and the dictionaries are static, so every
 * caller sees the same lockouts.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation.KnowHowProtection
{
    internal static class FingerprintInvalidationLockout
    {
        // We have to lookup the block from the Id because the block creating the lockout can differ from the block we have to look up for active lockouts

        private static IDictionary<Guid, IList<InvalidationLockInfo>> s_CommentInvalidationLocks = new Dictionary<Guid, IList<InvalidationLockInfo>>();
        public static bool IsCommentChangeInvalidationLockoutActive(ICoreObject coreObject)
        {
            // Non-system blocks with this protection mode report an active lockout without
            // consulting the table, while system blocks in that mode fall through to the table
            // lookup.
            if (IecplUtilities.GetIECPLObject(coreObject).Blocktype != BlockClass.SYSTEM_BLOCK && coreObject.GetCoreProtection() == ProtectionMode.SiemensPrivate)
            {
                return true;
            }
            // A null result, from no persistence or nothing ever locked for it, makes
            // CheckForActiveLockout return false.
            IList<InvalidationLockInfo> invalidationLocks = FingerprintInvalidationLockoutSupport.GetInvalidationLocks(coreObject, s_CommentInvalidationLocks);
            return FingerprintInvalidationLockoutSupport.CheckForActiveLockout(coreObject, ref invalidationLocks);
        }

        public static IDisposable CreateCommentFingerprintInvalidationLockout(IWorkingContext coreObjectWorkingContext, ICoreObject coreObject, bool lockoutActive)
        {
            return FingerprintInvalidationLockoutSupport.CreateFingerprintInvalidationLockout(ref s_CommentInvalidationLocks, coreObjectWorkingContext, coreObject, lockoutActive);
        }

        /// <summary>
        /// Kept apart from the comment table, so a code lockout never answers a comment check and a
        /// comment lockout never answers a code check.
        /// </summary>
        private static IDictionary<Guid, IList<InvalidationLockInfo>> s_CodeInvalidationLocks = new Dictionary<Guid, IList<InvalidationLockInfo>>();
        public static bool IsCodeChangeInvalidationLockoutActive(ICoreObject coreObject)
        {
            // Unlike the comment check, this protection mode returns true for every block type,
            // system blocks included.
            if (coreObject.GetCoreProtection() == ProtectionMode.SiemensPrivate)
            {
                return true;
            }
            IList<InvalidationLockInfo> invalidationLocks = FingerprintInvalidationLockoutSupport.GetInvalidationLocks(coreObject, s_CodeInvalidationLocks);
            return FingerprintInvalidationLockoutSupport.CheckForActiveLockout(coreObject, ref invalidationLocks);
        }

        public static IDisposable CreateCodeFingerprintInvalidationLockout(IWorkingContext coreObjectWorkingContext, ICoreObject coreObject, bool lockoutActive)
        {
            return FingerprintInvalidationLockoutSupport.CreateFingerprintInvalidationLockout(ref s_CodeInvalidationLocks, coreObjectWorkingContext, coreObject, lockoutActive);
        }
    }

    internal static class FingerprintInvalidationLockoutSupport
    {
        /// <summary>
        /// Returns a holder whose Dispose ends this lockout; in every path that returns
        /// InvalidationLockNullObject nothing is recorded and disposal does nothing. Two creates
        /// for the same object share one InvalidationLockInfo whose count goes 0, 1, 2, and the
        /// lockout stays active until both holders are disposed.
        /// </summary>
        internal static IDisposable CreateFingerprintInvalidationLockout(ref IDictionary<Guid, IList<InvalidationLockInfo>> dictionaryWithLockouts, IWorkingContext coreObjectWorkingContext, ICoreObject coreObject, bool lockoutActive)
        {
            if (!lockoutActive || coreObject == null)
            {
                return new InvalidationLockNullObject();
            }

            IList<InvalidationLockInfo> invalidationLocks = null;

            ICorePersistence persistence = coreObject?.Persistence;
            // A context is unsupported when it is null or while a library generation is running,
            // as decided by IsContextSupported.
            if (persistence == null || !IsContextSupported(coreObjectWorkingContext))
            {
                return new InvalidationLockNullObject();
            }

            // creation of the lock list and adding it to the dictionary needs to be secured
            lock (dictionaryWithLockouts)
            {
                if (!dictionaryWithLockouts.TryGetValue(persistence.Id, out invalidationLocks))
                {
                    invalidationLocks = new List<InvalidationLockInfo>();
                    dictionaryWithLockouts.Add(persistence.Id, invalidationLocks);
                }
            }
            ObjectId coreObjectID = coreObject.Id;
            // The per-persistence list has its own lock, so work on different persistences does
            // not wait on each other once the list exists.
            lock (invalidationLocks)
            {
                // Reuses an entry for this object Id if one exists; the scan also removes inactive
                // entries it passes.
                InvalidationLockInfo invalidationLockInfo = FindExistingLockInfoInListAndCleanupList(coreObjectID, invalidationLocks);

                if (invalidationLockInfo == null)
                {
                    invalidationLockInfo = new InvalidationLockInfo(coreObjectID);
                    invalidationLocks.Add(invalidationLockInfo);
                }
                // The holder increments the count in its constructor, so the lockout is already
                // active when this method returns.
                InvalidationLockHolder lockHolder = new InvalidationLockHolder(invalidationLockInfo);

                return lockHolder;
            }
        }

        /// <summary>
        /// Only the outer dictionary is read under its lock here; CheckForActiveLockout later reads
        /// the returned list under the list's own lock.
        /// </summary>
        internal static IList<InvalidationLockInfo> GetInvalidationLocks(ICoreObject coreObject, IDictionary<Guid, IList<InvalidationLockInfo>> invalidationLocksDict)
        {
            IList<InvalidationLockInfo> invalidationLocks = null;
            ICorePersistence persistence = coreObject?.Persistence;
            if (persistence != null)
            {
                lock (invalidationLocksDict)
                {
                    invalidationLocksDict.TryGetValue(persistence.Id, out invalidationLocks);
                }
            }

            return invalidationLocks;
        }

        internal static bool CheckForActiveLockout(ICoreObject coreObject, ref IList<InvalidationLockInfo> invalidationLocks)
        {
            if (invalidationLocks == null)
            {
                return false;
            }

            // The list is read under its lock, since creators may be changing it.
            lock (invalidationLocks)
            {
                foreach (var invalidationLock in invalidationLocks)
                {
                    // Only the first entry with the object's Id decides, and an entry whose
                    // holders were all disposed reports false.
                    if (invalidationLock.ObjectID == coreObject.Id)
                    {
                        return invalidationLock.IsLockActive;
                    }
                }
            }
            return false;
        }

        class InvalidationLockNullObject : IDisposable
        {
            void IDisposable.Dispose()
            {
                // since this is only a null object nothing to do
            }
        }

        /// <summary>
        /// Walks from the end so RemoveAt does not shift entries not yet visited, and stops at the
        /// first match, so only inactive entries after the match are removed. Example: with [A
        /// active, B inactive, C inactive], searching for A removes C, then B, and returns A.
        /// Searching for D leaves [A] and returns null.
        /// </summary>
        static private InvalidationLockInfo FindExistingLockInfoInListAndCleanupList(ObjectId coreObjectID, IList<InvalidationLockInfo> existingList)
        {
            for (int currentIndex = existingList.Count - 1; currentIndex >= 0; currentIndex--)
            {
                InvalidationLockInfo lockInfo = existingList[currentIndex];
                if (lockInfo.ObjectID == coreObjectID)
                {
                    return lockInfo;
                }

                if (!lockInfo.IsLockActive)
                {
                    existingList.RemoveAt(currentIndex);
                }
            }

            return null;
        }

        private static bool IsContextSupported(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                return false;
            }

            // No lockout is recorded while a library generation application context is running.
            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Holds one count on an InvalidationLockInfo from construction until Dispose.
    /// </summary>
    internal class InvalidationLockHolder : IDisposable
    {
        private InvalidationLockInfo lockInfo;

        internal InvalidationLockHolder(InvalidationLockInfo lockInfo)
        {
            if (lockInfo != null)
            {
                lockInfo.AddRef();
            }

            this.lockInfo = lockInfo;
        }

        void IDisposable.Dispose()
        {
            InvalidationLockInfo info = this.lockInfo;
            // The field is cleared before releasing, so a second Dispose finds null and does not
            // decrement again.
            this.lockInfo = null;
            info?.ReleaseRef();
        }
    }

    /// <summary>
    /// Counts the live holders for one object Id; the lock is active while the count is nonzero.
    /// </summary>
    sealed class InvalidationLockInfo
    {
        private readonly ObjectId objectID;
        private int refCount;

        internal InvalidationLockInfo(ObjectId objectID)
        {
            this.objectID = objectID;
        }

        internal ObjectId ObjectID
        {
            get
            {
                return this.objectID;
            }
        }

        internal bool IsLockActive
        {
            get
            {
                return this.refCount != 0;
            }
        }

        internal void AddRef()
        {
            // Interlocked keeps the count correct when holders are created and disposed on
            // different threads.
            System.Threading.Interlocked.Increment(ref refCount);
        }

        internal void ReleaseRef()
        {
            // Releasing more often than adding drives the count below zero and throws
            // InvalidOperationException.
            if (System.Threading.Interlocked.Decrement(ref refCount) < 0)
            {
                throw new InvalidOperationException();
            }
        }
    }
}
