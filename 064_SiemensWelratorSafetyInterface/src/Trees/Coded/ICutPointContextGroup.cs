namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A global context group at a cut point of the tree (a label or a jump); the cut point transitions handle it.
    /// </summary>
    internal interface ICutPointContextGroup : IGlobalContextGroup
    {
    }
}
