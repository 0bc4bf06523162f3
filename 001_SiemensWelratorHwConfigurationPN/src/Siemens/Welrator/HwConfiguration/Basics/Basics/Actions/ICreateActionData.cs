using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of a create action: each item is an object of a type to be created below a parent.</summary>
    public interface ICreateActionData : IItemizedActionData
    {
        IActionDataCreateItem AddItem(IConfigObjectTypeInfo objectType, IConfigBase parent);

        /// <summary>An item whose object lives only in memory where <paramref name="isTransient"/> (e.g. below a transient parent).</summary>
        IActionDataCreateItem AddItem(IConfigObjectTypeInfo objectType, IConfigBase parent, bool isTransient);

        /// <summary>Removes the items, so the data can be filled for another create action.</summary>
        void Reset();
    }
}
