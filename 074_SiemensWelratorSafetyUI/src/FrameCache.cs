using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Maps object ids to open editor frames; an entry lives from ManifestFrame until the frame's
    /// Closing event.
    /// </summary>
    internal class FrameCache : IFrameCache
    {
        #region Locals
        private readonly Dictionary<ObjectId, IFrame> m_EditorDictionary = new Dictionary<ObjectId, IFrame>();
        /// <summary>
        /// The index operator to return an the Editorframe for the given id
        /// </summary>
        /// <param name="keyObject">The object id</param>
        public IFrame this[ObjectId keyObject]
        {
            get
            {
                // Throws KeyNotFoundException for an id with no open frame; use TryGetValue when
                // presence is uncertain.
                return this.m_EditorDictionary[keyObject];
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Manifests the input id with the editorform into the dictionary
        /// </summary>
        /// <param name="keyObject">The object id</param>
        /// <param name="editorFrame">The editor form for the fail safe object</param>
        public void ManifestFrame(ObjectId keyObject, IFrame editorFrame)
        {
            // The handlers are attached before the add; if the id is already present, Add throws
            // and the frame stays subscribed without being cached.
            editorFrame.Closing += this.EditorFrameClosing;
            editorFrame.VisibleChanging += this.EditorFrameVisibleChanging;
            // Only one frame per id: a second frame for the same id throws instead of replacing
            // the first.
            this.m_EditorDictionary.Add(keyObject, editorFrame);
        }


        /// <summary>
        /// Try to get the frame with the given object id.
        /// </summary>
        /// <param name="keyObject">The object id</param>
        /// <param name="frame">The Frame</param>
        /// <returns>True if a frame exists for the object id.</returns>
        public bool TryGetValue(ObjectId keyObject, out IFrame frame)
        {
            return this.m_EditorDictionary.TryGetValue(keyObject, out frame);
        }

        /// <summary>
        /// Check, if an object id exists
        /// </summary>
        /// <param name="keyObject">The object id</param>
        /// <returns>True if the object id exists.</returns>
        public bool ContainsKey(ObjectId keyObject)
        {
            return this.m_EditorDictionary.ContainsKey(keyObject);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handles the FrameClosing event of the frame.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void EditorFrameClosing(object sender, CancelEventArgs e)
        {
            IFrame editorFrame = (IFrame)sender;
            // Single requires the sender to be cached exactly once; a frame stored under two ids,
            // or one not stored, makes it throw.
            ObjectId key = this.m_EditorDictionary.Single(t => t.Value.Equals(editorFrame)).Key;
            editorFrame.Closing -= this.EditorFrameClosing;
            editorFrame.VisibleChanging -= this.EditorFrameVisibleChanging;
            // The handlers are removed before the entry is dropped, so a closed frame keeps no
            // reference back to this cache.
            this.m_EditorDictionary.Remove(key);
        }

        /// <summary>
        /// Called when [editor frame visible changing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void EditorFrameVisibleChanging(object sender, EventArgs e)
        {
            IFrame frame = (IFrame)sender;
            // Frames with no controls, no editor-frame service, or a non-SafetyView first view are
            // ignored.
            if (this.TryGetSafetyView(frame, out ISafetyView safetyView) == false)
            {
                return;
            }

            // Only when the frame is being hidden and the blocks leaf is selected is the blocks
            // view made the active control again.
            if (safetyView.SelectedLeaf.FailsafeLeaf == FailsafeLeaf.Blocks && frame.Visible == false)
            {
                IFailsafeBlocksLeaf failsafeBlocksLeaf = safetyView.SelectedLeaf as IFailsafeBlocksLeaf;
                if (failsafeBlocksLeaf != null)
                {
                    failsafeBlocksLeaf.IsActiveControl = true;
                }
            }
        }

        /// <summary>
        /// Tries the get safety view.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <param name="safetyView">The safety view.</param>
        /// <returns>True if a safety view was found.</returns>
        private bool TryGetSafetyView(IFrame frame, out ISafetyView safetyView)
        {
            safetyView = null;
            // An empty frame control is skipped before the service lookup, while the editor has no
            // content yet.
            if (frame != null && frame.FrameControl.Controls.Count != 0)
            {
                var editorFrame = ((IServiceProvider)frame).GetService(typeof(IEditorFrame)) as IEditorFrame;
                if (editorFrame != null)
                {
                    // No safety view is found when the editor page has no view frames; only the first view
                    // found is examined.
                    safetyView = editorFrame
                        .GetChildFrames<IEditorPageFrame>()
                        .SelectMany(t => t.GetChildFramesRecursive<IViewFrame>())
                        .FirstOrDefault()
                        ?.View as SafetyView;
                }
            }
            return safetyView != null;
        }
        #endregion
    }
}
