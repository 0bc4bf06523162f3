using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of an exchange: objects are replaced by objects of another type.</summary>
    public interface IExchangeActionData : IItemizedActionData
    {
        /// <summary>Adds the object to the exchange, to become an object of the given type.</summary>
        IActionDataExchangeItem AddItemToExchange(IConfigBase configObject, IConfigObjectTypeInfo newType);

        /// <summary>Adds an object of the given type that the exchange creates below the parent.</summary>
        IActionDataItem AddItemToCreate(IConfigObjectTypeInfo objectType, IConfigBase parent);

        /// <summary>Whether items to create may still be added to the exchange.</summary>
        bool CanAddCreateItems { get; }

        /// <summary>Adds an object the exchange deletes once its steps have run.</summary>
        IActionDataItem AddItemToDelete(IConfigBase configObject);
    }
}
