/*
 * Gathers the data for one reference in a net through Add calls that only store values in a
 * ReferenceDataCurrent container, and turns that data into a real reference when CheckAndWrite
 * runs. CheckAndWriteInternal creates the reference under the stored UId. It then copies the
 * conversion type, display name and layer when they were supplied, and last links the ident named
 * by RefId. A RefId that names no existing ident is logged as a reference error with an
 * explanatory message and makes the result false. A reference left without a display name takes
 * the ident's display text.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    internal class ReferenceWriter : BaseWriter, IWriteData, IExchangeReferenceCurrent
    {
        #region Ctors
        public ReferenceWriter(IDependency dependency)
            : base(dependency)
        {
        }
        #endregion


        #region Properties
        /// <summary>
        /// Holds every value passed to the Add methods until CheckAndWrite reads it; one container
        /// per writer, so a writer describes a single reference.
        /// </summary>
        private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();

        protected ReferenceDataCurrent ReferenceData
        {
            get { return m_ReferenceData; }
        }

        /// <summary>
        /// Both properties expose the stored values and stay null until AddUId or AddIdentRefId has
        /// been called.
        /// </summary>
        public int? UId
        {
            get { return m_ReferenceData.UId; }
        }

        public int? IdentRefId
        {
            get { return m_ReferenceData.RefId; }
        }
        #endregion


        #region Helper
        /// <summary>
        /// Each optional value is copied only when it was supplied, so a null field leaves the new
        /// reference's own default in place.
        /// </summary>
        private bool CheckAndWriteInternal()
        {
            bool success = true;

            m_ReferenceData.CheckConsistency();

            IFLDReference newReference = CreateNewReference();

            if (newReference == null)
            {
                //Wir sind nicht in der Lage einen erfolgreiches Reference zu erstellen
                success = false;

                Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorFeedbackExtension.LogPartError(Dependency.ErrorFeedback, ErrorKind.NotAbleToCreateCorrectElement, Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorFeedbackExtension.GetNewExtendedErrorInfo(referenceUId: ReferenceData.UId));
            }
            else
            {
                if (m_ReferenceData.ConversionType != null)
                {
                    newReference.ConversionType = (PlcLanguages.FLGraphicEditor.ConversionType)m_ReferenceData.ConversionType;
                }

                if (m_ReferenceData.DisplayString != null)
                {
                    newReference.DisplayName = m_ReferenceData.DisplayString;
                }

                // Creates a Layer when the reference has none yet, and otherwise updates the
                // existing one in place.
                if (m_ReferenceData.Layer != null)
                {
                    if (newReference.Layer == null)
                    {
                        newReference.Layer = new Layer((PlcLanguages.FLGraphicEditor.ElementLayer)m_ReferenceData.Layer);

                    }
                    else
                    {
                        newReference.Layer.ElementLayer = (PlcLanguages.FLGraphicEditor.ElementLayer)m_ReferenceData.Layer;
                    }

                }

                if (m_ReferenceData.RefId != null)
                {
                    // A RefId of 0 clears the ident instead of looking one up, and this is not
                    // reported as an error.
                    if ((int)m_ReferenceData.RefId != 0)
                    {
                        newReference.Ident = GetIdent((int)m_ReferenceData.RefId);

                        if (newReference.Ident == null)
                        {
                            // Der Ident, auf den die Referenz zeigt, existiert nicht!
                            string generalExceptionMessageForMissingIdent =
                                Serialization.SerializationHelper.GetGeneralExceptionMessageForMissingIdent(Net, newReference.UId, (int)m_ReferenceData.RefId, "This Operand has an invalid RefId. Meaning: This method was asked to generate and add a Reference object to the references list of this net object. And this method was asked to link the ident with the RefId see below, but there is no ident with that RefId in the IIdentManager. Since, this is the last place where we know that we have to except here! If we would not the information that there is a not existing ident referenced would be lost, possibly forever and that could lead to wrong code generation.\r\n");
                            // The missing ident is logged with the reference UId and the RefId,
                            // and the explanatory message is carried in the xMLAttribute field.
                            success = false;
                            ErrorFeedbackExtension.LogReferenceError(Dependency.ErrorFeedback, ErrorKind.ReferenceValueCouldNotBeSet, ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: null, labelUId: null, referenceUId: ReferenceData.UId, refId: (int)m_ReferenceData.RefId, xMLAttribute: generalExceptionMessageForMissingIdent));
                        }
                    }
                    else
                    {
                        newReference.Ident = null;
                    }

                    // An explicit display name wins; for example, with no DisplayString and an
                    // ident found for RefId 5, the name becomes that ident's Display() text, while
                    // a non-empty stored name is kept as it is.
                    if (newReference.Ident != null
                      && String.IsNullOrEmpty(newReference.DisplayName))
                    {
                        newReference.DisplayName = newReference.Ident.Display();
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// UId.Value throws InvalidOperationException when AddUId was never called, so AddUId has
        /// to come before CheckAndWrite.
        /// </summary>
        protected virtual IFLDReference CreateNewReference()
        {
            return this.Net.NetBuilder.CreateReference(m_ReferenceData.UId.Value);
        }


        #endregion
        #region IModifyReferenceData

        #region IWriteReferenceData
        public bool AddUId(int uId)
        {
            bool success = true;

            this.m_ReferenceData.UId = uId;

            return success;
        }

        public bool AddIdentRefId(int refId)
        {
            bool success = true;

            this.m_ReferenceData.RefId = refId;

            return success;
        }

        public bool AddDisplayName(string displayString)
        {
            bool success = true;

            this.m_ReferenceData.DisplayString = displayString;

            return success;
        }

        public bool AddConversionType(ConversionType conversionType)
        {
            bool success = true;

            this.m_ReferenceData.ConversionType = conversionType;

            return success;
        }
        #endregion


        #region IWriteData
        /// <summary>
        /// Explicit interface implementation, so CheckAndWrite is reachable only through
        /// IWriteData, and it returns the result of CheckAndWriteInternal unchanged.
        /// </summary>
        bool IWriteData.CheckAndWrite()
        {
            return CheckAndWriteInternal();
        }
        #endregion

        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;

            this.m_ReferenceData.Layer = layer;

            return success;
        }
        #endregion

    }
}
