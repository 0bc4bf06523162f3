namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    /// <summary>
    /// This class contains the logic for the BracketStack in the FIT.
    /// </summary> 
    internal class BracketStack
    {
        /// <summary>
        /// Stores the current RLO
        /// </summary>
        public INativeIdent RLO;

        /// <summary>
        /// Stores the current OR Status
        /// </summary>
        public INativeIdent OR;

        /// <summary>
        /// Stores the current active Operator
        /// </summary>
        public PlusOperator Operator;

        /// <summary>
        /// Stores the current BracketBegin's UID
        /// </summary>
        public int UId;

        /// <summary>
        /// Stores the current PlusBracketBegin's UID
        /// </summary>
        public int PlusUId;

        /// <summary>
        /// Stores the current ORinProgress Status
        /// </summary>
        public bool ORinProgress;

        /// <summary>
        /// Stores the current ORinUse Status
        /// </summary>
        public bool ORinUse;
    }
}
