using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// A behavior of a BL service: it creates the service's BL properties through the behavior manager, hears
    /// of a property's first access, and registers its event handlers while the service lives.
    /// </summary>
    public abstract class BehaviorBase : IBaseBehavior, IDisposable
    {
        protected BehaviorBase(IBehaviorManager behaviorManager)
        {
            BehaviorManager = behaviorManager;
            behaviorManager?.BLService?.AddBehavior(this);
        }

        protected IBehaviorManager BehaviorManager { get; }

        /// <summary>The BL service the behavior belongs to.</summary>
        protected BLServiceBase BLService => BehaviorManager.BLService;

        /// <summary>The behavior interface the properties are registered for.</summary>
        protected virtual Type BehaviorInterfaceType => typeof(IBaseBehavior);

        /// <summary>Called when a property that asked for it is accessed for the first time.</summary>
        protected virtual void BLPropertyFirstAction(IBLProperty blProperty)
        {
        }

        protected virtual IBLProperty CreateBLProperty<T, V>(string name, ValidateBLPropertyCallback<T, V> validationCallback = null, GetBLPropertyCallback<T> getBlPropertyCallback = null,
            SetBLPropertyCallback<T> setBlPropertyCallback = null, bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            return BehaviorManager.RegisterBLProperty(name, validationCallback, WithFirstAccess(name, getBlPropertyCallback, activateFirstAction), setBlPropertyCallback,
                activateFirstAction, isAccessCodeStored, BehaviorInterfaceType);
        }

        protected virtual IBLProperty CreateBLProperty<T>(string name, GetBLPropertyCallback<T> getBlPropertyCallback = null, SetBLPropertyCallback<T> setBlPropertyCallback = null,
            bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            return BehaviorManager.RegisterBLProperty(name, WithFirstAccess(name, getBlPropertyCallback, activateFirstAction), setBlPropertyCallback,
                activateFirstAction, isAccessCodeStored, BehaviorInterfaceType);
        }

        /// <summary>
        /// A property shown as <typeparamref name="TShown"/> whose value is kept as <typeparamref name="TStored"/>: it reads through
        /// the getter (a <see cref="GetBLPropertyCallback{T}"/> of the stored type) and <paramref name="convert"/>, and writes the
        /// attribute of its name on the object through <paramref name="convertBack"/>.
        /// </summary>
        protected IBLProperty CreateBLProperty<TStored, TShown>(string name, Func<TStored, TShown> convert, Delegate getBlPropertyCallback, Func<TShown, TStored> convertBack,
            bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            return CreateBLProperty<TShown>(name, ConvertedGetter(convert, getBlPropertyCallback, name), ConvertedSetter(convertBack, name), activateFirstAction, isAccessCodeStored);
        }

        /// <summary>As <see cref="CreateBLProperty{TStored, TShown}"/>, with a check of the stored value (a <see cref="ValidateBLPropertyCallback{T, V}"/>).</summary>
        protected IBLProperty CreateBLProperty<TStored, TShown, V>(string name, Func<TStored, TShown> convert, Delegate validationCallback, Delegate getBlPropertyCallback,
            Func<TShown, TStored> convertBack, bool activateFirstAction = false, bool isAccessCodeStored = false)
        {
            ValidateBLPropertyCallback<TShown, V> validation = null;
            if (validationCallback is ValidateBLPropertyCallback<TStored, V> storedValidation)
            {
                validation = value => storedValidation(convertBack(value));
            }
            return CreateBLProperty(name, validation, ConvertedGetter(convert, getBlPropertyCallback, name), ConvertedSetter(convertBack, name), activateFirstAction, isAccessCodeStored);
        }

        /// <summary>The behavior interface the linked BL services of the key are asked for.</summary>
        protected virtual Type GetLinkedBLServiceBehaviorInterfaceType(string linkedBLServiceKey, string linkedBLServiceName)
        {
            return BehaviorInterfaceType;
        }

        protected virtual void RegisterEventHandlers()
        {
        }

        protected virtual void UnregisterEventHandlers()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterEventHandlers();
            }
        }

        private GetBLPropertyCallback<T> WithFirstAccess<T>(string name, GetBLPropertyCallback<T> getter, bool activateFirstAction)
        {
            if (!activateFirstAction || getter == null)
            {
                return getter;
            }
            bool accessed = false;
            return accessCode =>
            {
                if (!accessed)
                {
                    accessed = true;
                    BLPropertyFirstAction(BehaviorManager.BLService.GetBLProperty<T>(name));
                }
                return getter(accessCode);
            };
        }

        private GetBLPropertyCallback<TShown> ConvertedGetter<TStored, TShown>(Func<TStored, TShown> convert, Delegate getter, string name)
        {
            var storedGetter = getter as GetBLPropertyCallback<TStored>;
            return accessCode => convert(storedGetter != null
                ? storedGetter(accessCode)
                : BLService.ConfigObject.AttributeAccess.GetAnyAttribute(name, accessCode, default(TStored)));
        }

        private SetBLPropertyCallback<TShown> ConvertedSetter<TStored, TShown>(Func<TShown, TStored> convertBack, string name)
        {
            return value => BLService.ConfigObject.AttributeAccess.SetAnyAttribute(name, convertBack(value));
        }
    }
}
