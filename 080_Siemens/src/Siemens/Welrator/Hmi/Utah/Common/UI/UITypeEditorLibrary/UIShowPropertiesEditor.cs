using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Dialogs;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Modal editor that opens the property dialog of the linked object, creating the linked
    /// message first when none exists.
    /// </summary>
    public class UIShowPropertiesEditor : HmiUITypeEditor
    {
        public UIShowPropertiesEditor()
        {
            this.editStyle = UITypeEditorEditStyle.Modal;
            this.borderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Edit value and help with editing
        /// </summary>
        /// <param name="typeContext">an object that can be used to obtain additional information about the context in which the value is being edited</param>
        /// <param name="provider">an IServiceProvider that provides access to an IUtahContext</param>
        /// <param name="value">the object value to edit.</param>
        /// <returns>the new value of the object. In some cases this value may be the same as the previously passed value</returns>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            SetContext(typeContext, provider);

            // Outside a snap-in context, the adapter's own context replaces the provider's when it
            // has one.
            if (typeContext != null && UtahContext != null && !UtahContext.IsSnapinContext)
            {
                IUITypeAdapter currentAdapter = this.typeContext as IUITypeAdapter; ;
                if (currentAdapter != null)
                {
                    if (currentAdapter.Context != null)
                    {
                        UtahContext = currentAdapter.Context;
                    }
                }
            }

            newValue = value;

            IHmiObject hmiObject = null;
            // The value may be the object itself or a handle that has to be resolved in the
            // current context.
            if (value is IHmiObject)
            {
                // a simpler scenario
                hmiObject = value as IHmiObject;
            }
            else if (value is HmiObjectHandle)
            {
                // in general check for null items
                hmiObject = ((HmiObjectHandle)value).GetHmiObject(UtahContext);
            }

            // it handles the case of CreateLinkedAnalogMessage
            // that has to be created because there is no linked item in source item
            if (hmiObject == null)
            {
                // An empty handle means nothing was created, and the original value is returned.
                HmiObjectHandle newObject = CreateAnalogMessage();
                if (!newObject.IsEmpty)
                {
                    newValue = newObject;
                    hmiObject = newObject.GetHmiObject(UtahContext);
                }
            }

            // The dialog is shown only in a snap-in context; elsewhere a created message is still
            // returned.
            if (hmiObject != null && UtahContext != null && UtahContext.IsSnapinContext)
            {
                ShowProperties(hmiObject);
            }

            // Clears the context set at the start so later calls do not reuse it.
            ResetContext();

            return newValue;
        }

        /// <summary>
        /// Show properties of object
        /// </summary>
        /// <param name="hmiObject">source object</param>
        private void ShowProperties(IHmiObject hmiObject)
        {
            IPropertyDialog sfs;
            sfs = Activator.CreateInstance(TypeResolver.PropertyDialog) as IPropertyDialog;
            if (sfs != null)
            {
                IUITypeAdapter currentAdapter = typeContext as IUITypeAdapter;
                if (currentAdapter != null && sfs.ObjectSupportsPropertyView(hmiObject, UtahContext))
                {
                    // The dialog runs inside an undoable transaction that is committed only when
                    // it closes with OK.
                    MultiLanguageString name1 = UtahTransaction.CreateTransactionName(CommonTransactionNames.EditObject, CommonTransactionNames.ResourceType, null, hmiObject, 1);
                    currentAdapter.CreateTransaction(false, name1.ToString());
                    // The cast assumes every IUITypeAdapter is a UITypeAdapter; any other
                    // implementation throws InvalidCastException.
                    using (((UITypeAdapter.UITypeAdapter)currentAdapter).CurrentTransaction)
                    {
                        DialogResult result = sfs.DoModalDialog(hmiObject, UtahContext);
                        currentAdapter.FinishUtahTransaction(result == DialogResult.OK);
                    }
                }

                IDisposable obj = sfs as IDisposable;
                if (obj != null) { obj.Dispose(); }
                sfs = null;
            }
        }

        /// <summary>
        /// Handles case if object doesn't have a linked property
        /// </summary>
        /// <returns>new object</returns>
        private HmiObjectHandle CreateAnalogMessage()
        {
            // Creation relies on the naming rule "XHandle" paired with a boolean flag "X"; for
            // example "AnalogMessageHandle" sets "AnalogMessage" to true.
            HmiObjectHandle newObject = HmiObjectHandle.Empty;
            if (typeContext != null)
            {
                string propertyName = typeContext.PropertyDescriptor != null ? typeContext.PropertyDescriptor.Name : string.Empty;
                // property name must have property name convention
                string flagPropertyName = string.Empty != propertyName && propertyName.EndsWith("Handle") ? propertyName.Substring(0, propertyName.Length - "Handle".Length) : string.Empty;
                IUITypeAdapter currentAdapter = typeContext as IUITypeAdapter;

                if (string.Empty != flagPropertyName && typeContext.Instance is IPropertyAccess && currentAdapter != null)
                { 
                    MultiLanguageString name1 = UtahTransaction.CreateTransactionName(CommonTransactionNames.EditObject, CommonTransactionNames.ResourceType, null, typeContext.Instance, 1);
                    currentAdapter.CreateTransaction(false, name1.ToString());
                    using (((UITypeAdapter.UITypeAdapter)currentAdapter).CurrentTransaction)
                    {
                        // create message element and link
                        ((IPropertyAccess)typeContext.Instance)[flagPropertyName] = true;
                        // get value of
                        newObject = (HmiObjectHandle)((IPropertyAccess)typeContext.Instance)[propertyName];
                        // The transaction is committed only if setting the flag produced a
                        // non-empty handle.
                        currentAdapter.FinishUtahTransaction(!newObject.IsEmpty);
                    }
                }
            }

            return newObject;
        }
    }
}
