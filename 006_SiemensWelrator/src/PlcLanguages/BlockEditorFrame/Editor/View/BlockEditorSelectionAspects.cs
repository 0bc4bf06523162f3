namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    using Siemens.Automation.CommonServices;
    using System;

    /// <summary>
    /// Aspect distributor for the block editor.
    /// </summary>
    internal sealed class BlockEditorSelectionAspects : ISelectionAspects, IDisposable
    {
        #region fields

        /// <summary>
        /// Data for property panels (property edit control and property grid).
        /// </summary>
        private ILocalSelectionProvider m_PropertiesSelectionDistributor;

        /// <summary>
        /// Function that creates the data for crossref tab control. Must not be used as request argument!
        /// </summary>
        private readonly Func<ILocalSelectionProvider> m_CrossRefSelectionFactory;

        /// <summary>
        /// Shall be set to true if this object got disposed.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Data for crossref tab control. Must not be used as request argument!
        /// </summary>
        private ILocalSelectionProvider m_CrossRefSelectionDistributor;
        #endregion

        #region ctors

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="propertiesSelectionDistributor">Data for property panels (property edit control and property grid).</param>
        /// <param name="crossRefSelectionFactory">Function that creates the data for crossref tab control. Must not be used as request argument!</param>
        public BlockEditorSelectionAspects(ILocalSelectionProvider propertiesSelectionDistributor, Func<ILocalSelectionProvider> crossRefSelectionFactory)
        {
            // Both arguments are required; a null argument fails here rather than on the first
            // Enquire call.
            if (propertiesSelectionDistributor == null)
            {
                throw new ArgumentNullException("propertiesSelectionDistributor");
            }

            // The factory is called lazily and with no guard, so a null factory has to be rejected
            // now.
            if (crossRefSelectionFactory == null)
            {
                throw new ArgumentNullException("crossRefSelectionFactory");
            }

            // This constructor leaves the cross-reference distributor null, so it is built on the
            // first cross-reference request.
            m_PropertiesSelectionDistributor = propertiesSelectionDistributor;
            m_CrossRefSelectionFactory = crossRefSelectionFactory;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="propertiesSelectionDistributor">Data for property panels (property edit control and property grid).</param>
        /// <param name="crossRefSelectionDistributor">Data for crossref tab control. Must not be used as request argument!</param>
        public BlockEditorSelectionAspects(ILocalSelectionProvider propertiesSelectionDistributor, ILocalSelectionProvider crossRefSelectionDistributor)
        {
            // The cross-reference data is ready up front here, so the factory stays null; the lazy
            // getter never calls it because the field is already set.
            if (propertiesSelectionDistributor == null)
            {
                throw new ArgumentNullException("propertiesSelectionDistributor");
            }

            if (crossRefSelectionDistributor == null)
            {
                throw new ArgumentNullException("crossRefSelectionDistributor");
            }

            m_PropertiesSelectionDistributor = propertiesSelectionDistributor;
            m_CrossRefSelectionDistributor = crossRefSelectionDistributor;
        }

        #endregion ctors

        #region public overridden

        #region ISelectionAspects

        /// <summary>
        /// Resolves a request for a given aspect identification
        /// </summary>
        /// <param name="id">
        /// Identifies the aspect whose data shall be retrieved. <br/>Should be one these:
        /// <ul>
        /// <li>"FrameApplication.PropertyPage.AspectName"</li>
        /// <li>"SelectionAspect.XRef"</li>
        /// </ul>
        /// </param>
        /// <returns>Data for the aspect in question in case <paramref name="id"/> is known, <see langword="null"/> otherwise.</returns>
        public ILocalSelectionProvider Enquire(string id)
        {
            // After Dispose the fields are null, so a request would return null data; throwing
            // makes a use after disposal show up at once.
            if (m_Disposed ==  true)
            {
                throw new ObjectDisposedException("BlockEditorSelectionAspects");
            }

            // An unknown id or a null id matches no case and falls through to a null result
            // instead of an exception.
            switch (id)
            {
                case "FrameApplication.PropertyPage.AspectName":
                    return m_PropertiesSelectionDistributor;

                case "SelectionAspect.XRef":
                    return GetCrossRefSelectionDistributor();
            }

            return null;
        }

        /// <summary>
        /// Gets the cross ref selection distributor.
        /// </summary>
        private ILocalSelectionProvider GetCrossRefSelectionDistributor()
        {
            // The factory runs only once per instance, and every later request gets the same
            // object. If the factory returns null, it runs again on the next request.
            if (m_CrossRefSelectionDistributor != null)
            {
                return m_CrossRefSelectionDistributor;
            }

            m_CrossRefSelectionDistributor = m_CrossRefSelectionFactory();

            return m_CrossRefSelectionDistributor;
        }

        #endregion ISelectionAspects

        #region IDisposable

        /// <summary>
        /// Releases the selection distributors.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Dispose can be called more than once; only the first call has any effect.
            if (m_Disposed)
            {
                return;
            }

            (m_CrossRefSelectionDistributor as IDisposable)?.Dispose();
            // Only the cross-reference distributor is disposed, because it may have been created
            // here. The properties distributor comes from the caller and is only released.
            m_CrossRefSelectionDistributor = null;

            m_PropertiesSelectionDistributor = null;
            m_Disposed = true;
        }

        #endregion IDisposable

        #endregion public overridden
    }
}
