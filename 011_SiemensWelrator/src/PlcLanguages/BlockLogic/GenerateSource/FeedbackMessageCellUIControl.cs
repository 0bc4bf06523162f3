/*
 * Supplies the message cell control for a name conflict. SetData stores the data object as
 * INameConflictDialogData, and each read of Control builds a new ExternalSourceNameConflictControl
 * from the stored data, so SetData must come first. Dispose only drops the stored reference.
 */
using Siemens.Automation.FrameApplication;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Class implementing the message cell control for name conflict.
    /// </summary>
    public class FeedbackMessageCellUIControl : IMessageCellUIControl, IDisposable
    {

        private INameConflictDialogData m_ControlDataContainer;
        private bool m_Disposed;

        public Control Control
        {
            get
            {
                return new ExternalSourceNameConflictControl( m_ControlDataContainer );

            }
        }


        public void SetData(object data)
        {
            // A non-null object of another type throws InvalidCastException here, while null is
            // stored as is.
            m_ControlDataContainer = (INameConflictDialogData)data;

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    m_ControlDataContainer = null;
                }
            }
            m_Disposed = true;
        }

        public FeedbackMessageCellUIControl()
        {
        }
    }
}
