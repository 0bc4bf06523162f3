namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    using System;

    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    using IReference = Siemens.Welrator.PlcLanguages.BlockLogic.IReference;

    /// <summary>
    /// Gets all informations from the CallInfo text line 
    /// </summary>
    internal struct CallParameterInfoAwlG
    {
        /// <summary>
        /// Name of the block
        /// </summary>
        public string Name;

        /// <summary>
        /// Type of the block
        /// </summary>
        public TypeClass Type;

        /// <summary>
        /// Section of the block
        /// </summary>
        public Section Section;

        /// <summary>
        /// Operand of the block
        /// </summary>
        public IReference Operand;
    }

}
