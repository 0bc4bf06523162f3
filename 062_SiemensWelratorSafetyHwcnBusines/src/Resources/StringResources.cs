namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Resources
{
    /// <summary>
    /// The class of the part's string resources, which the feedback controller names as the place of its message
    /// texts (MultiLanguageString looks the ids up beside it). The texts themselves are not in the tree.
    /// </summary>
    internal class StringResources
    {
    }
}
