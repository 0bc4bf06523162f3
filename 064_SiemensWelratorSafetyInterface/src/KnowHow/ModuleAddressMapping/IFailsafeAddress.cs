using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// failsafe addresses wraps a failsafe input/output address and the failsafe block which is linked to it<br/>
    /// it provide an interface for comparing addresses in an object oriented way:
    /// </summary>
    public interface IFailsafeAddress
    {
        /// <summary>
        /// offset in bits
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        int BitAdr { get; }

        /// <summary>
        /// byte offset
        /// </summary>
        int ByteAdr { get; }

        /// <summary>
        /// range - input or output area
        /// </summary>
        OperandRange Range { get; }

        /// <summary>
        /// Section of the parameter
        /// </summary>
        Section Section { get; }

        /// <summary>
        /// Block data based core object
        /// </summary>
        ICoreObject BlockDataCore { get; }

        /// <summary>
        /// Absolute Offset which is the byteAdress (byteAdr * 8) + bitAdr
        /// </summary>
        uint AbsoluteOffset { get; }

        /// <summary>
        /// compare if another address is smaller or equal to this address
        /// </summary>
        /// <param name="rightOperand"></param>
        /// <returns></returns>
        bool IsLte(IFailsafeAddress rightOperand);

        /// <summary>
        /// compare if another address is smaller than this address
        /// </summary>
        /// <param name="rightOperand"></param>
        /// <returns></returns>
        bool IsLt(IFailsafeAddress rightOperand);

        /// <summary>
        /// compare if another address is greater or equal to this address
        /// </summary>
        /// <param name="rightOperand"></param>
        /// <returns></returns>
        bool IsGte(IFailsafeAddress rightOperand);

        /// <summary>
        /// compare if another address is greater than this address
        /// </summary>
        /// <param name="rightOperand"></param>
        /// <returns></returns>
        bool IsGt(IFailsafeAddress rightOperand);

        /// <summary>
        /// compare if another address is equal to this address
        /// </summary>
        /// <param name="rightOperand"></param>
        /// <returns></returns>
        bool IsEqu(IFailsafeAddress rightOperand);

        /// <summary>
        /// computes an adress from this addresses byteAdr/bitAdr and the add-parameter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        IFailsafeAddress Add(IFailsafeAddress b);

        /// <summary>
        /// computes an adress from this addresses byteAdr/bitAdr and the add-parameter
        /// </summary>
        /// <param name="bitLength"></param>
        /// <returns></returns>
        IFailsafeAddress Add(uint bitLength);

        /// <summary>
        /// computes an adress from this addresses byteAdr/bitAdr and the add-parameter
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        IFailsafeAddress Subtract(IFailsafeAddress b);
    }
}
