/*
 * Null-object versions of five editor services. Each class keeps one shared instance in a static
 * field and implements its interface with methods that do nothing. Callers can pass Instance
 * wherever no real compare synchronization, ident adaption, context preprocessing, argument
 * dispatching or command providing is wanted. None of the classes holds instance state, so one
 * shared instance can be used for any number of editors.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    #region ----- Public Classes -----

    public sealed class NullCompareEditorSynchronizer : ICompareEditorSynchronizer
    {
        private static readonly ICompareEditorSynchronizer s_Instance = new NullCompareEditorSynchronizer();

        public static ICompareEditorSynchronizer Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// Both methods do nothing, so the source and target editors of a comparison are left as
        /// they are.
        /// </summary>
        void ICompareEditorSynchronizer.SynchronizeCompareEditors(IEditor sourceEditor, IEditor targetEditor)
        {
        }

        void ICompareEditorSynchronizer.Recheck(IEditor sourceEditor, IEditor targetEditor)
        {
        }
    }

    public sealed class NullIdentAdaptionService : IIdentAdaptionService
    {
        private static readonly IIdentAdaptionService s_Instance = new NullIdentAdaptionService();

        public static IIdentAdaptionService Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// Ignores the arguments and leaves the editor's idents unchanged.
        /// </summary>
        void IIdentAdaptionService.AdaptIdents(IEditor editor, NameObjectCollection arguments)
        {
        }
    }

    public sealed class NullOpenEditorContextPreprocessor : IOpenEditorContextPreprocessor
    {
        private static readonly IOpenEditorContextPreprocessor s_Instance = new NullOpenEditorContextPreprocessor();

        public static IOpenEditorContextPreprocessor Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// The ref context is not touched, so the caller keeps exactly the context it passed in.
        /// </summary>
        void IOpenEditorContextPreprocessor.PreprocessOpenEditorContext(ref OpenEditorContext openEditorContext)
        {
        }
    }

    public sealed class NullArgumentDispatcher : IArgumentDispatcher
    {
        private static readonly IArgumentDispatcher s_Instance = new NullArgumentDispatcher();

        public static IArgumentDispatcher Instance
        {
            get { return s_Instance; }
        }


        void IArgumentDispatcher.DispatchArguments(IEditor editor, NameObjectCollection arguments)
        {
        }
    }

	public sealed class NullEditorCommandProvider : IEditorCommandProvider
	{
        /// <summary>
        /// Only this class hides its constructor; the other classes here can still be created with
        /// new, but Instance is the shared object.
        /// </summary>
        private NullEditorCommandProvider() {}

		private static readonly NullEditorCommandProvider s_Instance = new NullEditorCommandProvider();
        public static NullEditorCommandProvider Instance 
		{
			get { return s_Instance; }
		}

		#region IEditorCommandProvider Members

		/// <summary>
		/// Leaves the command container exactly as it was.
		/// </summary>
		void IEditorCommandProvider.ProvideEditorCommands( IEditor editor, Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ICommandContainer commandContainer )
		{
		}

		#endregion
	}

    #endregion ----- Public Classes -----
}
