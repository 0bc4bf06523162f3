namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>Attributes kept together under one attribute of an object (e.g. its additional infos), by name.</summary>
    public interface ICompositeAttributeMap
    {
        /// <summary>The attributes as the object keeps them: name, value and meta data of each, one after the other.</summary>
        string[] ToCoreData();
    }
}
