using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>
    ///     Provides access to objects in the repository
    /// </summary>
    internal class Repository : IRepository
    {
        #region Properties

        private ICoreContext Context { get; }

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="Repository"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public Repository(ICoreContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            Context = context;
        }

        /// <summary>
        ///     Gets an instance of <see cref="ICoreObject" /> given an ID.
        /// </summary>
        /// <param name="id">The unique identifier of an object.</param>
        /// <returns>An instance of <see cref="ICoreObject" /> for the given . If the object cannot be found <c>null</c>is returned.</returns>
        public ICoreObject GetObjectByID(string id)
        {
            // Null or empty IDs return null without calling ObjectId.Parse.
            if (string.IsNullOrEmpty(id))
                return null;

            return Context.LookupInstance(ObjectId.Parse(id));
        }
    }
}
