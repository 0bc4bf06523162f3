/*
 * Keeps one batch context per core object in a single static store that every caller of this class
 * shares. StoreContext wraps the context in a private capsule before handing it to the store, and
 * both retrieval methods unwrap it again, so callers only ever see IBatchContext.
 * GetBatchContextObject gives the object to use as the key: the target of the object passed in.
 * Storing must come before retrieving, and the IDisposable from StoreContext is the handle the
 * store returns for that entry.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BatchInfrastructure
{
    public static class BatchContextInjector
    {
        /// <summary>
        /// Holds capsules rather than contexts, so every value in it is one that Wrap created.
        /// </summary>
        private static readonly ContextInjectionImpl<BatchContextCapsule> s_Store;

        static BatchContextInjector()
        {
            s_Store = new ContextInjectionImpl<BatchContextCapsule>();
        }

        public static ICoreObject GetBatchContextObject(ICoreObject coreObjectToRetrieveBatchContextFrom)
        {
            ICoreObject targetCoreObject = coreObjectToRetrieveBatchContextFrom.GetTarget();
            // A missing target is reported as an argument error, so callers never get null as a
            // key.
            if (ReferenceEquals(targetCoreObject, null))
            {
                throw new ArgumentException(
                    "The passed core-object does not provide a valid target!",
                    "coreObjectToRetrieveBatchContextFrom"
                );
            }

            return targetCoreObject;
        }

        public static IDisposable StoreContext(
            ICoreObject contextObject,
            IBatchContext context,
            bool autoRemoveOnRetrieval = false)
        {
            // The store gets the flag unchanged; it alone decides what auto-removal on retrieval
            // means.
            return s_Store.StoreContext(
                contextObject,
                BatchContextCapsule.Wrap(context),
                autoRemoveOnRetrieval
            );
        }

        public static bool TryRetrieveContext(ICoreObject contextObject, out IBatchContext context)
        {
            BatchContextCapsule contextCapsule;
            var result = s_Store.TryRetrieveContext(contextObject, out contextCapsule);
            // The out value is null whenever no capsule came back, whatever the returned flag
            // says.
            context = contextCapsule != null
                ? BatchContextCapsule.Unwrap(contextCapsule)
                : null;
            return result;
        }

        public static IBatchContext RetrieveContext(ICoreObject contextObject)
        {
            BatchContextCapsule contextCapsule = s_Store.RetrieveContext<ICoreObject, BatchContextCapsule>(contextObject);

            // A null capsule gives null rather than an exception, so callers cannot tell "nothing
            // stored" from "null context stored".
            return ReferenceEquals(contextCapsule, null)
                ? null
                : BatchContextCapsule.Unwrap(contextCapsule);
        }

        /// <summary>
        /// Only Wrap can build a capsule because the constructor is private, and Unwrap is the only
        /// way to read the context back.
        /// </summary>
        private class BatchContextCapsule
        {
            private readonly IBatchContext hostedContext;

            public static BatchContextCapsule Wrap(IBatchContext forwardContext)
            {
                return new BatchContextCapsule(forwardContext);
            }

            public static IBatchContext Unwrap(BatchContextCapsule contextCapsule)
            {
                return contextCapsule.hostedContext;
            }

            private BatchContextCapsule(IBatchContext hostedContext)
            {
                this.hostedContext = hostedContext;
            }
        }
    }
}
