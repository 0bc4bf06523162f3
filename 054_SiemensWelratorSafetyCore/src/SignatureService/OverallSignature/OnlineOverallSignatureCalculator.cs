/*
 * Computes an F-CPU's overall signature from the block directory read from the online CPU.
 * Calculate wraps TryCalculate so that connection failures yield 0 and temporary connections are
 * closed in every case. TryCalculate stores the CPU in m_OnlineCpu, which the
 * FailsafeOnlineService property reads on each access. Each directory entry used in the F-program,
 * except system info and meta information DBs, adds a "type+number/checksum" entry to the base
 * list. That list is then sorted, concatenated and run through CRC32.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal class OnlineOverallSignatureCalculator : OverallSignatureCalculatorBase
    {
        /// <summary>
        /// This field is set by each TryCalculate call, and both the service property and the
        /// finally block in Calculate depend on it.
        /// </summary>
        private IUnspecificOnlineCpu m_OnlineCpu;
        private readonly IFOnlineDlc m_OnlineDlc;

        public OnlineOverallSignatureCalculator(IFOnlineDlc onlineDlc)
        {
            if (onlineDlc == null)
            {
                throw new ArgumentNullException("onlineDlc");
            }

            m_OnlineDlc = onlineDlc;
        }

        /// <summary>
        /// The service is not cached here, so every access asks the DLC for the service of the
        /// current m_OnlineCpu.
        /// </summary>
        private IFailsafeOnlineService FailsafeOnlineService
        {
            get
            {
                return m_OnlineDlc.GetOrCreateFailsafeOnlineService(m_OnlineCpu);
            }
        }

        public override uint Calculate(IFObject cpu, bool useCachingIfPossible = true)
        {
            return Calculate(cpu, null, useCachingIfPossible);
        }

        public override uint Calculate(IFObject cpu, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            uint result = 0;

            try
            {
                result = TryCalculate(cpu, useCachingIfPossible);
            }
            catch (FOnlineConnectionException)
            {
                // A connection failure is reported as signature 0 instead of an exception, while
                // other exceptions propagate after the finally block runs.
                return result;
            }
            finally
            {
                // Runs on success and on failure alike, so connections opened while reading the
                // directory are closed.
                FailsafeOnlineService.CloseTemporaryConnections();
            }

            return result;
        }

        private uint TryCalculate(IFObject cpu, bool useCachingIfPossible = true)
        {

            uint result = 0;
            // A CPU that is not an online CPU gives 0 without touching the service.
            m_OnlineCpu = cpu as IUnspecificOnlineCpu;

            if (m_OnlineCpu != null)
            {
                InitializeMember();

                // Prepare-for-download attributes are skipped, and useCachingIfPossible is passed
                // through to the directory read.
                IEnumerable<IFOnlineBlock> directoryInformation = FailsafeOnlineService.GetCompleteDirectoryInformation(AttributesFilter.SkipPrepareForDownload, false, useCachingIfPossible);

                // A null directory skips the loop, and the CRC is still computed over the empty
                // entry list.
                if (IsDirectoryInformationValid(directoryInformation))
                {
                    // Holds the first exception raised while adding blocks. Once it is set, the
                    // remaining blocks are only disposed, not added, and every block is disposed
                    // in either case.
                    ExceptionDispatchInfo failure = null;
                    foreach (IFOnlineBlock onlineBlock in directoryInformation)
                    {
                        try
                        {
                            if (failure == null && ContributesToSignature(onlineBlock))
                            {
                                AddStringToSortedList(BuildCrcString(GetAbsoluteBlockName(onlineBlock), onlineBlock.CheckSum));
                            }
                        }
                        catch (Exception ex)
                        {
                            if (failure == null)
                            {
                                failure = ExceptionDispatchInfo.Capture(ex);
                            }
                        }
                        finally
                        {
                            ((IDisposable)onlineBlock).Dispose();
                        }
                    }

                    if (failure != null)
                    {
                        // Rethrows the first captured exception with its original stack trace,
                        // after all blocks have been disposed.
                        failure.Throw();
                    }
                }

                result = Crc32.Calc(BuildOverAllString().ToCharArray());
            }

            return result;
        }

        private bool ContributesToSignature(IFOnlineBlock fOnlineBlock)
        {
            // A block counts only if the directory marks it as used in the F-program and it is
            // neither the system info DB nor the meta information DB.
            if (fOnlineBlock.UsedInFProgram && !IsSystemInfoDb(fOnlineBlock) && !IsMetaInfoDb(fOnlineBlock))
            {
                return true;
            }

            return false;
        }

        private bool IsDirectoryInformationValid(IEnumerable<IFOnlineBlock> directoryInformation)
        {
            return directoryInformation != null;
        }

        private bool IsMetaInfoDb(IFOnlineBlock block)
        {
            return block.FBlockIdentity.BlockName == BlockName.MetaInformationDb;
        }

        private bool IsSystemInfoDb(IFOnlineBlock block)
        {
            return block.FBlockIdentity.BlockName == BlockName.SystemInfoDb;
        }

        private string GetAbsoluteBlockName(IFOnlineBlock onlineBlock)
        {
            // Example: a block type whose name is FB, with number 5, gives "FB5".
            return onlineBlock.BlockType.ToString() + onlineBlock.Number;
        }
    }
}
