using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Logic.Adapter.ThreadSave;
using System.Threading;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// Runs code generation either inline or on a worker thread while the calling thread keeps
    /// ticking progress.
    /// </summary>
    class StlGenWorkerThreadRunner
    {
        //Args for the back ground thread
        IAWLCodeGeneration m_StlCodeGeneration;
        IStation m_UnsynchronizedStation;
        IStation m_StationUsedForStlCodeGeneration;
        IRseSettingsProxy m_RseSettings;
        IProgressWrapper m_ProgressWrapper;

        //Thread communication
        bool m_GenerationThreadFinished;

        //Thread result
        GenerateAWLCodeReturnValue m_GenerationResult;


        internal StlGenWorkerThreadRunner(IAWLCodeGeneration stlCodeGeneration, IStation station, IRseSettingsProxy rseSettings, IProgressWrapper progressWrapper) 
        {
            m_StlCodeGeneration = stlCodeGeneration;
            m_UnsynchronizedStation = station;
            m_RseSettings = rseSettings;
            m_ProgressWrapper = progressWrapper;

            m_GenerationThreadFinished = false;
        }

        /// <summary>
        /// Generates AWL Code for the complete Station in a separated working thread.<para>
        /// Progress is continously updated by the main thread, due to the thread-safe Station-
        /// adapter class.
        /// </para>
        /// </summary>
        /// <returns>GenerateAWLCodeReturnValue containing the generated AWL Code string ond the
        /// additional data required by PASM to generated data block information.</returns>
        internal GenerateAWLCodeReturnValue GenerateWithProgessUpdate()
        {
            //Make a thread-save version of Station, which will be used as some kind of interface
            m_StationUsedForStlCodeGeneration = new SynchronizedStation(m_UnsynchronizedStation);

            //Start the generation in the worker thread
            Thread workerThread = new Thread(this.GenerateStlCode);
            workerThread.Name = "RSE STL Code Generation";
            workerThread.Start();

            //Wait here until the worker thread is ready
            while (!m_GenerationThreadFinished)
            {
                Thread.Sleep(250);

                //UI can be updated in main thread because of thread save adapter call
                m_ProgressWrapper.Tick();
            }

            return m_GenerationResult;
        }

        /// <summary>
        /// Generates the AWL code.
        /// </summary>
        /// <returns></returns>
        /// <remarks>The called methods might show message boxes if necessary.</remarks>
        internal GenerateAWLCodeReturnValue Generate()
        {
            // Runs on the calling thread, so the station does not need the synchronized wrapper.
            m_StationUsedForStlCodeGeneration = m_UnsynchronizedStation;
            GenerateStlCode();

            return m_GenerationResult;
        }

        void GenerateStlCode()
        {
            // Exceptions are swallowed after an assert, so the result keeps its previous value,
            // null on a first run.
            try
            {
                m_GenerationResult = m_StlCodeGeneration.GenerateAWLCode(m_StationUsedForStlCodeGeneration, m_RseSettings);
            }
            catch (System.Exception ex)
            {
                //unhandled Exception was thrown in c++ Teil. Otherwise it would break Simatic Manager
                RseHelper.Assert(false, "Exception in c++ Teil von RSE", ex.Message);
            }
            // Set last, after the result is stored, so the waiting loop reads a finished result.
            m_GenerationThreadFinished = true;
        }
    }
}
