/*
 * Describes one named block interface member, its section and whether it exists, and creates or
 * removes it.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IGraphInterfaceMemberInfo
    {
        string Name { get; }
        GraphInterfaceMemberSections Section { get; }
        bool Exists { get; }

        void CreateMember();
        void RemoveMember();
    }
}
