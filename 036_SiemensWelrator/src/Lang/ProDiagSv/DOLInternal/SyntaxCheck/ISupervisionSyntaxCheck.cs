namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Checks the names and user labels of supervisions against the character rules.
    /// </summary>
    public interface ISupervisionSyntaxCheck
    {
        /// <summary>Whether the user label of an instance supervision holds only allowed characters (an error state and text where not).</summary>
        Siemens.Automation.Basics.DataBinding.IErrorInfo CheckUserLabelCharacterConstraints(string userLabel);

        /// <summary>Whether the name of a supervision holds only allowed characters (an error state and text where not).</summary>
        Siemens.Automation.Basics.DataBinding.IErrorInfo CheckSupervisionNameCharacterConstraints(string supervisionName);
    }
}
