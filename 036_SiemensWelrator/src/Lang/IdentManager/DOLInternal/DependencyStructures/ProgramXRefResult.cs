/*
 * Immutable pair of a core object and a sequence of name strings. The constructor rejects null for
 * either argument, so neither getter can return null. The names sequence is kept as given, not
 * copied, so Names reflects its source.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures
{
    public sealed class ProgramXRefResult
    {
        public ProgramXRefResult(ICoreObject blockOrDatatype, IEnumerable<string> names)
        {
            if (blockOrDatatype == null)
                throw new ArgumentNullException(nameof(blockOrDatatype));

            if (names == null)
                throw new ArgumentNullException(nameof(names));

            m_BlockOrDatatype = blockOrDatatype;
            m_Names = names;
        }

        public ICoreObject BlockOrDatatype
        {
            get { return m_BlockOrDatatype; }
        }

        public IEnumerable<string> Names
        {
            get { return m_Names; }
        }

        private readonly ICoreObject m_BlockOrDatatype;
        private readonly IEnumerable<string> m_Names;
    }
}
