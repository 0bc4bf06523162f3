using System.Collections;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// The IFR manager of the online side: it unpacks the compressed IFRs read from a device (interface and
    /// body descriptions, comments, cross-reference data) with the PLC languages' ZLib, and builds the IFRs of
    /// tags through the IFR manager of the offline side.
    /// </summary>
    public class IFRManagerOnline : IIFRManagerOnlineInternal
    {
        private readonly IWorkingContext m_WorkingContext;
        private IFRManager m_IFRManager;

        public IFRManagerOnline(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        private IFRManager OfflineIFRManager => m_IFRManager ?? (m_IFRManager = IFRManager.Create(m_WorkingContext));

        /// <summary>The data unpacked with the dictionary of the type; empty where there is none or no ZLib is loaded.</summary>
        public byte[] UncompressByteArray(DictTypes dictType, byte[] compressedData)
        {
            if (compressedData == null || compressedData.Length == 0)
            {
                return new byte[0];
            }
            IZLib zLib = m_WorkingContext?.DlcManager.Load("Siemens.Welrator.PlcLanguages.ZLib") as IZLib;
            return zLib?.DeCompress(dictType, compressedData) ?? new byte[0];
        }

        /// <summary>The text of the entry of the sparse array under the key, unpacked; null where the array holds no such entry.</summary>
        public string RecreateSparseArrayIFR(Siemens.Automation.OMSPlus.Managed.Value sparseArray, DictTypes dictType, uint elementKey)
        {
            Siemens.Automation.OMSPlus.Managed.Value element = null;
            if (sparseArray == null || sparseArray.GetValue(elementKey, ref element).Failed || element == null)
            {
                return null;
            }
            byte[] compressed = null;
            element.GetValue(ref compressed);
            return Encoding.UTF8.GetString(UncompressByteArray(dictType, compressed));
        }

        public byte[] GetIfrInterfaceDescriptionForTags(IList tagList)
        {
            return OfflineIFRManager.GetIfrInterfaceDescriptionForTags(tagList);
        }

        public byte[] GetIfrLineCommentsForTags(IList tagList)
        {
            return OfflineIFRManager.GetIfrLineCommentsForTags(tagList);
        }
    }
}
