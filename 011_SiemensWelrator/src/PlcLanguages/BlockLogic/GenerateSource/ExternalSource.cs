using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Implementation of IExternalSource that represents an ExternalSourceData object in an PLC of generic type.
    /// </summary>
    internal class ExternalSource : IExternalSource
    {
        /// <summary>
        /// Every property reads or writes the core attribute set of the wrapped object directly;
        /// nothing is cached here.
        /// </summary>
        private readonly ICoreObject m_SourceObject;
        private readonly IExternalSourceNameService m_NameService;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="externalSourceDataObject">source object serving as external source in a generic target type (must provide ExternalSourceDataObject of PI)</param>
        /// <param name="nameService">Name service needed to exclude name duplications</param>
        public ExternalSource(ICoreObject externalSourceDataObject, IExternalSourceNameService nameService)
        {
            m_SourceObject = externalSourceDataObject;
            m_NameService = nameService;
        }

        /// <see cref="IExternalSource.FileExtension"/>
        public string FileExtension
        {
            get
            {
                ICoreAttributes coreAttributes = (ICoreAttributes)m_SourceObject.GetAttributeSet(typeof(ICoreAttributes));
                return coreAttributes.Subtype;
            }

            set
            {
                // Set the real SubType param as required by import of external sources
                ICoreAttributes coreAttributes = (ICoreAttributes)m_SourceObject.GetAttributeSet(typeof(ICoreAttributes));
                coreAttributes.Subtype = value;
            }
        }

        /// <see cref="IExternalSource.Name"/>
        public string Name
        {
            get
            {
                ICoreAttributes coreAttributes = (ICoreAttributes)m_SourceObject.GetAttributeSet(typeof(ICoreAttributes));
                return coreAttributes.Name;
            }
            set
            {
                ICoreAttributes coreAttributes = (ICoreAttributes)m_SourceObject.GetAttributeSet(typeof(ICoreAttributes));
                coreAttributes.Name = value;
            }
        }

        /// <see cref="IExternalSource.Instance"/>
        public object Instance
        {
            get
            {
                return m_SourceObject;
            }
        }

        /// <see cref="IExternalSource.SetUniqueName"/>
        public void SetUniqueName()
        {
            // Delegates to the name service, which replaces the current name with one that is
            // unique.
            m_NameService.SetUniqueName(m_SourceObject);
        }
    }
}
