namespace Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping
{
    /// <summary>
    /// Converts old model objects one to one by a model mapping (053's NullConvertTask runs it for the objects no other
    /// task has converted).
    /// </summary>
    public interface INullConverter
    {
        /// <summary>Makes the new model's instance of the old object (with its mapped children) below the given new parent.</summary>
        void CreateNewInstance(Siemens.Automation.ObjectFrame.ICoreObject oldObject, Siemens.Automation.ObjectFrame.ICoreObject newParent);

        /// <summary>Links the new instances made of the given old root objects as their old objects were linked.</summary>
        void RelinkNewInstances(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> translatedOldRootObjects);
    }
}
