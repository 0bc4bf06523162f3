using Siemens.Welrator.Lang.Common.Notification;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// The compile unit notification description, as its users call it.
    /// </summary>
    public interface ICompileUnitNotificationDescription : INotificationDescription
    {
        /// <summary>The compile unit attributes the change touched.</summary>
        System.Collections.Generic.IEnumerable<CompileUnitAttribute> Attributes { get; }
    }
}
