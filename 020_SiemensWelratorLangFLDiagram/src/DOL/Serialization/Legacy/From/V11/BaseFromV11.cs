/*
 * Base for the V11 adapters that holds the V11 dependency, which derived classes reach through the
 * protected Dependency property. A null dependency is rejected at construction, so derived code
 * can use Dependency without checking it for null.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.ToV11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Utilities.Helper;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal class BaseFromV11
    {
        #region members

        private IDependency m_Dependency;

        #endregion

        #region construction

        /// <summary>
        /// Throws ArgumentNullException for a null dependency, before any derived constructor body
        /// runs.
        /// </summary>
        public BaseFromV11(IDependency dependency)
        {
            if (dependency == null) { throw new ArgumentNullException("dependency"); }
            m_Dependency = dependency;
        }

        #endregion

        #region protected properties

        protected IDependency Dependency { get { return m_Dependency; } }

        #endregion
    }
}
