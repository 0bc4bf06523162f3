using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using FLDGateLibP = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDGateLib;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency
{
    /// <summary>
    /// Dependency for FLD-IO.
    /// </summary>
    internal class DependencyFromV11 : BaseDependency, IDependency
    {
        /// <summary>
        /// Needed for the temporary IdentManager.
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Database for the FLD Gates of the LL Gate Build Block.
        /// </summary>
        private FLDGateLibP m_GateLib;

        /// <summary>
        /// Collection of all parts, references, wires and the MCodeBuilder of an FB.
        /// </summary>
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyFromV11"/> class.
        /// The constructor takes an IdentManager, a GateLibrary, an error feedback provider and a compile unit as parameters.
        /// </summary>
        /// <param name="identManager">IdentManager.</param>
        /// <param name="gateLib">GateLibrary (FLDGateLib) (also available via the GateLibProvider).</param>
        /// <param name="errorFeedbackProvider">The error feedback provider.</param>
        /// <param name="compileUnit"> collection of all parts, references, wires and the MCodeBuilder of an FB </param>
        /// <exception cref="ArgumentNullException"> thrown, if one of the parameters is zero (identManager == null, gateLib == null or compileUnit == null) </exception>
        public DependencyFromV11(IIdentManager identManager, FLDGateLibP gateLib, Func<IErrorFeedback> errorFeedbackProvider, ICompileUnit compileUnit)
            : base(errorFeedbackProvider)
        {
            // All three dependencies are checked here so that the readers never have to test
            // IdentManager, GateLib or CompileUnit for null.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            // PartFromV11 uses the gate library to classify template names, so it is required when
            // the dependency is built.
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            // The fields are assigned only after every check has passed, so a failed construction
            // leaves no partly built dependency.
            m_IdentManager = identManager;
            m_GateLib = gateLib;
            m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        /// <value>The ident manager.</value>
        public IIdentManager IdentManager
        {
            get
            {
                // This returns the instance passed to the constructor, which is never null after
                // construction.
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Gets the GateLib.
        /// </summary>
        /// <value>The GateLibrary.</value>
        public FLDGateLibP GateLib
        {
            get
            {
                // This returns the instance passed to the constructor; it is shared by every
                // reader that holds this dependency.
                return m_GateLib;
            }
        }

        /// <summary>
        /// Gets the compile unit.
        /// </summary> 
        /// <value> collection of all parts, references, wires and the MCodeBuilder of an FB </value>
        public ICompileUnit CompileUnit
        {
            get
            {
                // This returns the compile unit passed to the constructor, which is never null
                // after construction.
                return m_CompileUnit;
            }
        }
    }
}
