// Jobs of the HMI group's motion link (079): the HMI items of the motion workbench's project navigator in the
// tree handler's item list (TreeItemList), as the tree handler fills it when it inserts the HMI project, shows
// created objects, maps a symbolic project's top-level folders under its device folder and drops deleted objects.
// The workbench, its tree control and the HMI project are no part here: the items are named on the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.TIA.Simotion;

namespace Start.Jobs
{
    static class HmiMotionLink
    {
        [Job("hmi-motion-tree", "[symbolic] ITEM... - the HMI items of the motion workbench's navigator in the tree handler's item list: ITEM is NAME[=KIND][@PARENT] (KIND device, folder "
            + "(the default) or tag; PARENT a NAME given before, else the HMI root folder, or in a symbolic project the workbench's global node for a device folder) and is added as a created object is shown, the list placing it after its parent and its "
            + "siblings' subtrees (an id the list holds already is refused); -NAME drops the item with its descendants as a deleted object is. A regular project shows the HMI project "
            + "item for the root folder first; with symbolic there is none, and the root folder's top-level folders are then moved under the device folder with their subtrees; a project "
            + "without a device folder is refused. The list is printed in its order")]
        static string MotionTree(string[] args)
        {
            bool symbolic = args.Length > 0 && args[0] == "symbolic";
            args = args.Skip(symbolic ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-motion-tree [symbolic] NAME[=KIND][@PARENT]|-NAME...");
            }
            // The workbench's ids (its project type and global node, the HMI project and its root folder): the
            // workbench is no part here, so each is made from a name, as each item's id is.
            Guid rootFolder = IdOf("HMI");
            var list = new TreeItemList(IdOf("workbench project type"), IdOf("global"));
            var names = new Dictionary<Guid, string> { { rootFolder, "HMI" } };
            var lines = new List<string>();
            if (!symbolic)
            {
                // InsertUtahProject: the HMI project item stands for the root folder, under the workbench's global node.
                list.Add(new TreeItem(IdOf("HMI project"), rootFolder, TreeHandler.CLSID_TYPE_HmiPROJECT, TreeItem.HmiProjectLevel, IdOf("global"),
                    "HMI", "HMI", TreeItem.HmiProject, null, null, null, FolderEditorTypes.None));
            }
            Guid device = Guid.Empty;
            foreach (string arg in args)
            {
                if (arg.StartsWith("-"))
                {
                    // ObjectDeletedEventHandler: the item goes with its descendants.
                    int count = list.Count;
                    bool removed = list.RemoveItem(IdOf(arg.Substring(1)));
                    lines.Add(removed ? $"{arg}: removed with {count - list.Count - 1} descendants" : $"{arg}: not in the tree");
                    continue;
                }
                string name = arg.Split('=', '@')[0];
                string kind = arg.Contains("=") ? arg.Split('=')[1].Split('@')[0] : "folder";
                // CreateFolder: in a symbolic project the device folder hangs under the workbench's global node.
                Guid parent = arg.Contains("@") ? IdOf(arg.Substring(arg.IndexOf('@') + 1)) : symbolic && kind == "device" ? IdOf("global") : rootFolder;
                string type;
                int level;
                switch (kind)
                {
                    case "device":
                        type = TypeResolver.Device + TreeItem.FolderInstanceSystem + "(0)";
                        level = 1;
                        break;
                    case "folder":
                        type = TypeResolver.Tag + TreeItem.FolderStructural;
                        level = 1;
                        break;
                    case "tag":
                        type = TypeResolver.Tag.ToString();
                        level = TreeItem.InstanceLevel;
                        break;
                    default:
                        throw new ArgumentException($"{arg}: the kind is device, folder or tag");
                }
                // The folder levels are the node pool's, which is not here: both folder kinds take level 1.
                var item = new TreeItem(IdOf("HMI project"), IdOf(name), IdOf(type), level, parent, name, name, type, null, null, null, FolderEditorTypes.None);
                int position = list.Add(item);
                lines.Add(position == -1 ? $"{arg}: refused by the list" : $"{arg}: added at {position}");
                if (position != -1)
                {
                    names[item.ObjectID] = name;
                    if (item.IsDeviceFolder && device == Guid.Empty)
                    {
                        device = item.ObjectID;
                    }
                }
            }
            if (symbolic)
            {
                try
                {
                    // InsertUtahProject of a symbolic project: the top-level folders go under the single device folder.
                    list.MappingTopLevelFolders(rootFolder, device);
                }
                catch (ArgumentException e)
                {
                    lines.Add($"top-level folders not mapped: {e.Message.Split('\n')[0].Trim()}");
                }
            }
            for (int i = 1; i < list.Count; i++)
            {
                var item = (TreeItem)list[i];
                string parent = names.TryGetValue(item.ParentID, out string parentName) ? parentName : item.ParentID == IdOf("global") ? "the workbench" : "?";
                string kind = item.IsDeviceFolder ? "device folder" : item.IsProjectFolder ? "project" : item.IsUtahInstance ? "instance" : "folder";
                lines.Add($"{i}: {names[item.ObjectID]} ({kind}) under {parent}{(item.Deletable ? ", deletable" : "")}{(item.Renamable ? ", renamable" : "")}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>An id made from the name (the same name gives the same id).</summary>
        internal static Guid IdOf(string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
            }
        }
    }
}
