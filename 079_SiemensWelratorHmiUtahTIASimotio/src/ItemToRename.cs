/*
 * Pairs an object GUID with the new name it should get; both fields are public and can be changed.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    class ItemToRename
    {
        public System.Guid itemToRename = System.Guid.Empty;
        public string newName = string.Empty;

        /// <summary>
        /// Stores both arguments as given, without checking for an empty GUID or a null name.
        /// </summary>
        public ItemToRename(System.Guid item, string name)
        {
            itemToRename = item;
            newName = name;
        }
    }
}
