using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Debug
{
    /// <summary>
    /// LevelInfoDebugOutputter class is a class to be able to print out 
    /// all the level information to a file for debugging purposes.
    /// It also prints out the NFL states for debugging
    /// purpose.
    /// </summary>
    internal class LevelInfoDebugOutputter: ILevelInfoDebugOutputter
    {
        #region Data

        /// <summary>
        /// Collection containing the information about Obtained level (from Level Info Manager), NFL at and
        /// around the jump or label.
        /// </summary>
        private readonly ICollection<LevelInfoStates> m_StatementsStatesInfo;
        #endregion Data

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LevelInfoDebugOutputter"/> class.
        /// </summary>
        public LevelInfoDebugOutputter()
        {
            m_StatementsStatesInfo = new List<LevelInfoStates>();
        }
        #endregion Constructor

        #region Debug Out
        /// <summary>
        /// Adds the statement state info.
        /// </summary>
        /// <param name="levelInfoStates">The level info states associated with a statement.</param>
        public void AddStatementStateInfo(LevelInfoStates levelInfoStates)
        {
            m_StatementsStatesInfo.Add(levelInfoStates);
        }
        /// <summary>
        /// Prints the statement list identifiers.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>
        /// <c>true</c> if success; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="filename"/> mustn't be null or empty.</exception>
        public bool PrintStatementListIdentifiers(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            try
            {
                // A filename with no directory part makes the call fail and return false before
                // any file is opened.
                if (!CreateDirectoryFromFilename(filename))
                {
                    return false;
                }

                // The writer is disposed when the block exits, also if a write throws.
                using (var file = new StreamWriter(filename))
                {

                foreach (var lvlInfoState in m_StatementsStatesInfo)
                {
                    // The text is padded to 60 characters so the '|' separators line up in
                    // columns. A null StlStatement.Statement throws a NullReferenceException,
                    // which is not caught.
                    var stlId = string.Format("{0}", lvlInfoState.StlStatement.Statement.GetSyntacticalStatementLine(false, Mnemonic.IL)).PadRight(60);
                    var statementLevelInfo = lvlInfoState.StatementLevelInfo;

                    file.WriteLine(string.Format("{0} | {1}", stlId, statementLevelInfo));
                }

                file.Close();
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prints the statement state infos.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>
        /// <c>true</c> if success; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="filename"/> mustn't be null or empty.</exception>
        public bool PrintStatementStatusInfos(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            try
            {
                if (!CreateDirectoryFromFilename(filename))
                {
                    return false;
                }

                using (var file = new StreamWriter(filename))
                {

                foreach (var lvlInfoState in m_StatementsStatesInfo)
                {
                    var stlId = string.Format("{0}", lvlInfoState.StlStatement.Statement.GetSyntacticalStatementLine(false, Mnemonic.IL)).PadRight(60);

                    file.WriteLine(string.Format("{0} | NFL State: {1}, Linear: {2}, Analyzer: {3}, RLO 1: {4},  Levels Different: {5}",
                        stlId,
                        lvlInfoState.NflState,
                        lvlInfoState.LinearOperationNflState,
                        lvlInfoState.AnalyzerOperationNFLState,
                        lvlInfoState.IsRloDefined1,
                        lvlInfoState.LevelInfoDifferent));
                }

                file.Close();
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prints all statement infos.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>
        /// <c>true</c> if success; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="filename"/> mustn't be null or empty.</exception>
        public bool PrintAllStatementInfos(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            try
            {
                if (!CreateDirectoryFromFilename(filename))
                {
                    return false;
                }

                using (var file = new StreamWriter(filename))
                {

                foreach (var lvlInfoState in m_StatementsStatesInfo)
                {
                    var stlId = string.Format("{0}", lvlInfoState.StlStatement.Statement.GetSyntacticalStatementLine(false, Mnemonic.IL)).PadRight(60);
                    var statementLevelInfo = lvlInfoState.StatementLevelInfo;
                    var statementStateInfo = string.Format("  ->  NFL State: {0}, Linear: {1}, Analyzer: {2}, RLO 1: {3},  Levels Different: {4}",
                        lvlInfoState.NflState,
                        lvlInfoState.LinearOperationNflState,
                        lvlInfoState.AnalyzerOperationNFLState,
                        lvlInfoState.IsRloDefined1,
                        lvlInfoState.LevelInfoDifferent);

                    file.WriteLine(string.Format("{0} | {1} {2}", stlId, statementLevelInfo, statementStateInfo));
                }

                file.Close();
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }

            return true;
        }
        #endregion Debug Out

        #region Helper
        /// <summary>
        /// Creates the directory from filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns><c>true</c> if success; <c>false</c> otherwise.</returns>
        private static bool CreateDirectoryFromFilename(string filename)
        {
            // GetDirectoryName returns null or empty for a root path or a bare name. Invalid
            // characters throw ArgumentException, which reaches the caller.
            var path = Path.GetDirectoryName(filename);

            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                if (!Directory.Exists(path))
                {
                    // CreateDirectory also creates missing parent folders.
                    Directory.CreateDirectory(path);
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }

            return true;
        }
        #endregion Helper
    }
}
