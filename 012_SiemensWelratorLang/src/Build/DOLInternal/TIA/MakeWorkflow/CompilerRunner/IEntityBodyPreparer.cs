namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The entity body preparer, as its users call it.
    /// </summary>
    public interface IEntityBodyPreparer
    {
    }
}
