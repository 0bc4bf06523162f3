namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizardEnableAnonymousUser
{
    /// <summary>
    /// An Interface to set sactivation of  Anonymous User.
    /// </summary>
    internal interface ISetAnonymousUserFromWizard
    {
        /// <summary>
        /// Methord to deactivate anonymous user while Wizard cancel 
        /// </summary>
        void RemoveRoleAndDeactivateAnonymousUser(); 
        
        /// <summary>
        /// Methord to Activate anonymous user while Wizard Start
        /// </summary>
        void ActivateAnonymousUserAndAssignSystemRole();
    }
}
