/*
 * Holds one value entry of a variable line: its job (monitor, modify or force), trigger name,
 * checked and collision flags, reference id and input text, keyed by a UId. The setters mark the
 * entry dirty, while the constructor and UpdateStorage leave the dirty flag untouched.
 * UpdateStorage copies a newer snapshot with the same job into this instance and returns attribute
 * names that depend on the job, so some copied changes are not reported. IsEmpty decides whether
 * the entry holds anything beyond its defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.Diagnostic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLProject;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Adapters;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using CoreObject2 = Siemens.Automation.ObjectFrame.CoreObject2;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>Repräsentiert die Monitoringparameter für das Beobachten, Steuern oder Forcen auf einer bestimmten 
    /// Adresse.</summary>
    /// 
    /// <remarks>
    /// Instanzen dieser Klasse verwalten Monitoringparameter für das Beobachten, Steuern oder Forcen auf einer 
    /// bestimmten Operandenadresse. 
    /// </remarks>
    internal class VarValueStorage : IVarValueStorage, IUpdateVarValueStorage
    {
        /// <summary>
        /// A value of 0 means no id has been assigned yet; only then does UpdateStorage take over
        /// the snapshot's UId.
        /// </summary>
        private int m_UId;
        
        /// <summary>
        /// The job is fixed at construction: there is no setter, and UpdateStorage throws when the
        /// snapshot's job differs.
        /// </summary>
        private VatJob m_Job;
        
        private string m_TriggerName;
        
        private bool m_CheckedIntention;
        
        private bool m_HasCheckedCollision;
        
        private int m_RefId;
        
        private string m_InputString;

        private bool m_Dirty;

        #region IVarValueStorageBase Members
        
        public int UId 
        { 
            get { return m_UId; } 
        }
        
        public VatJob Job 
        { 
            get { return m_Job; } 
        }
        
        public string TriggerName 
        { 
            get 
            {
                return m_TriggerName;
            }
            set
            {
                m_TriggerName = value;
                m_Dirty = true;
            }
        }
        
        public bool CheckedIntention 
        { 
            get 
            {
                return m_CheckedIntention;
            }
            set
            {
                m_CheckedIntention = value;
                m_Dirty = true;
            }
        }

        public bool HasCheckedCollision 
        { 
            get 
            {
                return m_HasCheckedCollision;
            }
            set
            {
                m_HasCheckedCollision = value;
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
                m_Dirty = true;
            }
        }
        
        public string InputString 
        {
            get { return m_InputString; }
            set
            {
                m_InputString = value;
                m_Dirty = true;
            }
        }

        public bool Dirty
        {
            get { return m_Dirty; }
        }

        public bool IsEmpty
        {
            get 
            {
                // The condition groups as ((Monitor and checked) or not checked), so a checked
                // flag counts as default only for a Monitor job. For example, a checked Modify
                // entry is never empty, while a checked Monitor entry with trigger NO_TRIGGER, no
                // collision, RefId 0 and no input is empty.
                if ((Job == VatJob.Monitor && CheckedIntention || !CheckedIntention) && HasDefaultOrEmptyTrigger() && !HasCheckedCollision && RefId == 0 && string.IsNullOrEmpty(InputString))
                    return true;
                return false;
            }
        }
        
        private bool HasDefaultOrEmptyTrigger()
        {
            if (String.IsNullOrEmpty(TriggerName))
                return true;
            // A null or empty trigger name, or the no-trigger name in any letter case, counts as
            // default.
            if (s_DefaultTriggerName.Equals(TriggerName, StringComparison.InvariantCultureIgnoreCase))                
                return true;
             return false;
        }
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
        public VarValueStorage(int uid, VatJob job, string triggerName = null,
            bool checkedIntention = false, bool hasCheckedCollision = false, 
                         int refId = 0, string inputString = null)
        {
            // The dirty flag starts false so that a freshly built entry does not make its line
            // appear changed.
            m_UId = uid;
            m_Job = job;
            m_TriggerName = triggerName;
            m_CheckedIntention = checkedIntention;
            m_HasCheckedCollision = hasCheckedCollision;
            m_RefId = refId;
            m_InputString = inputString;
            m_Dirty = false;
        }

        public IList<string> UpdateStorage(IVarValueStorage currStorage)
        {
            IList<string> changedAttributeNames = new List<string>();

            if (UId != currStorage.UId)
            {
                // A stored UId of 0 adopts the snapshot's UId without reporting it as a change; a
                // non-zero mismatch throws. For example, a monitor entry created with UId 0 and
                // updated from UId 7 keeps 7 from then on.
                if (UId != 0)
                    throw new VatServiceException("Updating VarValueStorage with differnt UIds is not allowed. ");
                
                m_UId = currStorage.UId;
            }

            if (Job != currStorage.Job)
                throw new VatServiceException("Updating VarValueStorage with differnt Jobs is not allowed. ");
            
            if (TriggerName != currStorage.TriggerName)
            {
                m_TriggerName = currStorage.TriggerName;

                // The new trigger is always copied, but only a Monitor or Modify job reports it,
                // as MonitorTrigger or ModifyTrigger; a Force job reports nothing.
                var triggerNameAttributeString = GetTriggerNameAttributeString();
                if (triggerNameAttributeString != null) changedAttributeNames.Add(triggerNameAttributeString);
            }
            
            // A difference in either flag copies CheckedIntention and leads to at most one
            // reported name, Checked, which a Monitor job leaves out.
            if (CheckedIntention != currStorage.CheckedIntention || HasCheckedCollision != currStorage.HasCheckedCollision)
            {
                m_CheckedIntention = currStorage.CheckedIntention;

                // The collision flag is copied whenever it differs; it is reported together with
                // CheckedIntention.
                if (HasCheckedCollision != currStorage.HasCheckedCollision)
                {
                    m_HasCheckedCollision = currStorage.HasCheckedCollision;
                }

                var checkedIntentionAttributeString = GetCheckedIntentionAttributeString();
                if (checkedIntentionAttributeString != null) changedAttributeNames.Add(checkedIntentionAttributeString);
            }

            if (RefId != currStorage.RefId)
            {
                // The reference id is reported as UserValueRefId for every job, including Monitor.
                m_RefId = currStorage.RefId;

                var refIdAttributeString = GetRefIdAttributeString();
                if (refIdAttributeString != null) changedAttributeNames.Add(refIdAttributeString);
            }
            
            if (InputString != currStorage.InputString)
            {
                // Input text changes are copied for every job but reported only for jobs other
                // than Monitor.
                m_InputString = currStorage.InputString;

                var inputStringAttributeString = GetInputStringAttributeString();
                if (inputStringAttributeString != null) changedAttributeNames.Add(inputStringAttributeString);
            }
            return changedAttributeNames;
        }

        private string GetInputStringAttributeString()
        {
            if (Job == VatJob.Monitor) return null; // not active here

            return "InputString";
        }

        private string GetRefIdAttributeString()
        {
            return "UserValueRefId";
        }

        private string GetCheckedIntentionAttributeString()
        {
            if (Job == VatJob.Monitor) return null;

            return "Checked";
        }

        private string GetTriggerNameAttributeString()
        {
            if (Job == VatJob.Monitor) return "MonitorTrigger";
            if (Job == VatJob.Modify) return "ModifyTrigger";

            return null;
        }
        #endregion


        
        /// <summary>
        /// Computed once from the no-trigger enum name and used by HasDefaultOrEmptyTrigger.
        /// </summary>
        private static string s_DefaultTriggerName = PreDefinedTrigger.NO_TRIGGER.ToString();
    }
}
