using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides access to the BusinessLogics and gets notifications of a <see cref="CoreObject"/>.
    /// </summary>
    interface ICoreObjectHelper
    {
        /// <summary>
        /// Gets the <see cref="IBusinessLogic"/> for a <see cref="ICoreObject"/>.
        /// </summary>
        /// <typeparam name="TBusinessLogic">Used businessLogic type.</typeparam>
        /// <param name="coreObject"><see cref="ICoreObject"/> that has a attribute set (e.g. <see cref="IBusinessLogic"/>).</param>
        /// <param name="serviceId">Service identifier</param>
        /// <returns><see cref="IBusinessLogic"/>.</returns>
        TBusinessLogic GetBusinessLogic<TBusinessLogic>(ICoreObject coreObject, string serviceId) where TBusinessLogic : class;

        /// <summary>
        /// Gets the WorkingContext from given CoreObject.
        /// </summary>
        /// <param name="coreObject">The CoreObject for witch the UserContext should be determined.</param>
        /// <returns>IWorkingContext</returns>
        IWorkingContext GetWorkingContext(ICoreObject coreObject);

        /// <summary>
        /// Gets a value indicating whether the core object given is a trace folder.
        /// </summary>
        /// <param name="coreObject">CoreObject set.</param>
        /// <returns><c>true</c> if a trace folder, <c>false</c> otherwise.</returns>
        bool IsFolder(ICoreObject coreObject);

        /// <summary>
        /// Gets the value of the subtype attribute of the coreObject, if its a Folder.
        /// </summary>
        /// <param name="coreObject">CoreObject set.</param>
        /// <returns>subtype name of folder if its a folder.</returns>
        string GetSubtype(ICoreObject coreObject);
    }
}
