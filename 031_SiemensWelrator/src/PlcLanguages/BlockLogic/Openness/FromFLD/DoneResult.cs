/*
 * Plain result object returned when an FLD import finishes. It carries an error flag and a change
 * log that callers set. GetLoggedErrors returns a new empty list on every call, so no detailed
 * errors are reported through it, whatever Error says.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class DoneResult : IDoneResultEOM
    {
        bool m_Error;
        IChangeLogEOM m_ChangeLog;

        public DoneResult()
        {
        }

        public bool Error
        {
            get
            {
                return m_Error;
            }

            set
            {
                m_Error = value;
            }
        }

        public IEnumerable<IErrorInfoEOM> GetLoggedErrors()
        {
            return new List<IErrorInfoEOM>(0);
        }

        public IChangeLogEOM ChangeLog
        {
            get
            {
                return m_ChangeLog;
            }

            set
            {
                m_ChangeLog = value;
            }
        }
    }
}
