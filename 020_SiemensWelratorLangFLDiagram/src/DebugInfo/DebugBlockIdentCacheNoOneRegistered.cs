/*
 * Placeholder cache for the time before Register: every member, Register included, throws
 * InvalidOperationException with one message asking the caller to register first. The facade
 * installs it at construction and on Reset and swaps in a real cache before registering with the
 * inner cache, except for a locked KHP block, where it stays in place.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <exclude/>
    internal class DebugBlockIdentCacheNoOneRegistered : IDebugBlockIdentCacheInternal
    {
        public string IdentXml
        {
            get
            {
                throw new InvalidOperationException(m_ExceptionMessage);
            }
            set
            {
                throw new InvalidOperationException(m_ExceptionMessage);
            }
        }

        public int GetRefIdForIdent(IIdent ident)
        {
            throw new InvalidOperationException(m_ExceptionMessage);
        }

        public IIdent GetIdentFromRefId(int refId)
        {
            throw new InvalidOperationException(m_ExceptionMessage);
        }

        public void Reset()
        {
            throw new InvalidOperationException(m_ExceptionMessage);
        }

        public bool Unregister(IDebugBlockIdentCacheCookie cookie)
        {
            throw new InvalidOperationException(m_ExceptionMessage);
        }

        public IDebugBlockIdentCacheCookie Register()
        {
            throw new InvalidOperationException(m_ExceptionMessage);
        }

        public bool IsSomeOneRegistered
        {
            get
            {
                throw new InvalidOperationException(m_ExceptionMessage);
            }
        }

        /// <summary>
        /// Shared by all members, so the message alone does not tell which member was called.
        /// </summary>
        private readonly string m_ExceptionMessage = "No one is registered for this IDebugBlockIdentCache. First call 'Register()'";
    }
}
