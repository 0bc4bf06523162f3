/*
 * Holds one line of a variable table (address, tag name, format, reference id, mute and
 * comment-line flags, comment text), together with an optional monitor value storage and an
 * optional user value storage. Every property setter stores the value, calls
 * ApplyUnderlayingObjects and marks the line dirty; ApplyUnderlayingObjects drops both value
 * storages when the line is empty or a comment line and otherwise creates any that are missing,
 * taking user value ids from the owning table reached through a delegate. UpdateStorage copies a
 * newer snapshot into this instance and returns the names of the attributes that changed.
 * VarLineStorageNotifications forwards per-line change events from the XML notification source and
 * stays subscribed to it only while it has listeners of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Adapters;
using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    internal class VarLineStorage : IVarLineStorage, IUpdateVarLineStorage
    {
        /// <summary>
        /// Identity of the line: Equals and GetHashCode use only this value, and UpdateStorage
        /// refuses a snapshot with another UId except when only line comments are updated.
        /// </summary>
        private int m_UId;
        
        private string m_Address;
        private string m_Name;
        private Format m_Format;
        private int m_RefId;
        /// <summary>
        /// Writing these public fields directly skips what the Mute and IsCommentLine setters do,
        /// namely setting the dirty flag and creating or removing the value storages.
        /// </summary>
        public bool m_Mute;
        public bool m_IsCommentLine;
        private ICoreTextDataAccess m_Comment;
        private DateTime m_ModifiedTime;
        private IVarValueStorage m_MonitorValueStorage;
        private IVarValueStorage m_UserValueStorage;
        private bool m_Dirty;
        private IVarLineStorageNotifications m_Notifications;
        private bool m_IsDeleted;
        /// <summary>
        /// Returns the owning table; it is used for the parent object, for allocating and recycling
        /// user value ids and for the comment category. GetParent tolerates a null delegate or a
        /// null result.
        /// </summary>
        private Func<IVarTableStorage> m_GetTableObjectFunc;

        /// <summary>
        /// True only when the line was constructed with a non-null XML item.
        /// </summary>
        private bool m_IsPersistent;

        #region IVarLineStorage Members
        
        public int UId 
        { 
            get { return m_UId; } 
        }
        
        public string DisplayAddressString 
        {
            get 
            {
                return m_Address;
            }

            set 
            {
                // The value is stored before ApplyUnderlayingObjects runs because that method
                // reads IsEmpty, which must see the new value; for example, setting an address on
                // a blank line makes it non-empty, so both value storages are created.
                m_Address = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }

        public string DisplayTagString
        {
            get
            {
                return m_Name;
            }
            set 
            {
                m_Name = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }
        
        public Format Format 
        { 
            get
            {
                return m_Format;
            }
            
            set 
            {
                m_Format = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }
        
        public int RefId 
        {
            get 
            {
                return m_RefId;
            }
            
            set 
            {
                m_RefId = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }
        
        public bool Mute 
        {
            get 
            {
                return m_Mute;
            }

            set 
            {
                m_Mute = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }

        }
        
        public bool IsCommentLine 
        {
            get 
            {
                return m_IsCommentLine;
            }
            
            set 
            {
                m_IsCommentLine = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }
        
        public ICoreTextDataAccess Comment 
        {
            get 
            { 
                return m_Comment; 
            }
            
            set 
            {
                m_Comment = value;
                ApplyUnderlayingObjects();
                m_Dirty = true;
            }
        }
        
        public DateTime ModifiedTime 
        { 
            get { return m_ModifiedTime; } 
        }
        
        public IVarValueStorage MonitorValueStorage
        { 
            get { return m_MonitorValueStorage; } 
        }
        
        public IVarValueStorage UserValueStorage 
        { 
            get { return m_UserValueStorage; } 
        }

        public bool Dirty
        {
            get 
            {
                // A change made inside a value storage makes the line count as dirty even though
                // its own flag stays false, because the child flags are OR-ed in here.
                var result = m_Dirty;

                if (m_MonitorValueStorage != null)
                    result |= m_MonitorValueStorage.Dirty;
                
                if (m_UserValueStorage != null)
                    result |= m_UserValueStorage.Dirty;

                return result;
            }
        }

        public bool IsEmpty 
        {
            get 
            { 
                // A line is empty only when every attribute has its default and each value storage
                // is absent or empty itself. A default monitor storage (job Monitor, trigger
                // NO_TRIGGER, checked) and a default modify storage (job Modify, trigger
                // NO_TRIGGER, unchecked) both report empty, so a line holding only those still
                // counts as empty.
                return RefId == 0 && Format == 0 && Comment == null && !IsCommentLine && 
                !Mute && String.IsNullOrEmpty(DisplayAddressString) && String.IsNullOrEmpty(DisplayTagString) &&
                MonitorValueStorageIsEmpty() && UserValueStorageIsEmpty();
            }
        }

        private bool MonitorValueStorageIsEmpty()
        { 
            if (MonitorValueStorage == null)
                return true;
            return MonitorValueStorage.IsEmpty;
        
        }

        private bool UserValueStorageIsEmpty()
        { 
            if (UserValueStorage == null)
                return true;
            return UserValueStorage.IsEmpty;
        }

        public bool IsDeleted 
        { 
            get { return m_IsDeleted; } 
        }
        
        public IVarLineCollectionStorage Children 
        {
            // A line has no child lines, so this is always null.
            get { return null; }
        }

        public IVarLineStorageNotifications Notifications
        {
            get { return m_Notifications; }
        }

        public bool IsPersistent
        {
            get { return m_IsPersistent; }
        }

        #endregion

        /// <summary>
        /// Constructor used for the creation of a persistent value.
        /// </summary>
        public VarLineStorage(IVarItemXml varItemXml, int uId, Func<IVarTableStorage> getTableObjectFunc,
            bool isCommentLine = false, ICoreTextDataAccess comment = null)
        {
            // Only the identity, the table delegate, the comment-line flag and the comment are
            // set; address, name, format and reference id keep their defaults and no value
            // storages are created. The fields are written directly, so no setter logic runs and
            // the line starts clean.
            m_UId = uId;
            m_GetTableObjectFunc = getTableObjectFunc;
            m_IsCommentLine = isCommentLine;
            m_Comment = comment;
            m_ModifiedTime = DateTime.UtcNow;
            m_Dirty = false;
            // Neither constructor activates notifications when the XML item is null.
            m_IsPersistent = varItemXml != null;
            ApplyNotifications(varItemXml);
        }

        /// <summary>
        /// Constructor used for creating a volatile (namely: not persistent) value.
        /// </summary>
        public VarLineStorage(IVarItemXml varItemXml, int uId, Func<IVarTableStorage> getTableObjectFunc, string address, string name,
                              int refId, Format format, IVarValueStorage monitorValueStorage,
                              IVarValueStorage userValueStorage, ICoreTextDataAccess comment = null, bool mute = false)
        {
            // Values are written to the fields rather than the properties, so the given value
            // storages are kept as passed, none are created, and the line starts clean.
            m_UId = uId;
            m_GetTableObjectFunc = getTableObjectFunc;

            m_Address = address;
            m_Name = name;
            m_RefId = refId;
            m_Format = format;
            m_MonitorValueStorage = monitorValueStorage;
            m_UserValueStorage = userValueStorage;
            m_Comment = comment;
            m_Mute = mute;
            // This constructor always produces a variable line, never a comment line.
            m_IsCommentLine = false;            
            m_ModifiedTime = DateTime.UtcNow;
            m_Dirty = false;
            m_IsPersistent = varItemXml != null;
            ApplyNotifications(varItemXml);            
        }

        /// <summary>
        /// After the varItemStorage has been loaded from the persistent memory, the notifications can be activated.
        /// Notifications must not be activated during construction, because then they would be fired 
        /// when the items are loaded from the persistent medium (i.e. NortaVel Unified database).
        /// </summary>
        /// <param name="varItemXml">The dal object from which notifications are activated</param>
        internal void ApplyNotifications(IVarItemXml varItemXml)
        {
            // Notifications are created at most once: the first call with a non-null XML item
            // wins, and later calls cannot replace the wrapper.
            if (m_Notifications != null)
                return;

            // With a null XML item, Notifications stays null, as it does for every line built by
            // the virtual collection.
            if (varItemXml != null)
                m_Notifications = new VarLineStorageNotifications(this, varItemXml.Notifications);
        }

        public ICoreObject GetParent()
        {
            if (m_GetTableObjectFunc == null)
                return null;
            
            // The table is looked up on each call instead of being cached, so the parent reflects
            // whatever table the delegate currently returns.
            var tableStorage = m_GetTableObjectFunc();

            return tableStorage == null ? null : tableStorage.CoreObject;
        }

        public ICoreContext Context 
        {
            get 
            {
                var parent = GetParent();
                return parent == null ? null : parent.Context;
            }
        }

        public IList<string> UpdateStorage(IVarLineStorage currStorage, string changedObjectName)
        {
            var changedAttributeNames = new List<string>();

            // For a line-comment update, only the comment is compared and copied, and the UId
            // check is skipped. The object name is matched ignoring case under the current
            // culture.
            if ("LineComments".Equals(changedObjectName, StringComparison.CurrentCultureIgnoreCase))
            {
                if (CommentHasChanged(Comment, currStorage.Comment))
                {
                    m_Comment = currStorage.Comment;
                    changedAttributeNames.Add("Comment");
                }
            }
            else
            {
                // Any other update must come from a snapshot of the same line; a different UId
                // throws a VatServiceException.
                if (UId != currStorage.UId)
                    throw new VatServiceException("Updating VarLineStorage with differnt UIds is not allowed. ");
                
                // Each attribute is copied through its field, not its setter, so neither the dirty
                // flag nor ApplyUnderlayingObjects is touched; the caller learns about changes
                // from the returned names instead. For example, a snapshot differing in address
                // and mute returns Address and Mute, in that order.
                if (DisplayAddressString != currStorage.DisplayAddressString)
                {
                    m_Address = currStorage.DisplayAddressString;
                    changedAttributeNames.Add("Address");
                }

                if (DisplayTagString != currStorage.DisplayTagString)
                {
                    m_Name = currStorage.DisplayTagString;
                    changedAttributeNames.Add("TagName");
                }

                if (RefId != currStorage.RefId)
                {
                    m_RefId = currStorage.RefId;
                    changedAttributeNames.Add("RefId");
                }

                if (Format != currStorage.Format)
                {
                    m_Format = currStorage.Format;
                    changedAttributeNames.Add("Format");
                }
                
                if (IsCommentLine != currStorage.IsCommentLine)
                {
                    m_IsCommentLine = currStorage.IsCommentLine;
                    changedAttributeNames.Add("IsCommentLine");
                }

                if (Mute != currStorage.Mute)
                {
                    m_Mute = currStorage.Mute;
                    changedAttributeNames.Add("Mute");
                }
                
                // When exactly one side has a monitor storage, the snapshot's instance, which may
                // be null, replaces this one and every monitor attribute name is reported. When
                // both exist, the existing instance is kept and updated, which reports only the
                // fields that really differ. When neither exists, nothing is reported.
                if ((m_MonitorValueStorage == null && currStorage.MonitorValueStorage != null) ||
                    (m_MonitorValueStorage != null && currStorage.MonitorValueStorage == null))
                {
                    // this case could be created by a change of the attribute table (path from volatile to persistent table or
                    // vice versa) or it could be the result of creation or deletion of a line comment
                    // (change in LineComments child of the variable table) 
                    m_MonitorValueStorage = currStorage.MonitorValueStorage;

                    changedAttributeNames.AddRange(VatStringDefs.VarLineAttributeIds.MonitorValueAttributes);
                }
                else if (m_MonitorValueStorage != null && currStorage.MonitorValueStorage != null)
                {
                    changedAttributeNames.AddRange(((IUpdateVarValueStorage)m_MonitorValueStorage).UpdateStorage(currStorage.MonitorValueStorage));
                }
                
                if ((m_UserValueStorage == null && currStorage.UserValueStorage != null) ||
                    (m_UserValueStorage != null && currStorage.UserValueStorage == null))
                {
                    // this case could be created by a change of the attribute table (path from volatile to persistent table or
                    // vice versa) or it could be the result of creation or deletion of a line comment
                    // (change in LineComments child of the variable table) 
                    var job = (m_UserValueStorage == null ? currStorage.UserValueStorage : m_UserValueStorage).Job;

                    m_UserValueStorage = currStorage.UserValueStorage;

                    if (job == VatJob.Modify)
                    {
                        changedAttributeNames.AddRange(VatStringDefs.VarLineAttributeIds.ModifyValueAttributes);
                    }
                    else
                    {
                        changedAttributeNames.AddRange(VatStringDefs.VarLineAttributeIds.ForceValueAttibutes);
                    }
                }
                else if (m_UserValueStorage != null && currStorage.UserValueStorage != null)
                {
                    // Both storages exist, so the existing instance is kept and updated in place;
                    // the cast requires it to implement IUpdateVarValueStorage, which
                    // VarValueStorage does.
                    changedAttributeNames.AddRange(((IUpdateVarValueStorage)m_UserValueStorage).UpdateStorage(currStorage.UserValueStorage));
                }
            }


            return changedAttributeNames;
        }

        private bool CommentHasChanged(ICoreTextDataAccess comment, ICoreTextDataAccess currComment)
        {
            // Two null comments are equal, one null comment is a change, and otherwise the comment
            // objects decide through their own Equals.
            if (comment == null && currComment == null)
                return false;

            if ((comment == null && currComment != null) || (comment != null && currComment == null))
                return true;

            return !comment.Equals(currComment);
        }

        public void SetIsDeleted()
        {
            // Marking a line as deleted cannot be undone here; no member resets the flag.
            m_IsDeleted = true;
        }

        private void ApplyUnderlayingObjects()
        {
            // if line is empty or a comment line, delete the user value and the monitor value
            if (IsEmpty || IsCommentLine)
            {
                // IsEmpty is evaluated while the old storages are still present, and it counts
                // only empty storages as empty. For example, clearing the address of a line
                // holding only default storages makes IsEmpty true, so the monitor storage is
                // dropped and the user value id is handed back to the table.
                DeleteMonitorValue(); 

                DeleteUserValue();
            }
            else
            {
                // the monitor value should always be there (because it holds the data type if the trigger state is off)
                CreateMonitorValue(); 

                // the user value can be there, if the var or var line is forced/modified
                CreateUserValue();
            }
        }

        // create a monitor value with default trigger state (NO_TRIGGER)
        public void CreateMonitorValue()
        {
            // Nothing happens if a monitor storage already exists. A new one gets UId 0, which
            // lets a later VarValueStorage.UpdateStorage adopt the UId of the incoming snapshot.
            if (m_MonitorValueStorage == null)
                m_MonitorValueStorage = new VarValueStorage(0, VatJob.Monitor, PreDefinedTrigger.NO_TRIGGER.ToString(), true);
        }

        public void CreateUserValue()
        {
            if (m_UserValueStorage == null)
            {
                // A force table yields a Force job with the force trigger; any other table yields
                // a Modify job with no trigger. The id comes from the table's next free id, and
                // the table delegate must return a table here because its result is used without a
                // null check.
                bool isForceTable = m_GetTableObjectFunc().IsForceTable;
                VatJob job = isForceTable ? VatJob.Force : VatJob.Modify;
                string triggerName = isForceTable ? PreDefinedTrigger.FORCE_TRIGGER.ToString() : PreDefinedTrigger.NO_TRIGGER.ToString();

                m_UserValueStorage = new VarValueStorage(m_GetTableObjectFunc().GetNextFreeId(), job, triggerName, false);
            }
        }

        private void DeleteMonitorValue()
        {
            m_MonitorValueStorage = null;
        }

        private void DeleteUserValue()
        {
            // The user value's id is returned to the table before the reference is dropped so that
            // the id can be reused. The monitor storage has no id to recycle, so it is simply
            // dropped.
            if (m_UserValueStorage != null)
            {
                m_GetTableObjectFunc().RecycleObjectId(m_UserValueStorage.UId);
                m_UserValueStorage = null;
            }
        }

        public void ForceCreationOfUnderlayingObjects()
        {
            // Unlike ApplyUnderlayingObjects, this ignores IsEmpty and IsCommentLine and creates
            // any missing storage unconditionally.
            CreateMonitorValue();
            CreateUserValue();
        }

        public override bool Equals(object obj)
        {
            // Equality is by UId alone against any IVarLineStorage, so list operations such as
            // Contains and Remove match lines by UId; GetHashCode uses the same value so that it
            // stays consistent.
            var other = obj as IVarLineStorage;

            return other != null ? UId == other.UId : false;
        }

        public override int GetHashCode()
        {
            return UId.GetHashCode();
        }

        #region IVarLineStorageCategory members

        public ICoreObject GetCommentCategory()
        {
            if (Comment == null) 
                return null; 

            // The comment must be a CoreTextAttribute for the cast to succeed; its category is
            // resolved relative to the owning table's core object.
            var textAttribute = (CoreTextAttribute) Comment;

            var tableStorage = m_GetTableObjectFunc();

            return textAttribute.GetCategory(tableStorage.CoreObject);
        }
        #endregion
    }

    /// <summary>
    /// Exposes per-line write and business-logic change events by filtering the XML item's
    /// table-wide events down to the one line it was built for.
    /// </summary>
    internal class VarLineStorageNotifications : IVarLineStorageNotifications
    {
        private IVarLineStorage m_VarLineStorage;
        private IVarItemXmlNotifications m_VarItemXmlNotifications;

        public event VarLineStorageChanged ChangedWrite
        {
            add
            {
                // The wrapper subscribes to the XML source only when the first handler arrives and
                // unsubscribes after the last one leaves, so the source references this wrapper
                // only while someone is listening.
                if (m_ChangedWrite == null) m_VarItemXmlNotifications.VarLineXmlDataChangedWrite += NotificationsOnVarLineXmlDataChangedWrite;
                m_ChangedWrite += value;
            }

            remove
            {
                m_ChangedWrite -= value;
                // The check runs after removal, so removing the last handler detaches from the
                // source. Removing a handler that was never added leaves the subscription as it
                // was.
                if (m_ChangedWrite == null) m_VarItemXmlNotifications.VarLineXmlDataChangedWrite -= NotificationsOnVarLineXmlDataChangedWrite;
            }
        }

        private event VarLineStorageChanged m_ChangedWrite;

        public event VarLineStorageChanged ChangedUpdateBL
        {
            add
            {
                if (m_ChangedUpdateBL == null) m_VarItemXmlNotifications.VarLineXmlDataChangedUpdateBL += NotificationsOnVarLineXmlDataChangedUpdateBL;
                m_ChangedUpdateBL += value;
            }

            remove
            {
                m_ChangedUpdateBL -= value;
                if (m_ChangedUpdateBL == null) m_VarItemXmlNotifications.VarLineXmlDataChangedUpdateBL -= NotificationsOnVarLineXmlDataChangedUpdateBL;
            }
        }

        private event VarLineStorageChanged m_ChangedUpdateBL;

        public VarLineStorageNotifications(IVarLineStorage varLineStorage, IVarItemXmlNotifications varItemXmlNotifications)
        {
            m_VarLineStorage = varLineStorage;
            m_VarItemXmlNotifications = varItemXmlNotifications;
        }

        private void NotificationsOnVarLineXmlDataChangedWrite(object sender, IDictionary<IVarLineStorage, IList<string>> changedItems)
        {
            // The source reports a dictionary of every changed line with its attribute names; the
            // event is forwarded only when this line is one of the keys, and only its own name
            // list is passed on.
            if (m_ChangedWrite != null && changedItems.ContainsKey(m_VarLineStorage))
                m_ChangedWrite(this, changedItems[m_VarLineStorage]);
        }

        private void NotificationsOnVarLineXmlDataChangedUpdateBL(object sender, IDictionary<IVarLineStorage, IList<string>> changedItems)
        {
            // Works the same way as the write path, but for business-logic update changes.
            if (m_ChangedUpdateBL != null && changedItems.ContainsKey(m_VarLineStorage))
                m_ChangedUpdateBL(this, changedItems[m_VarLineStorage]);
        }
    }
}
