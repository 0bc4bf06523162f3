using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Keeps an ordered list of editor intervals for one core object and uses them to decide
    /// whether the object's current time stamp still lies inside an edited span. Only the last
    /// interval may be open, and AddIntervall throws if asked to append after an open last interval
    /// unless the new one shares its Open.
    /// </summary>
    public class ConsistencyChecker
    {
        private ICoreObject  m_CoreObject;
        private List<EditorIntervall> m_List;
        /// <summary>
        /// Both callbacks may be null after ClearEvents, and the methods that call them check for
        /// that first.
        /// </summary>
        private ReadCurrentObjectTimestamp m_ReadCurrentObjectTimestamp;
        private UpdateBusinessLogicConsistency m_UpdateBusinessLogicConsistency;

        /// <summary>
        /// Gets the referenced <see cref="ICoreObject"/>.
        /// </summary>
        public ICoreObject CoreObject
        {
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Creates one instance of the <see cref="ConsistencyChecker"/> class.
        /// </summary>
        /// <param name="coreObject">The instance of the <see cref="ICoreObject"/> referenced by this checker</param>
        /// <param name="readCurrentObjectTimestamp">Callback to read the current time stamp</param>
        /// <param name="updateBusinessLogicConsistency">Callback to update the business logic</param>
        internal ConsistencyChecker(ICoreObject coreObject, ReadCurrentObjectTimestamp readCurrentObjectTimestamp,
                                    UpdateBusinessLogicConsistency updateBusinessLogicConsistency)
        {
            m_CoreObject = coreObject;
            m_List = new List<EditorIntervall>();
            m_ReadCurrentObjectTimestamp = readCurrentObjectTimestamp;
            m_UpdateBusinessLogicConsistency = updateBusinessLogicConsistency;
        }

        /// <summary>
        /// Adds an intervall.
        /// </summary>
        /// <param name="intervall">The new intervall</param>
        public void AddIntervall(EditorIntervall intervall)
        {
            if (intervall == null)
                throw new ArgumentNullException("intervall");

            if (m_List.Count > 0)
            {
                // Same Open and Adapt as the last entry means the editor reopened the same state,
                // so the last interval is reopened instead of adding a duplicate.
                if (m_List[m_List.Count - 1].Open == intervall.Open && m_List[m_List.Count - 1].Adapt == intervall.Adapt)
                {
                    ReopenTheLastInterval();
                    return;
                }

                // A fresh interval (Open equal to Adapt) with the last entry's Open pulls the last
                // Adapt back to it. Example: last [10;15], new [10;10] gives last [10;10],
                // reopened.
                if (m_List[m_List.Count - 1].Open == intervall.Open &&
                    intervall.Open == intervall.Adapt &&
                    m_List[m_List.Count - 1].Adapt >= intervall.Adapt)
                {
                    m_List[m_List.Count - 1].Adapt = intervall.Adapt;
                    ReopenTheLastInterval();
                    return;
                }

                // When the first interval was never adapted and started later than the new one,
                // the new interval takes its slot and inherits its Close, so the list start moves
                // earlier instead of growing.
                if (m_List.Count >= 1 && m_List[0].Open == m_List[0].Adapt && m_List[0].Open > intervall.Open)
                {
                    EditorIntervall tmp = m_List[0];
                    m_List[0] = intervall;
                    if (tmp.Close != null)
                        m_List[0].SetClose(tmp.Close);
                    ReopenTheLastInterval();
                    return;
                }

                for (int i = 0; i < m_List.Count; i++)
                {
                    // The new interval lies wholly inside an existing one with the same Adapt, so
                    // nothing new is recorded.
                    if (m_List[i].Open <= intervall.Open && intervall.Open <= m_List[i].Close &&
                        m_List[i].Open <= intervall.Adapt && intervall.Adapt <= m_List[i].Close &&
                        m_List[i].Adapt == intervall.Adapt)
                    {
                        ReopenTheLastInterval();
                        return;
                    }

                    if (intervall.Open == intervall.Adapt)
                    {
                        // A fresh interval that starts inside an existing span, Close excluded,
                        // adds nothing. If that span is still open, Close is null and the
                        // comparison is false.
                        if (m_List[i].Open <= intervall.Open && intervall.Open < m_List[i].Close)
                        {
                            ReopenTheLastInterval();
                            return;
                        }
                    }

                    if (i + 1 < m_List.Count)
                    {
                        // A fresh interval that falls in the gap between interval i's Close and
                        // the next interval's Open is also treated as already covered.
                        if (intervall.Open == intervall.Adapt && m_List[i].Close <= intervall.Open && intervall.Open < m_List[i + 1].Open)
                        {
                            ReopenTheLastInterval();
                            return;
                        }
                    }

                    if (i > 0)
                    {
                        // Same replacement as for the first entry, applied to later unadapted
                        // entries that start after the new interval.
                        if (m_List[i].Open == m_List[i].Adapt && m_List[i].Open > intervall.Open)
                        {
                            EditorIntervall tmp = m_List[i];
                            m_List[i] = intervall;
                            if (tmp.Close != null)
                                m_List[i].SetClose(tmp.Close);
                            ReopenTheLastInterval();
                            return;
                        }
                    }
                }

                // A fresh interval starting exactly at the last Adapt continues the last interval.
                if (m_List[m_List.Count - 1].Adapt == intervall.Open)
                {
                    if (intervall.Open == intervall.Adapt)
                    {
                        ReopenTheLastInterval();
                        return;
                    }
                }

                // Appending after an open last interval is allowed only when Open matches and
                // Adapt differs. Then the new object replaces the last one and is not appended
                // again below.
                if (m_List[m_List.Count - 1].Close == null)
                {
                    if (m_List[m_List.Count - 1].Open == intervall.Open && m_List[m_List.Count - 1].Adapt != intervall.Adapt)
                    {
                        m_List[m_List.Count - 1] = intervall;
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Cannot create new intervall if the last one is is not closed");
                    }
                }
            }

            // Contains uses reference equality here because EditorIntervall does not override
            // Equals, so only the same instance is filtered.
            if (!m_List.Contains(intervall))   // stop duplicate entries
                m_List.Add(intervall);
        }

        /// <summary>
        /// Changes the adapt time stamp if possible.  e.g. this method does not change closed intervalls
        /// </summary>
        /// <param name="adaptTimeStamp">the new time stamp</param>
        public void ChangeAdaptTimestamp(DateTime adaptTimeStamp)
        {
            if (m_List.Count == 0)
                throw new System.InvalidOperationException("Cannot change adapt timestamp if no intervalls are defined yet.");

            EditorIntervall lastIntervall = m_List[m_List.Count - 1];
            // Closed intervals keep their Adapt; a late adapt after closing is ignored silently.
            if (lastIntervall.Close != null)
                return;

            lastIntervall.Adapt = adaptTimeStamp;
        }

        /// <summary>
        /// Close the intervall
        /// </summary>
        /// <param name="closeTimeStamp">the time stamp to use for closing</param>
        public void CloseIntervall(DateTime closeTimeStamp)
        {
            if (m_List.Count == 0)
                throw new System.InvalidOperationException("Cannot close intervall if no intervalls are defined yet.");

            // If the close time falls into an older, already closed interval, the last interval is
            // closed at its own Adapt instead of at the given time.
            int index = FindIntervallIndex(closeTimeStamp);

            if (index == -1)
            {
                if (m_List[m_List.Count - 1].Close == null)
                    m_List[m_List.Count - 1].SetClose(m_List[m_List.Count - 1].Adapt);
                return;
            }
            else if (index != -1)
            {
                if (m_List[index].Close != null)
                {
                    if (m_List[m_List.Count - 1].Close == null)
                        m_List[m_List.Count - 1].SetClose(m_List[m_List.Count - 1].Adapt);
                    return;
                }
            }

            // Reached only when the found interval is open, which with a single open entry at the
            // end is the last one.
            if (m_List[m_List.Count - 1].Close != null)
                throw new System.InvalidOperationException("Cannot close intervall if it is already closed");

            m_List[m_List.Count - 1].SetClose(closeTimeStamp);
        }

        /// <summary>
        /// Checks if the current time stamp is part of a intervall.
        /// </summary>
        /// <remarks>A intervall startes with the Open, ends with Adapt exclusive</remarks>
        public bool CheckAdaptConsistency()
        {
            // No reader or no current time stamp both count as inconsistent.
            if (m_ReadCurrentObjectTimestamp == null)
                return false;

            CurrentTimeStampEventArgs args = new CurrentTimeStampEventArgs();
            m_ReadCurrentObjectTimestamp(this, args);

            if (args.CurrentTimeStamp == null)
                return false;

            DateTime timeStamp = (DateTime)args.CurrentTimeStamp;

            int index = FindIntervallIndex(timeStamp);

            if (index == -1)
            {
                // A time stamp before a never-adapted first interval counts as consistent, since
                // no edit has happened yet at that point.
                if (m_List.Count > 0 && m_List[0].Open == m_List[0].Adapt)
                {
                    if (timeStamp < m_List[0].Open)
                    {
                        return true;
                    }
                }
                return false;
            }

            // For the open interval, stamps in [Open, Adapt) are older than the last edit and
            // therefore inconsistent; at or after Adapt they match.
            if (m_List[index].Close == null)
            {
                if (m_List[index].Open <= timeStamp)
                {
                    if (timeStamp < m_List[index].Adapt)
                        return false;
                }
                return true;
            }
            else
            {
                // For a closed interval, a stamp in [Adapt, Close) matches. Example: [10;12;20]
                // accepts 12 to 19 and rejects 10 and 11.
                if (m_List[index].Adapt <= timeStamp)
                {
                    if (timeStamp < m_List[index].Close)
                        return true;
                }

                // A stamp in the gap up to an unadapted next interval also matches, because that
                // interval has not changed anything yet.
                if (m_List[index].Close <= timeStamp && index + 1 < m_List.Count)
                {
                    if (timeStamp <= m_List[index + 1].Open && m_List[index + 1].Open == m_List[index + 1].Adapt)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Find the intervall for a time stamp.
        /// </summary>
        /// <param name="currentTimeStamp">the time stamp</param>
        /// <returns>-1 if no matching intervall is found or the index number</returns>
        private int FindIntervallIndex(DateTime currentTimeStamp)
        {
            int index = -1;
            for (int i = 0; i < m_List.Count; i++)
            {
                if (m_List[i].Open <= currentTimeStamp)
                {
                    if (m_List[i].Close == null)
                    {
                        index = i;

                        break;
                    }
                    else if (currentTimeStamp <= m_List[i].Close)
                    {
                        for (int j = i + 1; j < m_List.Count; j++)
                            if (m_List[j].Open <= currentTimeStamp && m_List[j].Adapt <= currentTimeStamp)
                            {
                                return j;
                            }

                        index = i;
                    }

                    if (i + 1 < m_List.Count)
                    {
                        if (m_List[i].Close <= currentTimeStamp && currentTimeStamp < m_List[i + 1].Open)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Reduces the list to one open interval. If the last one is closed, the list is simply
        /// emptied. Without a reader callback the last interval is kept.
        /// </summary>
        internal void ClearOldIntervalls()
        {
            if (m_List.Count > 0)
            {
                if (m_List[m_List.Count - 1].Close != null)
                {
                    m_List.Clear();
                    return;
                }

                CurrentTimeStampEventArgs args = new CurrentTimeStampEventArgs();
                if (m_ReadCurrentObjectTimestamp != null)
                    m_ReadCurrentObjectTimestamp(this, args);
                EditorIntervall lastIntervall;
                if (args.CurrentTimeStamp == null)
                {
                    lastIntervall = m_List[m_List.Count - 1];
                }
                else
                {
                    DateTime timeStamp = (DateTime)args.CurrentTimeStamp;
                    int index = FindIntervallIndex(timeStamp);
                    if (index < 0)
                    {
                        lastIntervall = m_List[m_List.Count - 1];
                    }
                    else
                    {
                        lastIntervall = m_List[index];
                    }

                    // Adapt is lowered only when the stamp lies before both Open and Adapt.
                    if (timeStamp < lastIntervall.Adapt && timeStamp < lastIntervall.Open)
                    {
                        lastIntervall.Adapt = timeStamp;
                    }
                }

                m_List.Clear();
                // A new instance is added, so the list keeps no shared reference to an interval
                // that was closed or handed out earlier.
                m_List.Add(new EditorIntervall(lastIntervall.Open, lastIntervall.Adapt));
            }
        }

        /// <summary>
        /// Drops every interval after the one containing the current stamp and reopens that one, so
        /// the list ends with a single open interval again.
        /// </summary>
        internal void ClearNewerIntervalls()
        {
            if (m_ReadCurrentObjectTimestamp == null)
                return;

            CurrentTimeStampEventArgs args = new CurrentTimeStampEventArgs();

            m_ReadCurrentObjectTimestamp(this, args);

            if (args.CurrentTimeStamp == null)
                return;

            DateTime timeStamp = (DateTime)args.CurrentTimeStamp;

            int index = FindIntervallIndex(timeStamp);

            if (index == -1)
                return;

            List<EditorIntervall> lr = new List<EditorIntervall>();
            // Removal happens from a collected copy because Remove during index iteration would
            // shift positions.
            for (int i = m_List.Count - 1; i > index; i--)
                lr.Add(m_List[i]);

            foreach (EditorIntervall intervall in lr)
                m_List.Remove(intervall);

            if (index >= 0 && index < m_List.Count)
            {
                if (m_List[index].Close != null)
                    m_List[index].SetClose(null);
            }
        }

        internal void UpdateBusinessLogic()
        {
            if (m_UpdateBusinessLogicConsistency == null)
                return;
            m_UpdateBusinessLogicConsistency(this, EventArgs.Empty);
        }

        /// <summary>
        /// Used at start up to clear events used during handling.
        /// </summary>
        /// <remarks>
        /// The object is serialized and therefore the used event receiver must be removed before.
        /// </remarks>
        internal void ClearEvents()
        {
            m_ReadCurrentObjectTimestamp = null;
            m_UpdateBusinessLogicConsistency = null;
        }

        private void ReopenTheLastInterval()
        {
            // SetClose(null) throws on an open interval, so the guard is required.
            if (m_List[m_List.Count - 1].Close != null)
                m_List[m_List.Count - 1].SetClose(null);
        }
    }

    /// <summary>
    /// One edit span: Open is when it started, Adapt is the last change, Close is null while still
    /// open. Open and Adapt are never null after construction.
    /// </summary>
    public class EditorIntervall
    {
        private DateTime? m_Open;
        private DateTime? m_Adapt;
        private DateTime? m_Close;

        /// <summary>
        /// The first time stamp of a intervall.
        /// </summary>
        public DateTime? Open
        {
            get { return m_Open; }
        }

        /// <summary>
        /// The time stamp for the last modification in the intervall.
        /// </summary>
        public DateTime? Adapt 
        {
            get { return m_Adapt; } 
            // Settable inside the assembly only; ConsistencyChecker adjusts it while the interval
            // is open.
            internal set { m_Adapt = value; }
        }

        /// <summary>
        /// The time stamp for closing the intervall.
        /// </summary>
        public DateTime? Close 
        {
            get { return m_Close; } 
        }

        /// <summary>
        /// Is this intervall still open?
        /// </summary>
        public bool IsOpenIntervall 
        {
            get
            {
                if (Close == null)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Init the editor intervall
        /// </summary>
        /// <param name="open">time stamp while and after the intervall has been opened</param>
        /// <param name="adapt">time stamp while and after the intervall has been last adapted</param>
        public EditorIntervall(DateTime? open, DateTime? adapt)
        {
            if (open == null)
                throw new ArgumentNullException("open");
            if (adapt == null)
                throw new ArgumentNullException("adapt");

            m_Open = open;
            m_Adapt = adapt;
            m_Close = null;
        }

        /// <summary>
        /// Sets the close time stamp of the intervall.  Can be used to re-open the intervall.
        /// </summary>
        /// <param name="close">the new close time stamp</param>
        public void SetClose(DateTime? close)
        {
            if (Close != null && close != null)
                throw new System.InvalidOperationException("Cannot close intervall if it is already closed");
            if (Close == null && close == null)
                throw new System.InvalidOperationException("Cannot reopen intervall if it is not closed");

            m_Close = close;
        }

        public override string ToString()
        {
            return string.Format("[{0};{1};{2}]", m_Open, m_Adapt, m_Close);
        }
    }

    /// <summary>
    /// Event args to notify globally that an undo stack has changed.
    /// Sheet or module have to be determined by other information.
    /// </summary>
    public class UndoStackChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stackBroken">If the stack has be broken by coding</param>
        /// <param name="undoStackSize">New size of the undo stack</param>
        /// <param name="redoStackSize">New size of the redo stack</param>
        public UndoStackChangedEventArgs(bool stackBroken, int undoStackSize, int redoStackSize)
        {
            StackBroken = stackBroken;
            UndoStackSize = undoStackSize;
            RedoStackSize = redoStackSize;
        }

        /// <summary>
        /// If the undo stack has been broken.
        /// </summary>
        public bool StackBroken { get; }

        /// <summary>
        /// The new undo stack size
        /// </summary>
        public int UndoStackSize { get; }

        /// <summary>
        /// The new redo stack size
        /// </summary>
        public int RedoStackSize { get; }
    }
}

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Contains definitions for the object ids of graph elements.
    /// </summary>
    public class GraphGsrDefinitions
    {
        #region ObjectId Schema
        /// <summary>
        /// Placeholder for network ID of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_NETID = "NTID";

        /// <summary>
        /// Placeholder for step number of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_STEPNUM = "SNUM";

        /// <summary>
        /// Placeholder for transition number of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_TRANSNUM = "TNUM";

        /// <summary>
        /// Placeholder for sequence number of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_SEQNUM = "SNUM";

        /// <summary>
        /// Placeholder for deleted suffix of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_DELETED = "DE";

        /// <summary>
        /// String that is placed in the type attribute of an element placeholder if the element was
        /// browseable but not opened yet.
        /// </summary>
        public const string GRAPH_BROWSEABLE_TYPE = "GraphType";

   
        /// <summary>
        /// Placeholder for step phase of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_STEP = "STEP";

        /// <summary>
        /// Placeholder for transition phase of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_TRANS = "TRANS";

        /// <summary>
        /// Placeholder for svid of GraphCorrElementKeyNt.
        /// </summary>
        public const string OBJECT_ID_PLACEHOLDER_SVID = "SVID";

        /// <summary>
        /// Name of the GraphStepProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_STEP = "GraphStep";

        /// <summary>
        /// Name of the GraphTransitionProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_TRANSITION = "GraphTransition";

        /// <summary>
        /// Name of the GraphJumpProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_JUMP = "GraphJump";

        /// <summary>
        /// Name of the GraphSequenceProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_SEQUENCE = "GraphSequence";

        /// <summary>
        /// Name of the GraphActionListProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_ACTIONLIST = "GraphActionList";

        /// <summary>
        /// Name of the GraphPermPostOpsProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_PERM_POST_OPS = "GraphPermPostOps";

        /// <summary>
        /// Name of the GraphPermPreOpsProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_PERM_PRE_OPS = "GraphPermPreOps";

        /// <summary>
        /// Name of the GraphInterlockProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_INTERLOCK = "GraphInterlock";

        /// <summary>
        /// Name of the GraphSupervisionProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_SUPERVISION = "GraphSupervision";

        /// <summary>
        /// Name of the GraphAlarmsSettingsProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_ALARMS_SETTINGS = "GraphAlarmsSettings";

        /// <summary>
        /// Name of the GraphAlarmSupervisionCategoryProperties COM domain object.
        /// </summary>
        public const string TYPE_NAME_ALARM_SUPERVISION_CATEGORY = "GraphAlarmSupervisionCategory";

        /// <summary>
        /// Name of the GraphLadFbdNetwork COM domain object.
        /// </summary>
        public const string TYPE_NAME_LAD_FBD_NETWORK = "GraphLadFbdNetwork";

        /// <summary>
        /// The format of the ObjectId of the StepProperties.
        /// </summary>
        public const string OBJECT_ID_STEP = TYPE_NAME_STEP + "#" + OBJECT_ID_PLACEHOLDER_NETID +
                                                               OBJECT_ID_PLACEHOLDER_STEPNUM +
                                                               OBJECT_ID_PLACEHOLDER_DELETED;

        /// <summary>
        /// The format of the ObjectId of the TransitionProperties.
        /// </summary>
        public const string OBJECT_ID_TRANS = TYPE_NAME_TRANSITION + "#" + OBJECT_ID_PLACEHOLDER_NETID +
                                                                    OBJECT_ID_PLACEHOLDER_TRANSNUM +
                                                                    OBJECT_ID_PLACEHOLDER_DELETED;

        /// <summary>
        /// The format of the ObjectId of the JumpProperties.
        /// </summary>
        public const string OBJECT_ID_JUMP = TYPE_NAME_JUMP + "§" + OBJECT_ID_PLACEHOLDER_TRANS +
                                                            "§" + OBJECT_ID_PLACEHOLDER_STEP;

        /// <summary>
        /// The format of the ObjectId of the SequenceProperties.
        /// </summary>
        public const string OBJECT_ID_SEQUENCE = TYPE_NAME_SEQUENCE + "#" + OBJECT_ID_PLACEHOLDER_NETID +
                                                                     OBJECT_ID_PLACEHOLDER_SEQNUM;

        /// <summary>
        /// The format of the ObjectId of the ActionListProperties.
        /// </summary>
        public const string OBJECT_ID_ACTIONLIST = TYPE_NAME_ACTIONLIST + "#" + OBJECT_ID_PLACEHOLDER_NETID;

        /// <summary>
        /// The format of the ObjectId of the PermPostOpsProperties.
        /// </summary>
        public const string OBJECT_ID_PERM_POST_OPS = TYPE_NAME_PERM_POST_OPS + "#" + OBJECT_ID_PLACEHOLDER_NETID;

        /// <summary>
        /// The format of the ObjectId of the PermPreOpsProperties.
        /// </summary>
        public const string OBJECT_ID_PERM_PRE_OPS = TYPE_NAME_PERM_PRE_OPS + "#" + OBJECT_ID_PLACEHOLDER_NETID;

        /// <summary>
        /// The format of the ObjectId of the InterlockProperties.
        /// </summary>
        public const string OBJECT_ID_INTERLOCK = TYPE_NAME_INTERLOCK + "#" + OBJECT_ID_PLACEHOLDER_NETID +
                                                                     OBJECT_ID_PLACEHOLDER_SEQNUM;

        /// <summary>
        /// The format of the ObjectId of the SupervisionProperties.
        /// </summary>
        public const string OBJECT_ID_SUPERVISION = TYPE_NAME_SUPERVISION + "#" + OBJECT_ID_PLACEHOLDER_NETID +
                                                                        OBJECT_ID_PLACEHOLDER_SEQNUM;

        /// <summary>
        /// The format of the ObjectId of the GraphAlarmsSupervisionCategoryProperties.
        /// </summary>
        public const string OBJECT_ID_ALARM_SUPERVISION_CATEGORY = TYPE_NAME_ALARM_SUPERVISION_CATEGORY + "#" +
                                                                         OBJECT_ID_PLACEHOLDER_NETID +
                                                                         OBJECT_ID_PLACEHOLDER_SVID;

        /// <summary>
        /// The format of the ObjectId of the AlarmSettingsProperties.
        /// </summary>
        public const string OBJECT_ID_ALARMS_SETTINGS = TYPE_NAME_ALARMS_SETTINGS + "#" + OBJECT_ID_PLACEHOLDER_NETID;

        /// <summary>
        /// The format of the ObjectId of the LadFbbNetworkProperties.
        /// </summary>
        public const string OBJECT_ID_LAD_FBD_NETWORK = TYPE_NAME_LAD_FBD_NETWORK + "#" + OBJECT_ID_PLACEHOLDER_NETID;
        #endregion
    }
}
