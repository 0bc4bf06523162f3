/*
 * A part decorator filled through the EOM exchange interface. Template types arrive as strings and
 * are only buffered; UpdateData converts them to software types and hands them to the base before
 * running the base update. It also serves the ident-data conversion, which can read or replace its
 * PartData and template list, and the UId repair, which renumbers its UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
  using System;
  using System.Collections.Generic;

    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

class PartFromEOM : PartBaseCurrent, Interfaces.ExchangeInterface.Exchange.IExchangePartEOM, IdentDataToIdent.Interface.IIdentDataToIdentInPart, Serialization.RepairUIds.Algo.IUpdateUIdAlgo, Serialization.RepairUIds.Algo.IIntegerUIdElementAlgo
  {
      private IList<TemplateTypeContainerEOM> m_TemplateTypes; 
 
      public PartFromEOM(NetBaseCurrent netBase, Func<Serialization.ExchangeInterface.Current.IExchangePartCurrent> createPartExchangeToDecorate)
      : base(netBase, createPartExchangeToDecorate)
      {
        // A new part starts with comment id 0 on the main layer.
        PartData.CommentId = 0;
        PartData.Layer = PlcLanguages.FLGraphicEditor.ElementLayer.Main; 
      }

    private OperandStringToOperandSoftwareTypeEOM OperandTypeConverter { get { return ((NetFromEOM)this.NetBase).OperandTypeConverter; } }

    public Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM Parent { get { return (Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM)this.NetBase; } }
    
      protected override bool UpdateData()
      {
          bool result = true;

          // Throws rather than returning false, so a missing DisableENO aborts serialization. The
          // message reports UId 0 when the UId is unset.
          if ( PartData.DisableENO.HasValue == false )
          {
              throw new Serialization.Exception.FLDNetSerializationException(
                      "The 'DisableENO' state has to be set for very part/instruction part by OPNS." 
                  + string.Format(" But the state is undefined for the part with UId '{0}'.", this.PartData.UId.GetValueOrDefault()));
          }
          // Template types are converted before base.UpdateData so the base update already sees
          // them.
          result &= ConvertTemplateTypes();
          result &= base.UpdateData();

          return result;
      }

      private bool ConvertTemplateTypes()
      {
          bool result = true;
          if (m_TemplateTypes != null)
          {
              foreach(var templateType in m_TemplateTypes)
              {

                  result &= base.AddTemplateType(templateType.VariableName, OperandTypeConverter.GetOperandSoftwareType(templateType.OperandType), templateType.IsAuto); 
              }
              // Cleared after conversion so a second UpdateData does not add the same template
              // types again.
              m_TemplateTypes = null;
          }

          return result;
      }

    public bool AddEquation(string equation)
    {
      return this.AddEquation(false, equation);
    }

    /// <summary>
    /// Only buffers the raw strings and always returns true; conversion and its result come in
    /// UpdateData.
    /// </summary>
    public bool AddTemplateType(string variableName, string operandType, bool isAuto)
    {
        if(m_TemplateTypes == null)
        {
            m_TemplateTypes = new List<TemplateTypeContainerEOM>(); 
        }
        m_TemplateTypes.Add(new TemplateTypeContainerEOM{ VariableName = variableName, OperandType = operandType, IsAuto = isAuto}); 
      return true; 
    }

    //#################################################################################
    //IIdentDataToIdentInPart

    Serialization.DataContainer.Current.PartDataCurrent IdentDataToIdent.Interface.IIdentDataToIdentInPart.PartData
    {
      get { return this.PartData; }
      set { this.PartData = value; }
    }

    IList<TemplateTypeContainerEOM> IdentDataToIdent.Interface.IIdentDataToIdentInPart.TemplateTypes
    {
      get { return m_TemplateTypes; }
      set { m_TemplateTypes = value; }
    }

    #region IUpdateUIdAlgo

    bool Serialization.RepairUIds.Algo.IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
    {
      bool result = true;
      // Replaces the UId when it matches oldUId or when no UId is set yet. For example, a part
      // with no UId given (5, 9) ends up with UId 9.
      if( PartData.UId.HasValue && PartData.UId.Value == oldUId || PartData.UId.HasValue == false )
      {
        PartData.UId = newUId;
      }

      return result; 
    }

    bool Serialization.RepairUIds.Algo.IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
    {
      bool result = true;
      // An unset UId is looked up as 0, so a map entry for 0 assigns a UId to a part that has
      // none.
      int oldUId = PartData.UId.GetValueOrDefault();
      if(oldToNewUId.ContainsKey(oldUId))
      {
       result &= ((Serialization.RepairUIds.Algo.IUpdateUIdAlgo)this).UpdateUId(oldUId, oldToNewUId[oldUId]);
      }
      return result;
    }

    #endregion IUpdateUIdAlgo
  }
}
