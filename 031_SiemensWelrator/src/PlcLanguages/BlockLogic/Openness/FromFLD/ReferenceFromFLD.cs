using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    /// <summary>
    /// This class implements the IExchangeReferenceEOM interface.
    /// </summary>
    internal class ReferenceFromFLD : ElementFromFLD, IExchangeReferenceEOM
    {
        private int? m_UId;
        private string m_DisplayString;
        private IIdentDataEOM m_IdentData;

        /// <summary>
        /// Initializes a new instance of the ReferenceFromFLD class.
        /// It is set in a specific Net.
        /// </summary>
        /// <param name="netFromFLD">NetEOM.</param>
        public ReferenceFromFLD(NetFromFLD netFromFLD)
            : base(netFromFLD)
        {
        }

        /// <summary>
        /// Getter for the value of the display string.
        /// </summary>
        protected string DisplayString
        {
            get { return m_DisplayString; }
        }

        #region IExchangeReferenceEOM Members

        /// <summary>
        /// Getter for the value of the UId of the reference.
        /// </summary>
        public int? UId
        {
            get { return m_UId; }
        }

        /// <summary>
        /// Getter for the value of the IdentData.
        /// </summary>
        public IIdentDataEOM IdentData
        {
            get { return m_IdentData; }
        }

        /// <summary>
        /// This method stores UId.
        /// </summary>
        /// <param name="uId">UId.</param>
        /// <returns>True if UId is stored successfully.</returns>
        public bool AddUId(int uId)
        {
            m_UId = uId;
            return true;
        }

        /// <summary>
        /// This method is getting called when everything is read about the reference.
        /// </summary>
        /// <returns>True if the reference is correctly read, false otherwise.</returns>
        public virtual bool Done(CreateDependency dependency)
        {
            if (dependency == null)
                throw new ArgumentNullException("dependency");

            // Only references registered in their net's reference list produce an access. Other
            // references are skipped, and the method still returns true.
            if (NetFromFLD.References != null
                && NetFromFLD.References.Contains(this))
            {
                PartsTypeOpns partsTypeOpns = GetNewPartsTypeOpns();

                if (IdentData != null)
                {
                    // The index is passed by ref, so it starts at 1 for each reference and is not
                    // shared across them.
                    int index = 1;
                    partsTypeOpns.Access = Siemens.Welrator.PlcLanguages.BlockLogic.Openness.
                        AccessOpns.Fill(dependency,
                        UId.GetValueOrDefault(), IdentData, ref index, null, true,
                        ProgrammingLanguage.FBD);
                    // If Fill returns null, the access is left marked as not defined instead of
                    // failing.
                    partsTypeOpns.IsAccessDefined =
                        partsTypeOpns.Access != null;
                }
            }

            return true;
        }

        /// <summary>
        /// This method adds the IdentData object.
        /// </summary>
        /// <param name="identData">IdentData.</param>
        /// <returns>True if data is added, false otherwise.</returns>
        public bool AddIdentData(IIdentDataEOM identData)
        {
            m_IdentData = identData;

            return true;
        }
        #endregion
    }
}
