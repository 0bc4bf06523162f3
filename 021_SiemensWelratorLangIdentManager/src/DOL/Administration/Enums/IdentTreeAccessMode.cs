/*
 * Chooses whether a tree lookup returns the node, its children, or both.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Enums {
    public enum IdentTreeAccessMode {

        NodeOnly,
        ChildsOnly,
        NodeAndChilds
    }
}
