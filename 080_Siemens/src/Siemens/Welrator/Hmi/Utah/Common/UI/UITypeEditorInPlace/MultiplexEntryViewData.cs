using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// View data for the multiplex entries, based on HmiObjectViewData.
    /// </summary>
    internal class MultiplexEntryViewData : HmiObjectViewData
    {
        /// <summary>
        /// The HmiObject manager.
        /// </summary>
        private IHmiObjects manager;

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		public HmiObjectHandle Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// Assigning the same handle is a no-op, so filters are not touched on repeated
				// Starts.
				if (parent != value)
				{
					HmiObjectHandle oldParent = parent;
					parent = value;
					//Set parent filter
					ParentFilter parentFilter = Collection.MemberSelector
						.GetFilter(typeof(ParentFilter).FullName) as ParentFilter;
					// The parent filter is added on the first change and reused afterwards.
					if (parentFilter == null)
					{
						parentFilter = new ParentFilter(parent);
						Collection.MemberSelector.AddFilter(parentFilter);
					}
					else
					{
						parentFilter.SetHandle(parent);
					}

					//Update the device filters if the device number changed
					if (!parent.IsEmpty && (Collection.Manager != null))
					{
						// Device filters change only when both the old and the new parent resolve
						// to objects with different device numbers. Moving to an Empty parent
						// leaves them as they are.
						IHmiObject oldParentObject = oldParent.GetHmiBaseObject(Collection.Manager.Context);
						IHmiObject newParentObject = parent.GetHmiBaseObject(Collection.Manager.Context);
						if ((oldParentObject != null) && (newParentObject != null)
							&& (oldParentObject.DeviceNumber != newParentObject.DeviceNumber))
						{
							//Set device filter
							DeviceFilter deviceFilter = Collection.MemberSelector
								.GetFilter(typeof(DeviceFilter).FullName) as DeviceFilter;
							// Device filters that are absent are skipped, not created.
							if (deviceFilter != null)
							{
								deviceFilter.Device = newParentObject.Device;
							}

							//Set device number filter
							DeviceNumberFilter deviceNumberFilter = Collection.MemberSelector
								.GetFilter(typeof(DeviceNumberFilter).FullName) as DeviceNumberFilter;
							if (deviceNumberFilter != null)
							{
								deviceNumberFilter.DeviceNumber = newParentObject.DeviceNumber;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The parent.
		/// </summary>
		protected HmiObjectHandle parent = HmiObjectHandle.Empty;


        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="manager">A HmiObjectS interface.</param>
        /// <param name="parent">The parent HmiObject.</param>
        /// <param name="columns">The current active columns.</param>
        public MultiplexEntryViewData(IHmiObjects manager,
			HmiObjectHandle parent,
                                 HmiObjectColumn[] columns)
            : base(manager.GetHmiObjectCollection((IHmiObjectCollectionEventFilter)null, parent, "Name ASC")
                , columns)
        {
            this.manager = manager;
			// The field is set directly, bypassing the setter, so the constructor adds no filters.
			this.parent = parent;

            IHmiObjectMemberSelector memberSelector = MemberSelector;
            if (memberSelector != null)
            {
                // This replaces the collection's "Name ASC" ordering, so rows appear by ListIndex.
                memberSelector.SorterString = "ListIndex ASC";
            }
        }

        /// <summary>
        /// Called by HmiObjectViewData if a new HmiObject is needed.
        /// </summary>
        /// <param name="args">THe event args containing the new HmiObject.</param>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            if (manager != null)
            {
                // New entries are created under the parent current at that moment.
                args.NewObject = manager.CreateHmiObject(this.parent);
            }
        }
    }
}
