/*
 * Base for the V12 updaters: it holds the shared dependency and offers ident lookups through its
 * ident manager.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal abstract class UpdateBase
    {
        private IDependency m_Dependency;

        /// <summary>
        /// A null dependency throws, so derived classes can use Dependency without checking it.
        /// </summary>
        public UpdateBase(IDependency writerDependency)
        {
            if (writerDependency == null)
            {
                throw new ArgumentNullException("writerDependency");
            }
            m_Dependency = writerDependency;
        }

        protected IDependency Dependency
        {
            get
            {
                return m_Dependency;
            }
        }

        /// <summary>
        /// Resolves a reference id through the shared ident manager.
        /// </summary>
        protected IIdent GetIdent(int refId)
        {
            return Dependency.IdentManager.Get(refId);
        }

        /// <summary>
        /// Registers with the shared ident manager in read-write mode and returns the cookie that
        /// Register gives back.
        /// </summary>
        protected IIdentManagerCookie RegisterIdentManager()
        {
            return Dependency.IdentManager.Register(IdentManagerRegisterMode.ReadWrite);
        }
    }
}
