namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyMapper;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// The families of the internal family lib as family objects. Each family is converted on its
    /// first request and then kept, so every gate of one family type shares one family object.
    /// </summary>
    internal class FamilyLib : IFLDFamilyLib
    {
        private readonly IInternalFamilyLib m_InternalFamilyLib;
        private readonly Dictionary<FamilyType, IFLDFamily> m_Families = new Dictionary<FamilyType, IFLDFamily>();
        private readonly object m_Lock = new object();

        public FamilyLib(IInternalFamilyLib internalFamilyLib)
        {
            if (internalFamilyLib == null)
            {
                throw new ArgumentNullException("internalFamilyLib");
            }
            m_InternalFamilyLib = internalFamilyLib;
        }

        /// <summary>
        /// Null when the internal family lib knows no family of that type.
        /// </summary>
        public IFLDFamily Get(FamilyType family)
        {
            lock (m_Lock)
            {
                IFLDFamily result;
                if (!m_Families.TryGetValue(family, out result))
                {
                    result = new InternalFamilyToFamily().GetFamilyFromInternalFamily(m_InternalFamilyLib.GetFLDInternalFamily(family));
                    m_Families.Add(family, result);
                }
                return result;
            }
        }
    }
}
