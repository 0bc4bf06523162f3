using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Collections.Generic;

#pragma warning disable 1591   // Missing XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// An interface to generic convert information used in a delegate (<see cref="ConvertCallback"/>) that is called
    /// in the context of an instance amd also in any non instance/library/technology context
    /// </summary>
    public interface IConvertInfo
    {
        /// <summary>
        /// gets the operator the convert does
        /// </summary>
        PlusOperator Operator { get; }

        /// <summary>
        /// gets the sourceType of this convert (e.g. byte if we convert byte to word)
        /// </summary>
        TypeClass SrcType { get; }

        /// <summary>
        /// gets the destination type of this convert (e.g. word if we convert byte to word)
        /// </summary>
        TypeClass DestType { get; }

        /// <summary>
        /// gets a bool indicated wether the convert could fail at runtime and must be checked for.
        /// </summary>
        bool ConvertCanFail { get; }

        /// <summary>
        /// <c>true</c> if the convert is generated as a guarded convert (e.g. with condition jumps as none load convert (CONVI) would
        /// be left lazily.
        /// </summary>
        bool IsGuardedConvert { get; }
    }

    /// <summary>
    /// Instances of <c>IConvertiblePair</c> represent a convertible pair of operator and source type an destination type.
    /// </summary>
    internal interface IConvertiblePair :
            IConvertInfo,
            IFLGConvertPair
    {
        /// <summary>
        /// A true result means the conversion can fail at runtime and needs a runtime check.
        /// </summary>
        bool CanFail();

        /// <summary>
        /// Emits the conversion from srcIdent to dstIdent, adding EN and ENO operands only when the
        /// matching flags are set.
        /// </summary>
        IPlusStatement Generate(Impl.IInstructionGenerator generator,
                                IIdent srcIdent, IIdent dstIdent,
                                bool genEN,
                                bool genENO);

        /// <summary>
        /// Creates the statements needed for the specified conversion. This method
        /// does the following steps:
        /// <list type="">
        /// <item>0. <c>plusOp Dst Src</c></item> 
        /// <item>1. <c>plusOp Dst <i>wellKnownConstant</i></c> if Src is a <i>elementary constant</i></item>
        /// <item>2. <c>Load Src; plusOp At; Transfer Dst</c></item> 
        /// <item>3. <c>Load <i>wellKnownConstant</i>; plusOp At; Transfer Dst</c> if Src is a <i>elementary constant</i></item>
        ///</list>
        /// Steps 2. and 3. are used to get a temp ident with the convert source type (or
        /// the mapped data type if the source type is <i>non load type</i>).
        /// or if the convert source is a elementary constant.
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="identManager"></param>
        /// <param name="srcIdent">the ident to convert from</param>
        /// <param name="dstIdent">the ident to convert to</param>
        /// <param name="genEN">Indicates wheter the EN flag should be generated</param>
        /// <param name="genENO">Indicates wheter the ENO flag should be generated</param>
        /// <returns>the list of statements</returns>
        List<IPlusStatement> GenerateList(Impl.IInstructionGenerator helper,
                                          IIdentManager identManager,
                                          IIdent srcIdent, IIdent dstIdent,
                                          bool genEN, bool genENO);

    }
    
    /// <summary>
    /// this interfaces is prepared to be used in callbacks received from delegates provided by PHGraphMigration. It was introduced to make it possible
    /// to process the plus code in PH graph migration. Therefore it was necessary to change more or less a lot of methods accessing
    /// just a subset of the members of instances of this interface in any case.
    /// </summary>
    internal interface IFLGConvertPair
    {
        /// <summary>
        /// Variant used for FLG graph conversion; noPrecedingRLOToHandle tells it there is no
        /// preceding logic result to keep.
        /// </summary>
        IPlusStatement GenerateForFlg(IImplicitConvertHelper helper, IIdentManager identManager,
                                      TypeClass fromTyp, TypeClass toTyp, IFLDPartConnection convertConnection,
                                      IIdent srcIdent, IIdent dstIdent, bool genEN, bool genENO, bool noPrecedingRLOToHandle);

    }
}
