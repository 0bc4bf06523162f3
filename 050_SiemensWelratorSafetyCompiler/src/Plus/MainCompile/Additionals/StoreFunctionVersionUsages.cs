using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    
    /// <summary>
    /// this class is for plus safety.
    /// It's purpose is to make certain the cpu know the used function versions.
    /// </summary>
    internal class StoreFunctionVersionUsages : IStoreFunctionVersionUsages
    {
        private Dictionary<string, string> m_OldFunctionVersions;
        private Dictionary<string, string> m_CurrentFunctionVersions;
        
        /// <summary>
        /// Store the Ssv and all used function versions into system config.  
        /// </summary>
        /// <param name="fProgram">The failsafe program.</param>
        public void StoreUsedFunctionVersions(IFProgram fProgram)
        {
            // Zero is treated as "no identification yet", so a new one is generated even when no
            // version changed.
            uint usedFunctionIdentification = fProgram.FunctionVersionIdentification;
            bool usedVersionHasChanged = AreUsedSafetySystemVersionsChanged(fProgram);
            if (usedVersionHasChanged || usedFunctionIdentification == 0)
            {
                uint newUsedFunctionVersionId = NewFunctionVersionIdentification(usedFunctionIdentification);
                fProgram.FunctionVersionIdentification = newUsedFunctionVersionId;
            }
        }

        /// <summary>
        /// Checks if the used safety system versions have changed.
        /// If yes, the current versions are stored.
        /// </summary>
        /// <param name="fProgram">The failsafe program.</param>
        /// <returns>
        /// <c>true</c> if used system versions changed, otherwise <c>false</c>.
        /// </returns>
        private bool AreUsedSafetySystemVersionsChanged(IFProgram fProgram)
        {
            // These two fields exist only for the duration of this call and are cleared before
            // returning.
            m_OldFunctionVersions = RetrieveFunctionVersionsFromLastCompile(fProgram);
            m_CurrentFunctionVersions = new Dictionary<string, string>();
            // The core safety system version is recorded under the Core identifier alongside the
            // library blocks, so a change to it also forces a new identification.
            bool resultChanged = RecordAndCompareSafetySystemVersion(SafetySystemId.Core.ToString(), fProgram.FCpu.FProgramSettings.SafetySystemVersion);

            foreach (var fBlock in fProgram.UsedFBlocks.Where(t =>  t.FBlockExtension.Origin == BlockOrigin.Library))
            {
                resultChanged |= RecordAndCompareSafetySystemVersion(fBlock);
            }
            // A count difference catches functions that were removed since the last compile, which
            // the per-entry comparison cannot see because it only walks current entries.
            if (resultChanged || (int)m_CurrentFunctionVersions.Count() != (int)m_OldFunctionVersions.Count())
            {
                StoreCurrentFunctionVersions(fProgram);
                // Set explicitly because a pure count difference leaves resultChanged false up to
                // here.
                resultChanged = true;
            }
            m_OldFunctionVersions = null;
            m_CurrentFunctionVersions = null;
            return resultChanged;
        }

        /// <summary>
        /// Records and compares safety system version. 
        /// </summary>
        /// <param name="fctIdentifier">The unique function identifier. i.e. the object guid of the block instances.</param>
        /// <param name="fctVersion">The unique version identifier value of the block instances.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">The fProgram has different versions of same function!</exception>
        private bool RecordAndCompareSafetySystemVersion(string fctIdentifier, string fctVersion)
        {
            bool resultChanged = false;
            // A null or empty version is not recorded at all, so it neither counts as a change nor
            // enters the stored list.
            if (!string.IsNullOrEmpty(fctVersion))
            {
                string oldVersion;
                // The same identifier seen twice must carry the same version; two versions of one
                // function in one program abort the compile with an exception.
                if (m_CurrentFunctionVersions.TryGetValue(fctIdentifier, out oldVersion))
                {
                    if (oldVersion != fctVersion)
                    {
                        throw new InvalidOperationException(
                            "The fProgram has different versions of same function!");
                    }
                }
                else
                {
                    m_CurrentFunctionVersions.Add(fctIdentifier, fctVersion);
                    // A function absent from the last compile counts as changed, as does one whose
                    // version differs.
                    if (!m_OldFunctionVersions.TryGetValue(fctIdentifier, out oldVersion) ||
                        oldVersion != fctVersion)
                    {
                        resultChanged = true;
                    }
                }
            }
            return resultChanged;
        }

        /// <summary>
        /// Check compare function
        /// </summary>
        /// <param name="fBlock">The failsafe block.</param>
        /// <returns></returns>
        private bool RecordAndCompareSafetySystemVersion(IFBlock fBlock)
        {
            IFLibraryBlock libBlock = fBlock.FBlockExtension as IFLibraryBlock;
            if (libBlock != null)
            {
                // Library blocks are keyed by type guid and versioned by version guid, so several
                // instances of one type collapse to one entry.
                return RecordAndCompareSafetySystemVersion(libBlock.TypeGuid.ToString(), libBlock.VersionGuid.ToString());
            }
            return false;
        }

        /// <summary>
        /// Stores the current function versions.
        /// </summary>
        /// <param name="fProgram">The failsafe program.</param>
        private void StoreCurrentFunctionVersions(IFProgram fProgram)
        {
            var usedFunctionVersions = new List<string>();
            foreach (var currentFunctionVersion in m_CurrentFunctionVersions)
            {
                // Stored as "identifier;version", the format
                // RetrieveFunctionVersionsFromLastCompile parses back.
                usedFunctionVersions.Add(string.Concat(currentFunctionVersion.Key, ";", currentFunctionVersion.Value));
            }
            fProgram.StoreUsedFunctionVersions(usedFunctionVersions);
        }

        /// <summary>
        /// Gets the versions of all safety functions from the last compile.
        /// </summary>
        /// <param name="fProgram">The failsafe program.</param>
        /// <returns></returns>
        private Dictionary<string, string> RetrieveFunctionVersionsFromLastCompile(IFProgram fProgram)
        {
            var functionVersions = new Dictionary<string, string>();
            foreach (string oldFunctionVersion in fProgram.UsedFunctionVersionsFromLastCompile)
            {
                // LastIndexOf splits at the final semicolon, so an identifier containing
                // semicolons still round-trips. Entries with no semicolon, an empty identifier or
                // an empty version are skipped; a duplicate identifier makes Add throw.
                int pos = oldFunctionVersion.LastIndexOf(';');
                if (pos > 0 && pos < oldFunctionVersion.Length - 1)
                {
                    string functionIdentifier = oldFunctionVersion.Substring(0, pos);
                    string functionVersion = oldFunctionVersion.Substring(pos + 1, oldFunctionVersion.Length - pos - 1);
                    functionVersions.Add(functionIdentifier, functionVersion);
                }
            }
            return functionVersions;
        }

        /// <summary>
        /// gets a new FunctionVersionIdentification 
        /// </summary>
        /// <remarks>
        /// The FunctionVersionIdentification should be different and unique in every offline total consistent compilation, to make sure the cpu know about the used function versions. 
        /// </remarks>
        /// <param name="currentFunctionVersionId">The current FunctionVersionIdentification. this is needed, so the new one is different from the current one</param>
        /// <returns>new FunctionVersionIdentification</returns>
        private uint NewFunctionVersionIdentification(uint currentFunctionVersionId)
        {
            uint functionVersionId;
            
            // Seeded from the low 32 bits of the current tick count, so two calls in the same tick
            // produce the same sequence.
            Random r = new Random((int)DateTime.UtcNow.Ticks);
            do 
            {
                // The offset is at least 1 and below 2^31, so the result always differs from the
                // current id; the uint addition wraps, e.g. 0xFFFFFFFF + 1 gives 0, which the loop
                // rejects.
                functionVersionId = currentFunctionVersionId + (uint)r.Next(1, Int32.MaxValue);
                //the Cpus need a different UsedFunctionVersionKey, so we must make sure we generate a different key every time
            } while (functionVersionId == 0);
            
            return functionVersionId;
        }
    }
}
