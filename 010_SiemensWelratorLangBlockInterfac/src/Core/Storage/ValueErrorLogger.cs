/*
 * Provides two ways to collect value errors per member. ErrorStoreLogger writes each error
 * straight into the declaration's error store. ClearErrors starts a refresh whose handle Dispose
 * ends, after which the store is flushed unless the declaration is in bulk mode.
 * AddErrorsToCompileResult ends that refresh before copying the stored value errors into the
 * result. ErrorDictionary only keeps errors in memory and copies them into a result on demand.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal sealed class ErrorStoreLogger : IValueErrorLogger, IDisposable
    {
        public ErrorStoreLogger(IDeclaration decl)
        {
            m_Decl = decl ?? throw new ArgumentNullException(nameof(decl));
        }

        public void Log(MemberID memberId, ICompileMessage error)
        {
            m_Decl.SetError(memberId, MemberProperty.Value, error);
        }

        public void AddErrorsToCompileResult(CompileResult result)
        {
            Dispose();
            result?.Messages.Add(m_Decl.GetErrors(MemberProperty.Value));
        }

        public void ClearErrors()
        {
            m_CleanupErrorStore = m_Decl.ErrorStore.PrepareRefreshErrors(MemberProperty.Value, true);
        }

        public void Dispose()
        {
            // Without a prior ClearErrors, or on a second call, there is nothing to end and no
            // flush happens.
            if (m_CleanupErrorStore == null)
            {
                return;
            }

            m_CleanupErrorStore.Dispose();
            m_CleanupErrorStore = null;
            if (m_Decl.BulkModus == false)
            {
                m_Decl.StorageManager.FlushErrorStore();
            }
        }

        private readonly IDeclaration m_Decl;
        private OnDisposeDo m_CleanupErrorStore;
    }

    internal sealed class ErrorDictionary : IValueErrorLogger
    {
        public void Log(MemberID memberId, ICompileMessage error)
        {
            if (m_Errors == null)
            {
                m_Errors = new Automation.Basics.Collections.Generic.PEDictionary<ErrorKey, ICompileMessage>();
            }

            var key = new ErrorKey(MemberProperty.Value, memberId);
            // A null error removes that member's entry, and a new error for the same member
            // replaces the old one.
            if (error == null)
            {
                m_Errors.Remove(key);
            }
            else
            {
                m_Errors[key] = error;
            }
        }

        public void AddErrorsToCompileResult(CompileResult result)
        {
            // Nothing is added before the first Log call, since the dictionary is created lazily.
            if (m_Errors == null || result == null)
            {
                return;
            }

            foreach (var item in m_Errors)
            {
                result.Messages.Add(item.Value);
            }
        }

        public void ClearErrors() { }

        public IDictionary<ErrorKey, ICompileMessage> Errors => m_Errors;

        private Automation.Basics.Collections.Generic.PEDictionary<ErrorKey, ICompileMessage> m_Errors;
    }
}
