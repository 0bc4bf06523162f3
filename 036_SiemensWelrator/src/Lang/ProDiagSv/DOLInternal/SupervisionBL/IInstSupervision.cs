namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// An instance supervision of a data block.
    /// </summary>
    public interface IInstSupervision
    {
        /// <summary>The supervision of the type the instance's supervision is made from; null where it is gone.</summary>
        Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck.ITypeSupervision BaseTypeSupervision { get; }

        /// <summary>The group of the instance the supervision belongs to.</summary>
        IInstSupervisionGroup ParentInstSupervisionGroup { get; }

        int SupervisionNumber { get; }

        /// <summary>The name of the structure that holds the supervision's state; empty where there is none.</summary>
        string StateStruct { get; }

        string UserLabel { get; }
    }
}
