/*
 * Represents one popup menu entry that runs an editor open command on a given core object. The
 * menu text is turned into a string once at construction and returned by ToString. Each read of
 * SmallImage first recomputes Enabled from the command info's related objects, then returns a
 * cached, DPI-scaled 16-pixel bitmap for that state, creating it on first use. Dispose releases
 * both cached bitmaps, and Execute runs the base behaviour before invoking the command.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using System;
using System.Collections.Generic;
using System.Drawing;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.ContextAction
{
    /// <summary>
    /// the command text item of the popup menu 
    /// </summary>
    internal class OpenCmdActionItem : DefaultActionItem
    {
        /// <summary>
        /// the relating IEditorOpenCmdInfo
        /// </summary>
        private IEditorOpenCmdInfo m_OpenCmdInfo;

        private ICoreObject m_CoreObject;

        private string m_MenuText;

        // for DPI (already scaled)
        private Bitmap m_DisabledBitmap;
        private Bitmap m_EnabledBitmap;

        /// <summary>
        /// constructor
        /// </summary>
        public OpenCmdActionItem(MultiLanguageString localizableMenuText, IEditorOpenCmdInfo openCmdInfo, ICoreObject coreObject)
            : base(localizableMenuText)
        {
            // openCmdInfo is required because Execute and SmallImage call it without checking;
            // coreObject may be null and is passed on unchanged.
            if (openCmdInfo == null)
            {
                throw new ArgumentNullException("openCmdInfo");
            }

            // The localizable text is converted here once and stored for ToString.
            m_MenuText = localizableMenuText.ToString();
            m_OpenCmdInfo = openCmdInfo;
            m_CoreObject = coreObject;
        }

        public override string ToString()
        {
            return m_MenuText;
        }

        /// <summary>
        /// execute command
        /// </summary>
        public override void Execute()
        {
            base.Execute();
            m_OpenCmdInfo.InvokeButtonCommand(m_CoreObject);
        }


        /// <summary>
        /// dispose object
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Bitmaps are released only on an explicit Dispose; the fields are nulled so a
            // repeated Dispose skips them.
            if (disposing)
            {
                // for DPI
                if (m_DisabledBitmap != null)
                {
                    m_DisabledBitmap.Dispose();
                    m_DisabledBitmap = null;
                }

                if (m_EnabledBitmap != null)
                {
                    m_EnabledBitmap.Dispose();
                    m_EnabledBitmap = null;
                }
            }
            base.Dispose(disposing);
        }


        public override Image SmallImage
        {
            get
            {
                // Enabled is refreshed on every read so the returned image matches the command's
                // current state.
                DetermineEnabledState();
                if (Enabled)
                {
                    // Each state's bitmap is built once and reused afterwards, so a scaling change
                    // after creation is not picked up.
                    if (m_EnabledBitmap == null)
                    {
                        int scaledSize = DpiAwarenessHelper.GetScaledValue(16);
                        m_EnabledBitmap = new Bitmap(m_OpenCmdInfo.GetButtonEnabledBitmap(), scaledSize, scaledSize);
                    }
                    return m_EnabledBitmap;
                }
                else
                {
                    if (m_DisabledBitmap == null)
                    {
                        int scaledSize = DpiAwarenessHelper.GetScaledValue(16);
                        m_DisabledBitmap = new Bitmap(m_OpenCmdInfo.GetButtonDisabledBitmap(), scaledSize, scaledSize);
                    }
                    return m_DisabledBitmap;
                }
            }
        }


        private void DetermineEnabledState()
        {
            if (m_OpenCmdInfo == null)
            {
                return;
            }

            List<IEditorOpenCmdRelatedObjectInfo> relatedObjects = m_OpenCmdInfo.GetRelatedObjects();
            // With exactly one related object, its parameter name and the core object decide the
            // state. With several, the entry is always enabled. With none or a null list, the
            // command is asked with an empty name and no object.
            if (relatedObjects != null && relatedObjects.Count > 0)
            {
                if (relatedObjects.Count == 1)
                {
                    IEditorOpenCmdRelatedObjectInfo objectInfo = relatedObjects[0];

                    string paramName = objectInfo.GetParamName();
                    Enabled = m_OpenCmdInfo.CanInvokeButtonCommand(paramName, m_CoreObject);
                }
                else
                {
                    Enabled = true;
                }
            }
            else
            {
                Enabled = m_OpenCmdInfo.CanInvokeButtonCommand(string.Empty, null);
            }
        }
    }
}
