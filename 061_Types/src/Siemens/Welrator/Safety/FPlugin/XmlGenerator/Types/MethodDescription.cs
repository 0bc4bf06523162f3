/*
 * Holds one menu method entry that cannot be changed after construction: its submenu, method name,
 * service id, undo behavior text and whether it needs command objects. XmlDescriptionReader
 * creates one for each MethodDescription XML element.
 */
namespace Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types
{
  public class MethodDescription
  {
    public MethodDescription( string subMenuItem, 
                              string methodName,
                              string dlcServiceId,
                              string undoBehavior,
                              bool requiresCommandObjects )
    {
      SubMenuItem = subMenuItem;
      DlcServiceId = dlcServiceId;
      MethodName = methodName;
      UndoBehavior = undoBehavior;
      RequiresCommandObjects = requiresCommandObjects;
    }

    public string MethodName { get; }
    public string DlcServiceId { get; }
    public string SubMenuItem { get; }
    public string UndoBehavior { get; }
    public bool RequiresCommandObjects { get; }

    public override string ToString()
    {
      // Leaves out UndoBehavior and RequiresCommandObjects, so entries that differ only in those
      // print the same.
      return "Dlc:" + DlcServiceId + ", MethodName:" + MethodName + ", SubMenu:" + SubMenuItem;
    }
  }
}
