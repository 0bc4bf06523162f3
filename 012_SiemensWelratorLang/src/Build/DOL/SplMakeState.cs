/*
 * Wraps a make-state data access as a domain object. MakeLevel and OffsetsValid read and write
 * straight through to the data access. ForceSetMakeLevel and ReSetMakeLevel pass their level to
 * the matching data access method. Apart from its identity, the object holds no state of its own:
 * that identity is the entity id given at construction plus the bytes taken from it, which Id
 * exposes as a read-only collection.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Automation.DomainObject;
    using System;
    using System.Collections.Generic;

    internal class SplMakeState : ISplMakeState, IDomainObject
    {
        #region Private fields

        private readonly ISplMakeStateDataAccess m_MakeStateDataAccess;

        /// <summary>
        /// The null initializer is always replaced in the constructor by whatever GetData returns.
        /// </summary>
        private readonly byte[] m_Id = null;

        private readonly DomainEntityId m_DomainEntityId;

        #endregion

        #region ISplMakeState

        IReadOnlyCollection<byte> ISplMakeState.Id { get { return m_Id; } }

        /// <summary>
        /// No value is cached here, so a change made through the data access elsewhere shows up on
        /// the next read.
        /// </summary>
        SplMakeLevel ISplMakeState.MakeLevel
        {
            get { return m_MakeStateDataAccess.SplMakeLevel; }
            set { m_MakeStateDataAccess.SplMakeLevel = value; }
        }

        bool ISplMakeState.OffsetsValid
        {
            get { return m_MakeStateDataAccess.OffsetsValid; }
            set { m_MakeStateDataAccess.OffsetsValid = value; }
        }

        #endregion

        #region IDomainObject

        DomainEntityId IDomainObject.EntityId
        {
            get { return m_DomainEntityId; }
        }

        #endregion

        /// <summary>
        /// The entity id is stored before the data access is checked, but a null data access still
        /// throws. As a result, no constructed instance lacks a data access.
        /// </summary>
        internal SplMakeState(DomainEntityId domainEntityId, ISplMakeStateDataAccess makeStateDataAccess)
        {
            m_DomainEntityId = domainEntityId;
            m_Id = domainEntityId.GetData();

            m_MakeStateDataAccess = makeStateDataAccess ?? throw new ArgumentNullException(nameof(makeStateDataAccess));
        }

        void ISplMakeState.ForceSetMakeLevel(SplMakeLevel makeLevel)
        {
            m_MakeStateDataAccess.ForceSetMakeLevel(makeLevel);
        }

        void ISplMakeState.ReSetMakeLevel(SplMakeLevel makeLevel)
        {
            m_MakeStateDataAccess.ReSetMakeLevel(makeLevel);
        }
    }
}
