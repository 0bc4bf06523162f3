using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Toolbox.DotLib;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Instruction element interface
    /// </summary>
    public interface IInstructionElement : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets our internal name.
        /// </summary>
        /// <value>The internal name.</value>
        string InternalName { get; set; }

        /// <summary>
        /// Gets or sets the program languages.
        /// </summary>
        /// <value>The program languages.</value>
        string[] ProgramLanguages { get; set; }

        /// <summary>
        /// Gets or sets the Plc families.
        /// </summary>
        /// <value>The Plc families.</value>
        IList<string> PlcFamilies { get; set; }

        /// <summary>
        /// Gets or sets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        InstructionElementTypes ElementType { get; set; }

        /// <summary>
        /// Gets or sets the version guid.
        /// </summary>
        /// <value>The version guid.</value>
        string VersionGuid { get; set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        IInstructionElement Parent { get; set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>The children.</value>
        IList<IInstructionElement> Children { get; set; }

        /// <summary>
        /// Gets or sets the dependent instructions.
        /// </summary>
        /// <value>The dependent instructions.</value>
        IList<IInstructionElement> DependentInstructions { get; set; }

        /// <summary>
        /// Gets or sets the required instructions.
        /// </summary>
        /// <value>The required instructions.</value>
        IList<IInstructionElement> RequiredInstructions { get; set; }


        /// <summary>
        /// Gets or sets the type of the block. (Null if we have no block)
        /// </summary>
        /// <value>The block type.</value>
        BlockClass BlockType { get; set; }

        /// <summary>
        /// Gets or sets the block number.
        /// </summary>
        /// <value>The block number.</value>
        int BlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the default block number.
        /// </summary>
        /// <value>The default block number.</value>
        int DefaultBlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the reference GUI node.
        /// </summary>
        /// <value>The reference GUI node.</value>
        IGuiNode ReferenceGuiNode { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        string Version { get; set; }

        /// <summary>
        /// Gets or sets our check state.
        /// </summary>
        /// <value>Our check state.</value>
        CheckState IsChecked { get; set; }

        /// <summary>
        /// Gets or sets our designated image.
        /// </summary>
        /// <value>The image.</value>
        System.Drawing.Image Icon { get; set; }


        /// <summary>
        /// Occurs when [child check state changed].
        /// </summary>
        event EventHandler ChildCheckStateChanged;

        /// <summary>
        /// Occurs when [parent check state changed].
        /// </summary>
        event EventHandler ParentCheckStateChanged;

        /// <summary>
        /// Occurs when [before is checked property changed]. This is a dirty hack to deal with problems in our binding presentation.
        /// What we want to avoid is, that binding automatically get us checked if we have checked children AND
        /// are wildcard
        /// </summary>
        event EventHandler BeforeIsCheckedPropertyChanged;

        /// <summary>
        /// Occurs when [after is checked property changed]. This is a dirty hack to deal with problems in our binding presentation.
        /// What we want to avoid is, that binding automatically get us checked if we have checked children AND
        /// are wildcard
        /// </summary>
        event EventHandler AfterIsCheckedPropertyChanged;

        /// <summary>
        /// Sets the event sign ups for element.
        /// </summary>
        // ReSharper disable once UnusedMemberInSuper.Global
        void SetEventSignUpsForElement();

        /// <summary>
        /// Sets the event signs up for element and parents
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        /// <param name="unSign">if set to <c>true</c> [un sign].</param>
        void SetEventsForParentsHandler(IInstructionElement instruction, bool unSign);
    }
}
