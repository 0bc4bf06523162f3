using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParcableCode.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface.MiscInternalServices;
using Control = System.Windows.Forms.Control;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Services that the new block dialog offers its sub controls: context, validation, message
    /// display and commit.
    /// </summary>
    internal interface IParentControl
    {
        VELVOTROInfo PLC { get; }

        ICoreObject Parent { get; }

        ISplSwUnit ContainingUnit { get; }

        IProgrammingLanguageService IProgrammingLanguageService { get; }

        Siemens.Automation.CommonServices.SettingsService.ISettingsService ISettingsService { get; }        

        /// <summary>
        /// Is the creation dialog in the state of aborting
        /// </summary>
        bool IsAborting { get; }

        /// <summary>
        /// Are we changing the dialog parent
        /// </summary>
        bool IsCoreParentDeleted { get; }
        
        /// <summary>
        /// Shows a hint next to the given control.
        /// </summary>
        void ShowRolloutTip(Control sender, string hintText);

        void HideRolloutTip();

        void SetName(string name);

        void SaveHeaderAttributes();

        void RestoreHeaderAttributes(bool enable);

        /// <summary>
        /// Validates the number entered for a block of the given class.
        /// </summary>
        bool ValidateNumber(NumericUpDown numericUpDownNumber, BlockClass type);

        /// <summary>
        /// Validates the number entered for an organization block of the given type.
        /// </summary>
        bool ValidateNumber(NumericUpDown numericUpDownNumber, IOBType obType);

        bool ValidateComboBox(ComboBox comboBox);

        /// <summary>
        /// Validates the upper limit typed for an array DB of the named type.
        /// </summary>
        bool ValidateArrayDBUpperLimit(TextBox textBox, string typeName);

        /// <summary>
        /// The Header values for the block creation are stored together in a command.
        /// A call to this method sends the command to a command queue to be commited.
        /// </summary>
        void CommitCreation();

        /// <summary>
        /// Enables or disables the "Title" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "Title" control element.</param>
        void EnableTextboxTitle(bool enable);

        /// <summary>
        /// Enables or disables the "Comment" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "Comment" control element.</param>
        void EnableTextboxComment(bool enable);

        /// <summary>
        /// Enables or disables the "Author" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "Author" control element.</param>
        void EnableTextboxAuthor(bool enable, string value);

        /// <summary>
        /// Enables or disables the "KnowHowFamily" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "KnowHowFamily" control element.</param>
        void EnableTextboxFamily(bool enable, string value);

        /// <summary>
        /// Enables or disables the "KnowHowVersion" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "KnowHowVersion" control element.</param>
        void EnableTextboxVersion(bool enable, string value);

        /// <summary>
        /// Enables or disables the "KnowHowUserId" text box control for the creation of the new block.
        /// </summary>
        /// <param name="enable">Indication to enable or disable the "KnowHowUserId" control element.</param>
        void EnableTextboxUserId(bool enable, string value);

        /// <summary>
        /// The parent control notifies the sub control that the language has been changed.
        /// This method is called when the sub control registers to the language change event.
        /// </summary>
        event EventHandler LanguageChanged;

        /// <summary>
        /// Messages, hints and warnings are keyed by the control that raised them; each Remove
        /// returns false if that control had none.
        /// </summary>
        void AddMessage(Control sender, string message);

        bool RemoveMessage(Control sender);

        void AddHint(Control sender, string hint);

        bool RemoveHint(Control sender);

        void AddWarning(Control sender, string warning);

        bool RemoveWarning(Control sender);

        /// <summary>
        /// True while text box validation should be skipped.
        /// </summary>
        bool CancelTextBoxValidation { get; }

        /// <summary>
        /// Returns true if the block creation already started.
        /// </summary>
        bool CreationStarted { get; }

        /// <summary>
        /// Getter method for the TRef type attribute.
        /// </summary>
        /// <returns>an enum of the type BlockClass that reflects the type which any selected TRef object needs to be valid for. Returns BlockClass.UNKNOWN if none is specified.</returns>
        BlockClass GetTRefTypeToCheck();

        /// <summary>
        /// Gives the name rules used to check the block name.
        /// </summary>
        INameConstraintFactory GetNameConstraintFactory();

        IUniquenessValidator GetUniquenessValidator();

        /// <summary>
        /// Gives the uniqueness service used for the new block.
        /// </summary>
        ILegacyBlockUniquenessService GetUniquenessService();

        ISemanticTree GetSemanticTree();
    }
}
