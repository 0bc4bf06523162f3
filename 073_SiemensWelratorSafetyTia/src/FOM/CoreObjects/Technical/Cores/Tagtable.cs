/*
 * Wraps a tag table core object: it hands out its child tags and gets user constants from the
 * safety tag service, and it runs the validity check before each of these lookups.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.TagService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class Tagtable : FailsafeObjectBase, ITagtable
    {
        private readonly IHasUnspecificCpu m_HasUnspecificCpu;
        private ISafetyTagService m_TagService;

        public Tagtable(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IHasUnspecificCpu hasUnspecificCpu, ISafetyTagService safetyTagService) : base(coreObject, failsafeObjectFactory)
        {
            // The CPU source is required and throws when null, while the tag service is stored as
            // given.
            if (hasUnspecificCpu == null)
            {
                throw new ArgumentNullException(nameof(hasUnspecificCpu));
            }
            m_HasUnspecificCpu = hasUnspecificCpu;
            m_TagService = safetyTagService;
        }

        public IEnumerable<IUserConstant> UserConstants
        {
            get
            {
                CheckForIsValid();
                // The constants come from the tag service for this table, not from the table's own
                // child objects.
                return m_TagService.GetUserConstants(this);
            }
        }

        public IEnumerable<ITag> Tags
        {
            get
            {
                CheckForIsValid();
                return GetChildren<ITag>();
            }
        }

        public IUnspecificCpu Cpu => m_HasUnspecificCpu.Cpu;
    }
}
