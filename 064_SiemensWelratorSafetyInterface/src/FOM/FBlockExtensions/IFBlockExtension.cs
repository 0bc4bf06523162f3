using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// <para>IFBlockExtension interface describes all needed informations for plain and coded F-blocks<br />
    /// and allows identification of concrete role of the F-block over enumration types (see attributes below).<br />
    /// `IFBlockExtension` realizes the old ENI_define for F-blocks.</para>
    /// Further information for practical analysis:
    /// <list type="table">
    /// <listheader>
    /// <term>Origin</term>
    /// <description>Group</description>
    /// <description>MainRole</description>
    /// <description>Statistic</description>
    /// </listheader>
    /// <item>
    /// <term>System</term>
    /// <description>
    /// <para>IO</para>
    /// <para>Communication</para>
    /// <para>...</para>
    /// </description>
    /// <description>
    /// <para>PlainLogic</para>
    /// <para>CodedLogic</para>
    /// <para>FrameLogic</para>
    /// </description>
    /// <description>
    /// "Atleast F-blocks of origin System and Libary have not the same behaviour like Userdefined F-blocks<br />
    /// System- and Library-F-blocks can always deleted and generated new from attributes above (especilly source/destin- TypeClass).<br />
    /// Therefore there is no need for translation of the internal K-stack names to F-code identifies over renaming rule.<br />
    /// So the sourchecode is always valid."
    /// </description>
    /// </item>
    /// <item>
    /// <term>Userdefined</term>
    /// <description>
    /// <para>Userdefined</para>
    /// </description>
    /// <description>
    /// <para>PlainLogic</para>
    /// <para>CodedLogic</para>
    /// <para>FrameLogic</para>
    /// </description>
    /// <description>
    /// "The user can rename F-blocks and also reorder external and internal variables.<br />
    /// These actions brings the consequence <b>not</b> to generate the sourcecode new from the attributes above, <br />
    /// because of key renaming rule and extended input format."
    /// </description>
    /// </item>
    /// </list>
    /// </summary>
    /// <note type="warning">Currently this interface is not wholly implemented and may change.<br />
    /// More attributes eg. for klassification of F-FBs for F-Gatekeeper might be added.</note>
    public interface IFBlockExtension : IBlockExtension
    {
        /// <summary>
        /// Determines wether the enclosed F-block is a cover F-FC which was generated as instance of cover-schema (standard driver for IO).
        /// <para><b>Warning:</b> Only use this property in case you really have to! The storage of this information might change!</para>
        /// </summary>
        bool IsCoverBlock { get; }

        /// <summary>
        /// Is the origin of the block. Four options are state the origin.
        /// </summary>
        /// <note type="warning">Currently this attribute is not wholly implemented and may change.</note>
        BlockOrigin Origin { get; }

        /// <summary>
        /// Is the group of the block.
        /// </summary>
        /// <note type="warning">Currently this attribute is not wholly implemented and may change.</note>
        BlockGroup Group { get; }

        /// <summary>
        /// Role of the safety block. Systematic related role of the block.
        /// </summary>
        /// <note type="warning">Currently this attribute is not wholly implemented and may change.</note>
        BlockMainRole Role { get; }

        /// <summary>
        /// Represents a flavour of a safety block. Some role related repeated tasks.
        /// </summary>
        /// <note type="warning">Currently this attribute is not wholly implemented and may change.</note>
        BlockName BlockName { get; }

        /// <summary>
        /// Provides back reference of the block extension to the FBlock.
        /// </summary>
        IFBlock FBlock { get; }

        /// <summary>
        /// Typesafe getter method of the FBlock object.
        /// </summary>
        T GetFBlock<T>() where T : class, IFBlock;

        /// <summary>
        /// Gets the property of the OCOs HasCoreObject("FAuthentifiedAccess") with corresponding T type input.
        /// </summary>
        /// <returns> If the block is KnowledgProtecded ,true or false</returns>
        bool IsPlainCodeBlockUserKnowHowProtected { get; }

        /// <summary>
        /// Returns if the fblock is protected and locked as well.
        /// </summary>
        bool IsPlainCodeBlockUserKnowHowProtectedAndLocked { get; }

        /// <summary>
        /// Returns if the fblock is protected and unlocked but the layout description block does not exist.
        /// </summary>
        bool IsPlainCodeBlockUserKnowHowProtectedAndUnLocked { get; }

        /// <summary>
        /// Returns if the fblock has been connected to a type library and it has no content outside of the library
        /// </summary>
        bool IsPlainBlockTypeLibraryConnected { get; }
    }
}
