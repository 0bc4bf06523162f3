using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Tag.Xml;


namespace Siemens.Welrator.Hmi.Utah.Tag
{	
	[NoReplace()]
	#if !PDConfigLib
	[ExcludeFromAudit()]
	#endif
	public class HmiDataType : HmiDataTypeBase 
	{
		public HmiDataType()
		{
			this.sortIndex = -1;
		}


		public override void Delete(bool root)
		{	
			// nothing to do for delete
		}

		
		// no replace for name for datatypes
		public override string Name 
		{
			get
			{
				return this.asTypeId;
			}
			set 
			{
				base.Name = value;
			}
		}


		#region ICommon

		public override bool CompareObject(ICopier copier, IHmiObject source, CopyModes copyMode)
		{
			bool equal = false;
			if(source != null)
			{
				IHmiDataTypeInternal dType = source.BaseHmiObject as IHmiDataTypeInternal;
				if(dType != null)
				{
					equal =
						(dType.AsId == this.AsId) &&
						(dType.AsTypeId == this.AsTypeId) &&
						(dType.TypeClass == this.TypeClass);					
				}
			}
			return equal;
		}
	
		
		#endregion


		#region ICommonInternal


		public override void CopyPropertiesForOpenReference(IHmiObject source, IDictionary initData)
		{
			if(source != null)
			{
				if(source is HmiDataType)
				{
					HmiDataType original = source as HmiDataType;
					this.additionalLength = original.AdditionalLength;
					this.asId = original.AsId;
					this.asTypeId = original.AsTypeId;
					this.bitCount = original.BitCount;
					this.byteCount = original.ByteCount;
					this.internalDataType = original.InternalDataType;
					this.typeClass = original.TypeClass;					
				}
			}
		}

		#endregion

		
		#region IPropertyServices

		[NotScan()]
		[Browsable(false)]
		public override string LocalizedName
		{
			get
			{
				if(this.Manager is IHmiDataTypeManager)
				{
					return (this.Manager as IHmiDataTypeManager).LocalizedName(this);
				}
				return Name;			
			}
		}

	
		[NotScan()]
		[Browsable(false)]
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject properties = base.Properties;
				
				properties["DefaultValue"] = this.defaultValue;
				properties["AsTypeId"] = this.asTypeId;
				properties["AsId"] = this.asId;
				properties["IsSigned"] = this.isSigned;
				properties["TypeClass"] = this.typeClass;
				properties["ByteCount"] = this.byteCount;
				properties["InternalDataType"] = this.internalDataType;
				properties["ArrayCount"] = this.arrayCount;
				
				properties["DefaultStartValue"] = this.defaultStartValue;
				
				properties["DefaultSubstituteValue"] = this.defaultSubstituteValue;
				
				properties["DefaultLimitLow"] = this.defaultLimitLow;
				properties["DefaultLimitLowHigh"] = this.defaultLimitLowHigh;
				properties["DefaultLimitHighLow"] = this.defaultLimitHighLow;
				properties["DefaultLimitHigh"] = this.defaultLimitHigh;
				properties["DefaultLinearScaling"] = this.defaultLinearScaling;

				properties["DefaultScalingOSValueLow"] = this.defaultScalingOSValueLow;
				properties["DefaultScalingOSValueHigh"] = this.defaultScalingOSValueHigh;
				properties["DefaultScalingASValueLow"] = this.defaultScalingASValueLow;
				properties["DefaultScalingASValueHigh"] = this.defaultScalingASValueHigh;

				properties["BitCount"] = this.bitCount;
				properties["LowestBitNumber"] = this.lowestBitNumber;
				properties["HighestBitNumber"] = this.highestBitNumber;

				properties["BitOrder"] = this.bitOrder;
				properties["ByteOrder"] = this.byteOrder;
				properties["WordOrder"] = this.wordOrder;
				properties["AreaPointerValid"] = this.areaPointerValid;

				properties["SortIndex"] = this.sortIndex;
				
