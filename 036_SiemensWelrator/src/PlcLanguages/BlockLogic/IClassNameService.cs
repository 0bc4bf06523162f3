namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Name lookups within class blocks; the Recursive variants also search the base classes.
    /// </summary>
    public interface IClassNameService
    {
        /// <summary>
        /// Searches only this class, not its base classes.
        /// </summary>
        IMethodBlock FindMethodInClass(IClassBlock classBlock, string name);

        /// <summary>
        /// checks if a method exists in given Class and all parent Classes
        /// </summary>
        IMethodBlock FindMethodInClassRecursive(IClassBlock classBlock, string name);

        /// <summary>
        /// check if the name is used in the member list of the class block
        /// </summary>
        /// <param name="classBlock">ClassBlockToCheck</param>
        /// <param name="name">Name to check</param>
        /// <returns>the member with this name, if the called object has one</returns>
        IMember FindNameInClassMembers(IClassBlock classBlock, string name);

        /// <summary>
        /// check if the name is used in the member list of the class block or her parent blocks
        /// </summary>
        /// <param name="classBlock">ClassBlockToCheck</param>
        /// <param name="name">Name to check</param>
        /// <returns>the member with this name, if the block or a parent block has one</returns>
        IMember FindNameInClassMembersRecursive(IClassBlock classBlock, string name);

        /// <summary>
        /// check if the name is used in the member list of the class block or her parent blocks
        /// </summary>
        /// <param name="classBlock">ClassBlockToCheck</param>
        /// <param name="name">Name to check</param>
        /// <returns>true the block or parent block has a member with this name</returns>
        bool ContainsNameInMethodOrMemberRecursive(IClassBlock classBlock, string name);
    }
}
