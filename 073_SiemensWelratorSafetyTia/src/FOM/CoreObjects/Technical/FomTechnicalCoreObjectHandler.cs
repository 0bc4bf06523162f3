using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
    /// <summary>
    /// Manages access and related object creation for <see cref="ICoreObject"/>.
    /// </summary>
    internal class FomTechnicalCoreObjectHandler : FomCoreObjectHandlerBase
    {
        #region Member Variables
        /// <summary>
        /// Never null, which the constructor enforces. Its builder list decides which core objects
        /// get a failsafe object.
        /// </summary>
        private readonly FailsafeObjectBuilderManager<ICoreObject> m_TechnicalBuilderManager;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of <see cref="FomTechnicalCoreObjectHandler"/>
        /// </summary>
        /// <param name="failsafeObjectCache">Cache for reducing number of required object creations.  </param>
        /// <param name="technicalBuilderManager">Storage for builders that are able to create relevant objects for the parameter.</param>
        public FomTechnicalCoreObjectHandler(IFailsafeObjectCache failsafeObjectCache, FailsafeObjectBuilderManager<ICoreObject> technicalBuilderManager) : base(failsafeObjectCache)
        {
            m_TechnicalBuilderManager = technicalBuilderManager ?? throw new ArgumentNullException(nameof(technicalBuilderManager));
        }

        #endregion

        /// <summary>
        /// Can return null when no registered builder accepts the core object, so callers must
        /// handle null.
        /// </summary>
        protected override IFObject CreateNewFailsafeObject(ICoreObject coreObject)
        {
            return m_TechnicalBuilderManager.CreateFailsafeObject(coreObject);
        }
    }
}
