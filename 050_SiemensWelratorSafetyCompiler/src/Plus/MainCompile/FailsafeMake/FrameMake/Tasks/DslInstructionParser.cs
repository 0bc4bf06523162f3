namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Flx;
    using Siemens.Welrator.Safety.Flx.Parsing;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Provider for parsing all dsl instrucitons.
    /// </summary>
    internal class DslInstructionParser : AbstractDlc, IDslInstructionParser, IDisposable
    {
        /// <summary>
        /// Exactly one frame make resource is required; zero or several make construction throw.
        /// </summary>
        private readonly DslInstructionTreeLoadingTask m_FrameMakeXmlTreeTask;
        private readonly IList<DslInstructionTreeLoadingTask> m_CoverMakeXmlTreeTasks;
        private bool m_Disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DslInstructionParser"/> class.
        /// </summary>
        private DslInstructionParser()
        {
            IDeserializer<DslInstructionRoot> xmlDeserializer = new XmlDeserializer<DslInstructionRoot>();
            ILoadingFactory<DslInstructionRoot> loadingFactory = new LoadingFactory<DslInstructionRoot>(xmlDeserializer);
            foreach (var frameResourceFile in FlxFacade.FrameMake.Files)
            {
                if (m_FrameMakeXmlTreeTask != null)
                {
                    throw new InvalidOperationException("Unexpectedly multiple frame make xml resources found.");
                }

                m_FrameMakeXmlTreeTask = new DslInstructionTreeLoadingTask(loadingFactory, frameResourceFile);
            }

            if (m_FrameMakeXmlTreeTask == null)
            {
                throw new InvalidOperationException("No frame make xml resources found.");
            }

            // Cover trees use their own loading factory, while the XML deserializer is shared with
            // the frame tree.
            ILoadingFactory<DslInstructionRoot> coverLoadingFactory = new LoadingFactory<DslInstructionRoot>(xmlDeserializer);
            // Nine is only an initial capacity; any number of cover resources, including none, is
            // accepted.
            m_CoverMakeXmlTreeTasks = new List<DslInstructionTreeLoadingTask>(9);
            foreach (var coverResourceFile in FlxFacade.CoverMake.Files)
            {
                m_CoverMakeXmlTreeTasks.Add(new DslInstructionTreeLoadingTask(coverLoadingFactory, coverResourceFile));
            }
        }

        /// <summary>
        /// Gets the frame make xml tree.
        /// </summary>
        /// <returns>The dsl instruction xml tree.</returns>
        DslInstructionRoot IDslInstructionParser.GetFrameMakeXmlTree()
        {
            // Result may block until the frame tree has loaded, and it surfaces any loading error
            // here.
            return m_FrameMakeXmlTreeTask.Result;
        }

        /// <summary>
        /// Gets the cover make xml trees.
        /// </summary>
        /// <returns>The dsl instruction xml trees.</returns>
        IEnumerable<DslInstructionRoot> IDslInstructionParser.GetCoverMakeXmlTrees()
        {
            // Trees are yielded in resource order and each Result is awaited only when the
            // enumerator reaches it.
            foreach (DslInstructionTreeLoadingTask task in m_CoverMakeXmlTreeTasks)
            {
                yield return task.Result;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing; the loading tasks are disposed
            // even when disposing is false.
            if (!m_Disposed)
            {
                m_FrameMakeXmlTreeTask.Dispose();
                foreach (DslInstructionTreeLoadingTask task in m_CoverMakeXmlTreeTasks)
                {
                    task.Dispose();
                }

                m_Disposed = true;
            }
        }
    }
}
