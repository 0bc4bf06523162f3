namespace Siemens.Welrator.Safety.UI
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Automation.CommonServices;
	using Automation.UI.Controls;
	using Common.SoftBlockCollection;
	using Controls.ObjectPicker;
	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.Utilities;
	using Siemens.Welrator.Safety.Interfaces;
	using Siemens.Welrator.Safety.Model;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Notification;
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Welrator.HwConfiguration.Model;

	/// <summary>
	/// The adapter is a base class for safety and/or standard blocks in a runtime group collection.
	/// </summary>
	internal abstract class BlockAdapterBase : AbstractAdapter
	{
		/// <summary>
		/// Specifies the notification service.
		/// </summary>
		internal readonly INotificationService m_NotificationService;

		/// <summary>
		/// Specifies the generic browser service.
		/// </summary>
		internal readonly IGenericBrowser m_GenericBrowser;

		/// <summary>
		/// Specifies the runtime group logic.
		/// </summary>
		private readonly IRuntimegroupLogic m_RtgLogic;

		/// <summary>
		/// Specifies the type editor.
		/// </summary>
		private Controls.ObjectPicker.FailsafeTypeEditor m_TypeEditor;

		/// <summary>
		/// Specifies the classifier.
		/// </summary>
		protected readonly IClassifier m_Classifier;

		/// <summary>
		/// Specifies the runtime group info.
		/// </summary>
		protected readonly IRuntimegroupInfo m_RtgInfo;

		/// <summary>
		/// Specifies the block extended name.
		/// </summary>
		protected IPropertyAdapter m_BlockExtendedName;

		/// <summary>
		/// Gets a flag that indicates whether the none node shall be included.
		/// </summary>
		protected abstract bool IncludeNoneNode { get; }

		/// <summary>
		/// Specifies the eventing initialization.
		/// </summary>
		internal abstract void EventingInit();

		/// <summary>
		/// Gets the blocks finder.
		/// </summary>
		protected IBlocksFinder BlocksFinder => m_RtgLogic.BlocksFinder;

		/// <summary>
		/// Gets the failsafe runtime group.
		/// </summary>
		protected IFRuntimegroup FRuntimegroup => FailsafeCoreObjectFactory.Create<IFRuntimegroup>(m_RtgInfo.CoreObject);

		/// <summary>
		/// Gets the core runtimegroup.
		/// </summary>
		protected ICoreObject RtgCore => m_RtgInfo?.CoreObject;

		/// <summary>
		/// Gets the core block.
		/// </summary>
		protected abstract ICoreObject BlockCore { get; }

		/// <summary>
		/// Gets a flag that indicates whether the block extended name adapter is available.
		/// </summary>
		protected bool AdapterIsAvailable => m_BlockExtendedName != null;

		/// <summary>
		/// The <see cref="s_ValidTypes"/> define all <see cref="System.Type"/>'s that are needed for design time.
		/// </summary>
		private static readonly HashSet<Type> s_ValidTypes = new HashSet<Type>
		{
			typeof(IPropertyAdapter),
			typeof(IPropertyValidateValue),
			typeof(IDisposable),
			typeof(IStandardValues)
		};

		/// <summary>
		/// Initializes a new instance of the <see cref="BlockAdapterBase"/> class.
		/// </summary>
		/// <param name="rtgInfo">Specifies the runtime group info.</param>
		/// <param name="safetyView">Specifies the safety view.</param>
		protected BlockAdapterBase(IRuntimegroupInfo rtgInfo, ISafetyView safetyView)
			: base(safetyView)
		{
			if (rtgInfo == null)
			{
				throw new ArgumentNullException(nameof(rtgInfo));
			}

			if (safetyView == null)
			{
				throw new ArgumentNullException(nameof(safetyView));
			}

			m_RtgInfo = rtgInfo;
			m_RtgLogic = safetyView.RuntimegroupLogic;
			m_NotificationService = safetyView.NotificationService;
			m_GenericBrowser = safetyView.GenericBrowser;
			// The classifier is null if the loaded service is not an IClassifier.
			m_Classifier = ((IDlc)safetyView).WorkingContext.DlcManager.Load(Dlcs.FailsafeClassifierService, true) as IClassifier;

			// Subscriptions are set up before the first state update so later block changes reach
			// this adapter.
			EventingInit();

            ControlStateUpdate();
		}

        /// <inheritdoc/>
        public override object TypeEditor
        {
            // The type editor is created once on first access and reused afterwards.
            get { return m_TypeEditor ?? (m_TypeEditor = new Controls.ObjectPicker.FailsafeTypeEditor(((IDlc)SafetyView).WorkingContext, SafetyView.ProgrammableDevice.ExtractEncapsulatedCoreObject(), this, IncludeNoneNode)); }
        }

		/// <inheritdoc/>
		public override System.ComponentModel.TypeConverter TypeConverter
        {
			get { return new MsConverter(m_BlockExtendedName); }
		}

        /// <summary>
		/// Prepares the input value.
		/// </summary>
		/// <param name="obj">Specifies the input object.</param>
		/// <returns>Returns the prepared value.</returns>
		protected ICoreObject PrepareInputValue(object obj)
		{
			ICoreObject coreObject = obj as ICoreObject;
			// Choosing the controller target itself is treated as choosing no block, so null is
			// returned.
			if (coreObject != null && coreObject.GetObjectType().IsTypeOf(typeof(S7ControllerTargetData)))
			{
				return null;
			}

			return coreObject;
		}

        /// <inheritdoc/>
        public override object GetService(Type serviceType)
        {
            // Only the service types listed in s_ValidTypes resolve to this adapter; all others
            // give null.
            return !BlockAdapterBase.s_ValidTypes.Contains(serviceType) ? null : this;
        }

        /// <summary>
		/// Updates the eventing.
		/// </summary>
		private void EventingUpdate()
		{
            // Existing subscriptions are removed before subscribing again, so a block change does
            // not leave handlers attached twice.
            DisposingEvents();
			EventingInit();
		}

		/// <summary>
		/// Gets called when the runtime group block changes.
		/// </summary>
		protected void OnRtgBlockChanged(object sender, EventArgs e)
		{   
            EventingUpdate();
            ControlStateUpdate();
			OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
		}

		/// <summary>
		/// Updates the control state.
		/// </summary>
		private void ControlStateUpdate()
        {
			Enable = true;
			ReadOnly = false;
			// Without an available block the value is handled as text instead of a core object.
			PropertyType = IsAvailable(BlockCore) ? typeof(ICoreObject) : typeof(string);
        }
    }
}
