/*
 * Creates the delete, load and overwrite categories by passing the load service data and message
 * generator given at construction to the matching factory method. Every category created by one
 * instance therefore receives the same data and generator.
 */
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class MessageCategoriesCreator : IMessageCategoriesCreator
    {
        private readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;

        /// <summary>
        /// Only stores the references; no argument is checked for null here.
        /// </summary>
        internal MessageCategoriesCreator(ILoadServiceData loadServiceData,
                                        ILoadMessageGenerator loadMessageGenerator, ILoadServiceBLFactory downloadFactory)
        {
            this.LoadServiceData = loadServiceData;
            this.LoadMessageGenerator = loadMessageGenerator;
            m_DownloadServiceBlFactory = downloadFactory;
        }

        private ILoadServiceData LoadServiceData { get; }
        private ILoadMessageGenerator LoadMessageGenerator { get; }

        public IDeleteCategory CreateDeleteCategory()
        {
            return m_DownloadServiceBlFactory.CreateDeleteCategory(LoadServiceData, LoadMessageGenerator);
        }

        public ILoadCategory CreateLoadCategory()
        {
            return m_DownloadServiceBlFactory.CreateLoadCategory(LoadServiceData, LoadMessageGenerator);
        }

        public IOverwriteCategory CreateOverwriteCategory()
        {
            return m_DownloadServiceBlFactory.CreateOverwriteCategory(LoadServiceData, LoadMessageGenerator);
        }
    }
}
