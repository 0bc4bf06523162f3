using System;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using System.IO;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
    /// <summary>
    /// Class that contains the logging code for the FLD-Net with interface ILogCurrent.
    /// </summary>
    internal class NetLoggerCurrent : NetBaseCurrent, ILogContentCurrent
    {
        /// <summary>
        /// The value of m_IdentManager.
        /// </summary>
        private IIdentManager m_IdentManager;
        /// <summary>
        /// The value of m_CompileUnitRefId.
        /// </summary>
        private int m_CompileUnitRefId;

        /// <summary>
        /// Creates the logging decorator for a net; the ident manager and compile-unit id are kept
        /// so that reference loggers can look up identity info through this net.
        /// </summary>
        public NetLoggerCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, IErrorFeedback errorFeedback, IIdentManager identManager, int compileUnitRefId)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            // Checked here because ReferenceLoggerCurrent reads IdentManager through a cast of its
            // net and passes it on without a null check.
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            m_IdentManager = identManager;
            m_CompileUnitRefId = compileUnitRefId;
        }

        /// <summary>
        /// Read by ReferenceLoggerCurrent after casting its NetBase to this type.
        /// </summary>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        public int CompileUnitRefId
        {
            get { return m_CompileUnitRefId; }
        }

        #region log elements of SingleDataContainer

        /// <summary>
        /// Converts data to string without null.
        /// </summary>
        /// <param name="data">The data that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(string data)
        {
            return CommonLogHelperFLD.GetLogString(data);
        }


        /// <summary>
        /// Converts lang to string without null.
        /// </summary>
        /// <param name="lang">The lang that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(ProgrammingLanguage? lang)
        {
            return CommonLogHelperFLD.GetLogString(lang);
        }

        /// <summary>
        /// Converts value to string without null.
        /// </summary>
        /// <param name="val">The value that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(int? val)
        {
            return CommonLogHelperFLD.GetLogString(val); ;
        }

        /// <summary>
        /// Converts value to string without null.
        /// </summary>
        /// <param name="val">The value that should logged.</param>
        /// <returns>Not null string.</returns>
        private string GetLogString(bool? val)
        {
            return CommonLogHelperFLD.GetLogString(val);
        }

        #endregion

        /// <summary>
        /// Returns white spaces for the given indention level.
        /// </summary>
        /// <param name="level">The indention level.</param>
        /// <returns>Preamble of VarSpaces;</returns>
        private static string GetPreambleForLevel(uint level)
        {
            return CommonLogHelperFLD.GetPreambleForLevel(level);
        }

        /// <summary>
        /// Writes the net header fields, then each non-empty child collection one level deeper;
        /// returns false if any child failed to log.
        /// </summary>
        bool ILogContentCurrent.Log(StreamWriter stream, uint printingLevel)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            bool result = true;

            // Fields sit one level deeper than the "Net content:" heading.
            string preamble = GetPreambleForLevel(printingLevel + 1);

            NetDataCurrent data = NetData;
            stream.WriteLine(GetPreambleForLevel(printingLevel) + "Net content:");

            stream.WriteLine(preamble + "Language = " + GetLogString(data.Language));
            stream.WriteLine(preamble + "Name = " + GetLogString(data.Name));
            stream.WriteLine(preamble + "RefId = " + GetLogString(data.RefId));
            stream.WriteLine(preamble + "Routed = " + GetLogString(data.Routed));
            stream.WriteLine(preamble + "UId = " + GetLogString(data.UId));
            stream.WriteLine();

            // A null or empty collection compares as not greater than zero, so it writes no
            // section heading at all.
            if (Labels?.Count > 0)
            {
                stream.WriteLine();
                stream.WriteLine(GetPreambleForLevel(printingLevel) + "Labels:");
                foreach (ILogContentCurrent label in Labels)
                {
                    // Non-short-circuit &= makes every child log even after an earlier one fails,
                    // while the false result is still kept.
                    result &= label.Log(stream, printingLevel + 1);
                    stream.WriteLine();
                }
            }

            if (Parts?.Count > 0)
            {
                stream.WriteLine();
                stream.WriteLine(GetPreambleForLevel(printingLevel) + "Parts:");
                foreach (ILogContentCurrent part in Parts)
                {
                    result &= part.Log(stream, printingLevel + 1);
                    stream.WriteLine();
                }
            }

            if (References?.Count > 0)
            {
                stream.WriteLine();
                stream.WriteLine(GetPreambleForLevel(printingLevel) + "References:");
                foreach (ILogContentCurrent reference in References)
                {
                    result &= reference.Log(stream, printingLevel + 1);
                    stream.WriteLine();
                }
            }

            // Wires come last so their connections, which name part and reference UIds, follow the
            // elements they point at.
            if (Wires?.Count > 0)
            {
                stream.WriteLine();
                stream.WriteLine(GetPreambleForLevel(printingLevel) + "Wires:");

                foreach (ILogContentCurrent wire in Wires)
                {
                    result &= wire.Log(stream, printingLevel + 1);
                    stream.WriteLine();
                }
            }

            // True only if every child Log call returned true; the header fields themselves cannot
            // make this false.
            return result;
        }
    }
}
