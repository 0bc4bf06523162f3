/*
 * Declares a two-step creation of IPI file core objects under an IPI target: get a builder for a
 * type or an instance, set its values through the builder's chained setters, then pass it to the
 * matching Create method.
 */
namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The file core object factory, as its users call it.
    /// </summary>
    public interface IFileCoreObjectFactory
    {
        IIpiTypeBuilder GetIpiTypeBuilder(Siemens.Automation.ObjectFrame.ICoreObject ipiTarget, System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> usedTypes);

        IIpiInstanceBuilder GetIpiInstanceBuilder(Siemens.Automation.ObjectFrame.ICoreObject ipiTarget, Siemens.Automation.ObjectFrame.ICoreObject typeDerivedFrom);

        Siemens.Automation.ObjectFrame.ICoreObject CreateIpiType(IIpiTypeBuilder typeBuilder);

        Siemens.Automation.ObjectFrame.ICoreObject CreateIpiInstance(IIpiInstanceBuilder instanceBuilder);
    }
}
