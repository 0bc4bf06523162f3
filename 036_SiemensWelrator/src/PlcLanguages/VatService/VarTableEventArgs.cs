/*
 * Carries one model-change notification about a VAT object: the constructor stores the core
 * object, the notification type, the change types and the change set, and read-only properties
 * hand them back, so each value is fixed once the instance exists.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    public class VarTableEventArgs : EventArgs
    {
        private ICoreObject m_CoreObject;
        private NotificationType m_NotificationType;
        private ModelChangeTypes m_ModelChangeTypes;
        private IModelChanges m_ModelChanges;

        public ICoreObject CoreObject
        { 
            get { return m_CoreObject; }
        }

        public NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        public ModelChangeTypes ModelChangeTypes
        {
            get { return m_ModelChangeTypes; }
        }

        public IModelChanges ModelChanges
        {
            get { return m_ModelChanges; }
        }

        /// <summary>
        /// No argument is checked here, so the core object and change set are stored as given, even
        /// when null.
        /// </summary>
        public VarTableEventArgs(ICoreObject coreObject, NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            m_CoreObject = coreObject;
            m_NotificationType = notificationType;
            m_ModelChangeTypes = modelChangeTypes;
            m_ModelChanges = modelChanges;
        }
    }
}
