namespace Siemens.Welrator.Safety.UI
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Safety;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.FrameApplication.WindowManager;

    /// <summary>
    /// Contains the infos restoring the user interface of a session after been transferred to
    /// a different controller or over a restart
    /// </summary>
    [Serializable]
    public class SafetyViewSessionObject
    {
        /// <summary>
        /// Contructor for a SafetyViewSessionObject with a default runtimegroup name
        /// </summary>
        /// <param name="leaf">Leaf navigation element</param>
        /// <param name="splitterPosition">Horz. Position of the divider</param>
        /// <param name="splitterNormalPosition">Normal position of the divider</param>
        /// <param name="splitterState">Actual splitter state</param>
        public SafetyViewSessionObject(FailsafeLeaf leaf, int splitterPosition, int splitterNormalPosition, SplitterState splitterState)
            : this(leaf, splitterPosition, splitterNormalPosition, splitterState, string.Empty, new List<ObjectId>())
        { }

        /// <summary>
        /// Contructor for a SafetyViewSessionObject with the name of the activated Runtimegroup
        /// </summary>
        /// <param name="leaf">Leaf navigation element</param>
        /// <param name="splitterPosition">Horz. Position of the divider</param>
        /// <param name="splitterNormalPosition">Normal position of the divider</param>
        /// <param name="splitterState">Actual splitter state</param>
        /// <param name="runtimegroupName">Name of the runtimegroup that was loaded in the session when the splitterposition was detected</param>
        /// <param name="selectedObjects">Selected object</param>
        private SafetyViewSessionObject(FailsafeLeaf leaf, int splitterPosition, int splitterNormalPosition, SplitterState splitterState, string runtimegroupName, List<ObjectId> selectedObjects)
        {
            // The name and selected-object list come from the public four-argument constructor as
            // an empty string and an empty list, so RuntimegroupInfo stays null on this path.
            this.Leaf = leaf;
            this.SplitterPosition = splitterPosition;
            this.SplitterNormalPosition = splitterNormalPosition;
            // Every new session object starts with the default reason and with leaf restoring
            // switched on; callers change SessionReason or RestoreSelectedLeaf afterwards through
            // the setters.
            this.SessionReason = SessionReason.Default; ;
            this.RuntimegroupName = runtimegroupName;
            this.RuntimegroupInfo = null;
            this.RestoreSelectedLeaf = true;
            this.SelectedObjects = selectedObjects;
            this.SplitterState = splitterState;
        }

        /// <summary>
        /// Contructor for a SafetyViewSessionObject with the infos of the activated Runtimegroup
        /// </summary>
        private SafetyViewSessionObject(FailsafeLeaf leaf, int splitterPosition, int splitterNormalPosition, SplitterState splitterState, IFRuntimegroup runtimegroupInfo, List<ObjectId> selectedObjects)
        {
            // The name is left empty when the runtimegroup info object is given, so at most one of
            // RuntimegroupName and RuntimegroupInfo is set at creation.
            this.Leaf = leaf;
            this.SplitterPosition = splitterPosition;
            this.SplitterNormalPosition = splitterNormalPosition;
            this.SessionReason = SessionReason.Default; ;
            this.RuntimegroupName = string.Empty;
            this.RuntimegroupInfo = runtimegroupInfo;
            this.RestoreSelectedLeaf = true;
            // SelectedObjects is always a fresh empty list from the public constructors, never
            // null, so callers can add to it without a check.
            this.SelectedObjects = selectedObjects;
            this.SplitterState = splitterState;
        }

        /// <summary>
        /// Constructor for a SafetyViewSessionObject with the infos of the activated Runtimegroup
        /// </summary>
        public SafetyViewSessionObject(FailsafeLeaf leaf, int splitterPosition, int splitterNormalPosition, SplitterState splitterState, IFRuntimegroup runtimegroupInfo)
            : this(leaf, splitterPosition, splitterNormalPosition, splitterState, runtimegroupInfo, new List<ObjectId>())
        { }

        /// <summary>
        /// Session reason
        /// </summary>
        public SessionReason SessionReason { get; set; }

        /// <summary>
        /// Horz. Position of the divider
        /// </summary>
        public int SplitterPosition { get; }

        /// <summary>
        /// Normal position of the divider
        /// </summary>
        public int SplitterNormalPosition { get; }

        /// <summary>
        /// Leaf navigation element
        /// </summary>
        public FailsafeLeaf Leaf { get; }

        /// <summary>
        /// Name of the activated Runtimegroup
        /// (In the online case the offline runtimegroupname is transferred to preselect the matching runtimegroup
        /// in the assistant)
        /// </summary>
        public string RuntimegroupName { get; set; }

        /// <summary>
        /// Runtimegroup data
        /// </summary>
        public IFRuntimegroup RuntimegroupInfo { get; }

        /// <summary>
        /// Flag to select the last Leaf or none
        /// </summary>
        public bool RestoreSelectedLeaf { get; set; }

        /// <summary>
        /// List of selected object ids
        /// </summary>
        public List<ObjectId> SelectedObjects { get; }

        /// <summary>
        /// Splitter config 
        /// </summary>
        public SplitterState SplitterState { get; }
    }
}
