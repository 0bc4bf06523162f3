using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// Defines the compiling scope.
    /// </summary>
    public struct CompileScope
    {
        private List<ICoreObject> m_Units;

        /// <summary>
        /// Gets or sets the included units.
        /// </summary>
        /// <remarks>
        /// Can be a block group, system or project folder. Every subfolder will be compiled as well.
        /// </remarks>
        public List<ICoreObject> Units
        {
            // A default struct has a null field. The getter creates the list on first read, but on
            // a copy of the struct that list is lost.
            get { return m_Units ?? (m_Units = new List<ICoreObject>()); }
            set { m_Units = value; }
        }

        /// <summary>
        /// Gets or sets the scope identification mean to predefine scopes and to create “not so” user friendly scopes in code.
        /// </summary>
        public ScopeIdentifier Identifier { get; set; }
    }
}
