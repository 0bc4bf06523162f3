using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Defines methods for creating blocks, user data types and for getting information needed for creating.
    /// </summary>
    [PublicUse]
    public interface IBlockFactory : IBlockFactorySupport
    {
        /// <summary>
        /// Creates a code block.
        /// </summary>
        /// <param name="name">Name of the block.</param>
        /// <param name="type">Type of the block.</param>
        /// <param name="language">Programming language of the block.</param>
        /// <param name="symbolicAccessOnly">If is symbolic access only.</param>
        /// <param name="number">Number of the block, or -1 to use the next free number in the target unit.</param>
        /// <param name="folder">Parent folder of the block</param>
        /// <param name="initialValues">Element & value pair which describes the inital value of block properties.</param>
        /// <returns>The created code block</returns>
        ICodeBlock CreateCodeBlock(
            string name,
            BlockClass type,
            ProgrammingLanguage language = ProgrammingLanguage.Cl,
            bool symbolicAccessOnly = true,
            int number = -1,
            ICoreObject folder = null,
            NameObjectCollection initialValues = null);

        /// <summary>
        /// Creates a data.block.
        /// </summary>
        /// <param name="name">Name of the block.</param>
        /// <param name="symbolicAccessOnly">If is symbolic access only.</param>
        /// <param name="number">Number of the block, or -1 to use the next free number in the target unit.</param>
        /// <param name="folder">Parent folder of the block</param>
        /// <param name="initialValues">Element & value pair which describes the inital value of block properties.</param>
        /// <returns>The created data block</returns>
        IDataBlock CreateDataBlock(
            string name,
            bool symbolicAccessOnly = true,
            int number = -1,
            ICoreObject folder = null,
            NameObjectCollection initialValues = null);

        /// <summary>
        /// Creates a user data type.
        /// </summary>
        /// <param name="name">Name of the data type</param>
        /// <param name="number">Number of the data type, or -1 to use the next free number in the target unit.</param>
        /// <param name="folder">Parent folder of the data type</param>
        /// <param name="initialValues">Element & value pair which describes the inital value of block properties.</param>
        /// <returns>The created user data type.</returns>
        IUserDataType CreateUserDataType(
            string name,
            int number = -1,
            ICoreObject folder = null,
            NameObjectCollection initialValues = null);
    }
}
