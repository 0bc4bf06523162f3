/*
 * Declares converting an IImType to ImTypeSerializerData and converting such data back to an
 * IImType.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    /// <summary>
    /// The SuppressMessage attributes only affect code analysis, not runtime behaviour.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gender","SUP_R_SS_WGD", MessageId = "Serializer", Target = "Siemens.Welrator.Lang.IDM.DOL.ImSwType.IImTypeStringSerializer.#Serialize(Siemens.Welrator.Lang.IDM.DOL.ImSwType.IImType)")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Gender","SUP_R_SS_WGD", MessageId = "Serializer", Target = "Siemens.Welrator.Lang.IDM.DOL.ImSwType.IImTypeStringSerializer.#Deserialize(Siemens.Welrator.Lang.IDM.DOL.ImSwType.ImTypeSerializerData)")]
    internal interface IImTypeStringSerializer
    {
        ImTypeSerializerData Serialize(IImType imType);
        IImType Deserialize(ImTypeSerializerData data);
    }
}
