using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Common members of fail-safe blocks; BlockName is not unique, so identify a block by more
    /// than its name.
    /// </summary>
    public interface ICommonBlockBase : IFObject, IEquatable<IFObject>, IRelatedFObjects, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The blockname - no uniquely identification
        /// </summary>
        string BlockName { get; }

        /// <summary>
        /// Sets the entity name directly, separate from the read-only BlockName.
        /// </summary>
        void SetEntityName(string entityName);

        /// <summary>
        /// Returns the wrapped block as T, which must be a class implementing IBlock.
        /// </summary>
        T ExtractEncapsulatedBlock<T>() where T : class, IBlock;

        /// <summary>
        /// The number of the block
        /// </summary>
        int BlockNumber { get; set; }

        /// <summary>
        /// Block class such as FB, FC or DB; it also decides which number range applies to the
        /// block.
        /// </summary>
        BlockClass BlockType { get; }

        /// <summary>
        /// Programming language the block is written in.
        /// </summary>
        ProgrammingLanguage Language { get; }

        /// <summary>
        /// Read-only flag telling whether this is a plus block.
        /// </summary>
        bool IsPlusBlock { get; }

        /// <summary>
        /// The original name before renaming. In case of DO creation it should be the same as BlockName
        /// </summary>
        string OriginalPartName { get; }

        /// <summary>
        /// When set, the block's data is addressed by symbol only.
        /// </summary>
        bool OnlySymbolicAccess { get; set; }

        /// <summary>
        /// Extra attribute set stored together with the block.
        /// </summary>
        IGenericAttributeSet ExpandoInformationData { get; }

        /// <summary>
        /// Gets the blocks extended name
        /// </summary>
        /// <returns></returns>
        MultiLanguageString GetExtendedName();
    }
}
