using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus
{
    /// <summary>
    /// The as data mapper, as its users call it.
    /// </summary>
    public interface IAsDataMapper
    {
        /// <summary>The object of the AS object model the mapper reads and writes.</summary>
        Siemens.Automation.OMSPlus.Managed.Object AsObject { get; }

        /// <summary>The id of the object.</summary>
        Rid RID { get; }

        /// <summary>The id of the object's class.</summary>
        Rid ClassRID { get; }

        /// <summary>The name of the object.</summary>
        string Name { get; }

        /// <summary>The state of the object in the session.</summary>
        ObjectStateType ObjectState { get; }

        /// <summary>Whether the object is of the class of the id.</summary>
        bool IsClass(uint item_ObjectId);

        /// <summary>Reads the attribute; the result is failed, or carries code 10 where the attribute is not set.</summary>
        (IDataAccessResult, T) TryGetData<T>(uint aid);

        /// <summary>Writes the attribute.</summary>
        IDataAccessResult SetData<T>(uint aid, T value);

        /// <summary>Reads the attribute as an OMS+ value.</summary>
        Error GetAttribute(uint aid, out Value value);

        /// <summary>Reads the attribute.</summary>
        Error GetAttribute<T>(uint aid, out T value);

        /// <summary>Reads the part of the attribute that the path of attribute ids names.</summary>
        Error GetAttribute<T>(uint[] path, out T value);

        /// <summary>Reads the part of the attribute that the path of attribute ids names into the value.</summary>
        Error GetVariableSubrange(uint[] path, Value value);

        /// <summary>Reads the links of the attribute into the value.</summary>
        Error GetLink(Aid aid, Value value);

        /// <summary>The links that are not resolved yet.</summary>
        IncompleteLink[] GetIncompleteLinks();

        /// <summary>Reads the object's flag.</summary>
        Error GetFlag(FlagsObject flag, out bool value);

        /// <summary>Sets or clears the object's flags of the mask.</summary>
        Error SetFlag(uint flagMask, bool apply);

        /// <summary>The hash over the block's attributes.</summary>
        byte[] GetBlockAttributesHash();

        /// <summary>The size the object takes in the load memory.</summary>
        Error CalculateLoadMemorySize(out uint loadSize);
    }
}
