namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A feature set of the PLC languages (the base of IExternalFeatureSet, IInternalFeatureSet, IFLGFeatureSet,
    /// ICemFeatureSet ...), handed out by IFeatureSetProvider.GetFeatureSet. Not the framework's feature set.
    /// </summary>
    public interface IFeatureSet
    {
    }
}
