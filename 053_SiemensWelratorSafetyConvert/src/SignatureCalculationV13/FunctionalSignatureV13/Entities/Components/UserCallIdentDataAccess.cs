using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.LblInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// Data access for calls of user FCs and FBs. The factory only creates it when the wrapper is
    /// an ICodeBlockCallWrapper that is not also an instance DB call.
    /// </summary>
    class UserCallIdentDataAccess : BaseIdentDataAccess, ICallIdentDataAccess
    {
        public UserCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ICodeBlockCallWrapper identWrapper, bool isPlain) : base(functionalSignatureBlFactory, identWrapper, isPlain) { }

        /// <summary>
        /// Returns the FB or FC name
        /// </summary>
        public string GetBlockName()
        {
            // The cast cannot fail because the constructor only accepts an ICodeBlockCallWrapper
            // as the wrapper.
            var blockCall = ((ICodeBlockCallWrapper)IdentWrapper).CodeBlock;
            return blockCall.BlockName;
        }

        /// <summary>
        /// Gets information if the called block type is an FB
        /// </summary>
        public bool IsPlainFBCall 
        {
            // True only when the called block is an IFFunctionBlock. Any other block type,
            // including an FC, gives false.
            get { return ((ICodeBlockCallWrapper)IdentWrapper).CodeBlock is IFFunctionBlock; }
        }

        /// <summary>
        /// Returns the block referenced by a block call interface member
        /// </summary>

        public IOfflineBlockBase CalledBlock 
        {
            get { return ((ICodeBlockCallWrapper)IdentWrapper).CodeBlock; }
        }

        /// <summary>
        /// Gets the cleaned name of the called block as type name
        /// </summary>
        public override string FETypeName
        {
            // The type name is derived from the raw block name, so renaming the called block
            // changes this value.
            get { return IdentNameFormatter.GetCleanName(GetBlockName()); }
        }

        /// <summary>
        /// Returns the plain value of a block call
        /// </summary>
        public override IFSignatureValue GetIdentityValue()
        {
            // The identity depends only on the block name fed into an order-invariant CRC. Two
            // calls of the same block therefore yield the same value.
            var calc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            calc.CalcFuncSigCRC_NextValue(GetBlockName());
            return calc.CurrentValue;
        }

        /// <summary>
        /// For code block calls always returns TypeClass.T_FC
        /// </summary>
        public override TypeClass OperandType 
        {
            get
            {
                // This is fixed regardless of IsPlainFBCall, so FB calls also report T_FC.
                return TypeClass.T_FC;
            }
        }
    }
}
