namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// The local native ressources, as its users build and read it.
    /// </summary>
    public class LocalNativeRessources
    {
    }
}
