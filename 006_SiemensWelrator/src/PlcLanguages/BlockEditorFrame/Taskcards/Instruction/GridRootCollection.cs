/*
 * Top-level grid collection over the whole library structure view, rebuilt through Update whenever
 * the view raises Changed.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridRootCollection : GridNodeCollection
    {        
        private readonly ILibStructureView m_View;

        /// <summary>
        /// Passes a null parent, so top-level grid nodes have none. The null check on the view runs
        /// only after the base constructor has stored it.
        /// </summary>
        public GridRootCollection(ILibStructureView view, VersionService versionService)
            : base (null, view, versionService)
        {
            if(view == null)
            {
                throw new ArgumentNullException("view");
            }

            m_View = view;
            m_View.Changed += HandleCollectionChanged;
        }

        private void HandleCollectionChanged(object sender, EventArgs e)
        {
            Update(m_View);
        }
    }
}
