namespace Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.Openness._Interfaces
{
    /// <summary>
    /// Gives an error access to identifier data and to a numeric id.
    /// </summary>
    internal interface IErrorOpns
    {
        /// <summary>
        /// object for native ident handling
        /// </summary>
        Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IIdentFactoryResult IdentFactoryResult {
            get;
            set;
        }

        /// <summary>
        /// Uid
        /// </summary>
        int Uid {
            // Both accessors are part of the contract, so implementers must allow the id to be
            // replaced.
            get; set;
        }
    }
}
