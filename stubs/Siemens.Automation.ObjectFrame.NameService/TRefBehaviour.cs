// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService enum TRefBehaviour, as the PLC languages name it: how the name service treats textual references.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public enum TRefBehaviour
    {
        AutomaticRename,
        CheckTypesStrictly,
        ConsiderLongNames,
        GenerateUniqueName,
        IgnoringTextualReferences,
        IncludingTextualReferences,
        LogAwareUniqueName,
        NamespaceProtected,
        NewTRefIfNameIsTaken,
        Rename,
        Specific,
        Strict,
        TRefIgnor,
        Tolerant,
        TrefIndependent,
        UseSourceContextperetry,
        ViaParent,
        // Members the safety UI's runtime group views name:
        IgnoreDatabaseAssignments,
        NoExceptionOnMissingDesig,
        // Named by the PLC languages' call handling (a name is unique only against exactly that name):
        Exact,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CanCreateTRef = 20,
        ComputeNewName = 21,
        ForceNumberedName = 22,
        IgnoreReferences = 23,
        Keep = 24,
        KeepOldStyleException = 25,
        NoGenerics = 26,
        RefNameRenameFailure = 27,
        UnifySymbolNames = 28,
        UseConfiguredReferencesOnly = 29,
    }
}