				return properties;
			}
			set
			{
				base.Properties = value;

				this.defaultValue = (string) value["DefaultValue"];
				this.asTypeId = (string) value["AsTypeId"];
				this.asId = (string) value["AsId"];
				this.isSigned = (bool) value["IsSigned"];
				this.typeClass = (DataTypeClass) value["TypeClass"];
				this.byteCount = (int) value["ByteCount"];
				this.internalDataType = (int) value["InternalDataType"];
				this.arrayCount = (int) value["ArrayCount"];
				
				this.defaultStartValue = (string) value["DefaultStartValue"];
				this.defaultSubstituteValue = (string) value["DefaultSubstituteValue"];

				this.defaultLimitLow = (string) value["DefaultLimitLow"];
				this.defaultLimitLowHigh = (string) value["DefaultLimitLowHigh"];
				this.defaultLimitHighLow = (string) value["DefaultLimitHighLow"];
				this.defaultLimitHigh = (string) value["DefaultLimitHigh"];
				this.defaultLinearScaling = (bool) value["DefaultLinearScaling"];

				this.defaultScalingOSValueLow = (value["DefaultScalingOSValueLow"] is double) ? (double) value["DefaultScalingOSValueLow"] : (int) value["DefaultScalingOSValueLow"];
				this.defaultScalingOSValueHigh = (value["DefaultScalingOSValueHigh"] is double) ? (double) value["DefaultScalingOSValueHigh"] : (int) value["DefaultScalingOSValueHigh"];
				this.defaultScalingASValueLow = (value["DefaultScalingASValueLow"] is double) ? (double) value["DefaultScalingASValueLow"] : (int) value["DefaultScalingASValueLow"];
				this.defaultScalingASValueHigh = (value["DefaultScalingASValueHigh"] is double) ? (double) value["DefaultScalingASValueHigh"] : (int) value["DefaultScalingASValueHigh"];

				this.bitCount = (int) value["BitCount"];
				this.lowestBitNumber = (int) value["LowestBitNumber"];
				this.highestBitNumber = (int) value["HighestBitNumber"];
			
				this.bitOrder = (EndianOrder) value["BitOrder"];
				this.byteOrder = (EndianOrder) value["ByteOrder"];
				this.wordOrder = (EndianOrder) value["WordOrder"];
				this.areaPointerValid =(bool) value["AreaPointerValid"];

				this.sortIndex = (int) value["SortIndex"];

				value.FreeAdditionalProperties();
			}
		}


		#region DataSource

		public bool UpdateProperties(IDictionary initData)
		{	
			bool hasBeenModified = false;
			IDictionary oldProperties = new ListDictionary(); 
			if(initData != null && 0 < initData.Count)
			{	
				if(initData.Contains("DefaultValue") && this.defaultValue != (string) initData["DefaultValue"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultValue", this.defaultValue);
					this.defaultValue = (string)initData["DefaultValue"];
				}
				if(initData.Contains("IsSigned") && this.isSigned != (bool) initData["IsSigned"])
				{
					hasBeenModified = true;
					oldProperties.Add("IsSigned", this.isSigned);
					this.isSigned = (bool)initData["IsSigned"];
				}
				if(initData.Contains("TypeClass") && this.typeClass != (DataTypeClass) initData["TypeClass"])
				{
					hasBeenModified = true;
					oldProperties.Add("TypeClass", this.typeClass);
					this.typeClass = (DataTypeClass)initData["TypeClass"];
				}
				if(initData.Contains("ByteCount") && this.byteCount != (int) initData["ByteCount"])
				{
					hasBeenModified = true;
					oldProperties.Add("ByteCount", this.byteCount);
					this.byteCount = (int)initData["ByteCount"];
				}
				if(initData.Contains("InternalDataType") && this.internalDataType != (int) initData["InternalDataType"])
				{
					hasBeenModified = true;
					oldProperties.Add("InternalDataType", this.internalDataType);
					this.internalDataType = (int)initData["InternalDataType"];
				}
				if(initData.Contains("ArrayCount") && this.arrayCount != (int) initData["ArrayCount"])
				{
					hasBeenModified = true;
					oldProperties.Add("ArrayCount", this.arrayCount);
					this.arrayCount = (int)initData["ArrayCount"];
				}

				if(initData.Contains("DefaultStartValue") && this.defaultStartValue != (string)initData["DefaultStartValue"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultStartValue", this.defaultStartValue);
					this.defaultStartValue = (string)initData["DefaultStartValue"];
				}

				
				if(initData.Contains("DefaultSubstituteValue") && this.defaultSubstituteValue != (string) initData["DefaultSubstituteValue"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultSubstituteValue", this.defaultSubstituteValue);
					this.defaultSubstituteValue = (string) initData["DefaultSubstituteValue"];
				}

				if(initData.Contains("DefaultLimitLow") && this.defaultLimitLow != (string) initData["DefaultLimitLow"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultLimitLow", this.defaultLimitLow);
					this.defaultLimitLow = (string) initData["DefaultLimitLow"];
				}
				if(initData.Contains("DefaultLimitLowHigh") && this.defaultLimitLowHigh != (string) initData["DefaultLimitLowHigh"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultLimitLowHigh", this.defaultLimitLowHigh);
					this.defaultLimitLowHigh = (string) initData["DefaultLimitLowHigh"];
				}
				if(initData.Contains("DefaultLimitHighLow") && this.defaultLimitHighLow != (string) initData["DefaultLimitHighLow"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultLimitHighLow", this.defaultLimitHighLow);
					this.defaultLimitHighLow = (string) initData["DefaultLimitHighLow"];
				}
				if(initData.Contains("DefaultLimitHigh") && this.defaultLimitHigh != (string) initData["DefaultLimitHigh"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultLimitHigh", this.defaultLimitHigh);
					this.defaultLimitHigh = (string) initData["DefaultLimitHigh"];
				}
				if(initData.Contains("DefaultLinearScaling") && this.defaultLinearScaling != (bool) initData["DefaultLinearScaling"])
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultLinearScaling", this.defaultLinearScaling);
					this.defaultLinearScaling = (bool) initData["DefaultLinearScaling"];
				}

				if(initData.Contains("DefaultScalingOSValueLow") && this.defaultScalingOSValueLow != ((initData["DefaultScalingOSValueLow"] is double) ? (double) initData["DefaultScalingOSValueLow"] : (int) initData["DefaultScalingOSValueLow"]))
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultScalingOSValueLow", this.defaultScalingOSValueLow);
					this.defaultScalingOSValueLow = (initData["DefaultScalingOSValueLow"] is double) ? (double) initData["DefaultScalingOSValueLow"] : (int) initData["DefaultScalingOSValueLow"];
				}
				if(initData.Contains("DefaultScalingOSValueHigh") && this.defaultScalingOSValueHigh != ((initData["DefaultScalingOSValueHigh"] is double) ? (double) initData["DefaultScalingOSValueHigh"] : (int) initData["DefaultScalingOSValueHigh"]))
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultScalingOSValueHigh", this.defaultScalingOSValueHigh);
					this.defaultScalingOSValueHigh = (initData["DefaultScalingOSValueHigh"] is double) ? (double) initData["DefaultScalingOSValueHigh"] : (int) initData["DefaultScalingOSValueHigh"];
				}
				if(initData.Contains("DefaultScalingASValueLow") && this.defaultScalingASValueLow != ((initData["DefaultScalingASValueLow"] is double) ? (double) initData["DefaultScalingASValueLow"] : (int) initData["DefaultScalingASValueLow"]))
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultScalingASValueLow", this.defaultScalingASValueLow);
					this.defaultScalingASValueLow = (initData["DefaultScalingASValueLow"] is double) ? (double) initData["DefaultScalingASValueLow"] : (int) initData["DefaultScalingASValueLow"];
				}
				if(initData.Contains("DefaultScalingASValueHigh") && this.defaultScalingASValueHigh != ((initData["DefaultScalingASValueHigh"] is double) ? (double) initData["DefaultScalingASValueHigh"] : (int) initData["DefaultScalingASValueHigh"]))
				{
					hasBeenModified = true;
					oldProperties.Add("DefaultScalingASValueHigh", this.defaultScalingASValueHigh);
					this.defaultScalingASValueHigh = (initData["DefaultScalingASValueHigh"] is double) ? (double) initData["DefaultScalingASValueHigh"] : (int) initData["DefaultScalingASValueHigh"];
				}

				if(initData.Contains("BitCount") && this.bitCount != (int) initData["BitCount"])
				{
					hasBeenModified = true;
					oldProperties.Add("BitCount", this.bitCount);
					this.bitCount = (int) initData["BitCount"];
				}
				if(initData.Contains("LowestBitNumber") && this.lowestBitNumber != (int) initData["LowestBitNumber"])
				{
					hasBeenModified = true;
					oldProperties.Add("LowestBitNumber", this.lowestBitNumber);
					this.lowestBitNumber = (int) initData["LowestBitNumber"];
				}
				if(initData.Contains("HighestBitNumber") && this.highestBitNumber != (int) initData["HighestBitNumber"])
				{
					hasBeenModified = true;
					oldProperties.Add("HighestBitNumber", this.highestBitNumber);
					this.highestBitNumber = (int) initData["HighestBitNumber"];
				}

				if(initData.Contains("BitOrder") && this.bitOrder != (EndianOrder) initData["BitOrder"])
				{
					hasBeenModified = true;
					oldProperties.Add("BitOrder", this.bitOrder);
					this.bitOrder = (EndianOrder) initData["BitOrder"];
				}

				if(initData.Contains("ByteOrder") && this.byteOrder != (EndianOrder) initData["ByteOrder"])
				{
					hasBeenModified = true;
					oldProperties.Add("ByteOrder", this.byteOrder);
					this.byteOrder = (EndianOrder) initData["ByteOrder"];
				}

				if(initData.Contains("WordOrder") && this.wordOrder != (EndianOrder) initData["WordOrder"])
				{
					hasBeenModified = true;
					oldProperties.Add("WordOrder", this.wordOrder);
					this.wordOrder = (EndianOrder) initData["WordOrder"];
				}

				if(initData.Contains("AreaPointerValid") && this.areaPointerValid != (bool) initData["AreaPointerValid"])
				{
					hasBeenModified = true;
					oldProperties.Add("AreaPointerValid", this.areaPointerValid);
					this.areaPointerValid = (bool) initData["AreaPointerValid"];
				}


				if(hasBeenModified)
				{
					this.Constant = false;
					this.PrepareModification(true);
					if(oldProperties != null && 0 < oldProperties.Keys.Count)
					{
						foreach(object key in oldProperties.Keys)
						{
							object value = oldProperties[key];
							this.OnObjectChanged(AffectedCategories.Object, key as String, value);
						}
					}
					this.Constant = true;
				}
			}			
			return hasBeenModified;
		}


		#endregion
	

		#endregion
	}
}
