using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a hook called while blocks are compared.
    /// </summary>
    [PublicUse]
    public interface IIECPLCompareHook
    {
        /// <summary>
        /// Called to compare a leaf.
        /// </summary>
        /// <param name="compareResult">The compare result.</param>
        void LeafEquals(IIECPLCompareResult compareResult);
    }

    /// <summary>
    /// Interface for a hook called while an object is converted.
    /// </summary>
    [PublicUse]
    public interface IIECPLConvertHook
    {
        /// <summary>
        /// Called when an object is converted.
        /// </summary>
        /// <param name="convertedObject">The converted object.</param>
        /// <param name="conversionInfo">The conversion info.</param>
        void OnConvert(ICoreObject convertedObject, IConvertInfo conversionInfo);
    }

    /// <summary>
    /// Interface for a hook called while an object is copied.
    /// </summary>
    [PublicUse]
    public interface IIECPLCopyHook
    {
        /// <summary>
        /// Called when an object is copied.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="sourceObject">The source object.</param>
        /// <param name="targetObject">The target object.</param>
        /// <param name="copyContext">The copy context.</param>
        void OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext);
    }

    /// <summary>
    /// Interface for a hook called when a block is created.
    /// </summary>
    [PublicUse]
    public interface IIECPLCreateHook
    {
        /// <summary>
        /// Called when a block is created.
        /// </summary>
        /// <param name="createdObject">The created block.</param>
        /// <param name="hookContext">The hooking context.</param>
        void OnCreate(IIECPLObject createdObject, HookingContext hookContext);
    }

    /// <summary>
    /// Interface for a hook called when an object is deleted.
    /// </summary>
    [PublicUse]
    public interface IIECPLDeleteHook
    {
        /// <summary>
        /// Called before an object is deleted.
        /// </summary>
        /// <param name="coreObject">The object.</param>
        /// <param name="hookingContext">The hooking context.</param>
        void PrepareObjectForDeletion(ICoreObject coreObject, HookingContext hookingContext);

        /// <summary>
        /// Called after an object was deleted.
        /// </summary>
        /// <param name="coreObject">The object.</param>
        /// <param name="hookingContext">The hooking context.</param>
        void ObjectDeleted(ICoreObject coreObject, HookingContext hookingContext);
    }
}
