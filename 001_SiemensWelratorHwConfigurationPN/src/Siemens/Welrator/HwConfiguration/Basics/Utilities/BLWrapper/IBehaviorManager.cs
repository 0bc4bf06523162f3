using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>Registers the BL properties of a BL service: how each is read, written and checked.</summary>
    public interface IBehaviorManager
    {
        /// <summary>The BL service whose properties the manager registers.</summary>
        BLServiceBase BLService { get; }

        IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback,
            bool activateFirstAction, bool isAccessCodeStored, Type behaviorInterfaceType);

        /// <summary>A read-only property of the base behavior.</summary>
        IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback);

        /// <summary>A property of the base behavior.</summary>
        IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback,
            bool activateFirstAction, bool isAccessCodeStored);

        /// <summary>A property of the base behavior.</summary>
        IBLProperty RegisterBLProperty<T>(string name, GetBLPropertyCallback<T> getCallback, SetBLPropertyCallback<T> setCallback);

        /// <summary>A checked property of the base behavior.</summary>
        IBLProperty RegisterBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback, GetBLPropertyCallback<T> getCallback,
            SetBLPropertyCallback<T> setCallback);

        IBLProperty RegisterBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback, GetBLPropertyCallback<T> getCallback,
            SetBLPropertyCallback<T> setCallback, bool activateFirstAction, bool isAccessCodeStored, Type behaviorInterfaceType);
    }
}
