using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    /// <summary>
    /// Class contains the MarkState event arguments.
    /// </summary>
    public class MarkStatesEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the idents whose marks changed; the list is passed as given, not copied, and may
        /// be empty.
        /// </summary>
        private readonly List<IIdent> m_Idents;

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkStatesEventArgs" /> class.
        /// </summary>
        /// <param name="idents">Changed idents</param>
        public MarkStatesEventArgs(List<IIdent> idents)
        {
            m_Idents = idents;
        }

        /// <summary>
        /// Gets the changed idents.
        /// </summary>
        public List<IIdent> Idents
        {
            get { return m_Idents; }
        }
    }
}
