namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// The business logic behind the IO system grid of an MRP domain: it passes on that the IO system picked for
    /// an interface changed, so the grid can show or lock the pickers of the other rows.
    /// </summary>
    internal class MrpDomainIoSystemGridBLWrapper
    {
        public MrpDomainIoSystemGridBLWrapper(IConfigBase subnet)
        {
            Subnet = subnet;
        }

        public IConfigBase Subnet { get; }

        /// <summary>Raised with the interface and the object picked for it.</summary>
        public event EventHandler<ObjectPickerChangedEventArgs> ObjectPickerPropertyChanged;

        public void PerformObjectPickerPropertyChangedEventHandler(IConfigBase interfaceSubmodule, object pickedValue)
        {
            ObjectPickerPropertyChanged?.Invoke(this, new ObjectPickerChangedEventArgs(interfaceSubmodule, pickedValue));
        }

        /// <summary>The interface whose picked object changed, and the object now picked.</summary>
        internal sealed class ObjectPickerChangedEventArgs : EventArgs
        {
            public ObjectPickerChangedEventArgs(IConfigBase interfaceSubmodule, object pickedValue)
            {
                InterfaceSubmodule = interfaceSubmodule;
                PickedValue = pickedValue;
            }

            public IConfigBase InterfaceSubmodule { get; }

            public object PickedValue { get; }
        }
    }
}
