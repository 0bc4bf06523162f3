/*
 * Wraps an HMI data type object so that it behaves as an array of that type. Nearly every member
 * forwards to the wrapped base object. The size members ByteCount, ArrayCount and BitCount, and
 * the bit-range members HighestBit and IsArray, scale the base values by the element count read
 * from the array object, and the bit walkers build on those. Proxy, InstanceProxy and GetService
 * hand back the proxy itself instead of the base, so callers keep seeing the scaled values.
 * Address turns a bit number into an S7 bit address string for three controller types by reading
 * the tag's address elements, and otherwise falls back to the decimal bit number.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class HmiArrayProxy : IHmiDataTypeInternal, IHmiObject, ICachedObject, IHmiDataType, IServiceProvider, IDataTypeInfoService, IDataTypeBitInfoService, ISortedObject, IUserInputConstraints
    {
        /// <summary>
        /// Wrapped element type, set only in the constructor; it is null if the argument does not
        /// implement IHmiDataTypeInternal, and then every forwarding member throws
        /// NullReferenceException.
        /// </summary>
        private IHmiDataTypeInternal baseHmiObject;
        /// <summary>
        /// Source of the element count used for scaling; Address also casts it to IHmiTag to reach
        /// the tag's address, so for the S7 controller types it must be a tag.
        /// </summary>
        private IHmiArray baseArrayObject;

        /// <summary>
        /// Constructor of the proxy object for array tags
        /// </summary>
        /// <param name="hmiDataType">Hmi base object of the array</param>
        /// <param name="hmiArray">Array object with the ArrayCount property</param>
        public HmiArrayProxy( IHmiObject hmiDataType, IHmiArray hmiArray )
        {
            this.baseHmiObject = hmiDataType as IHmiDataTypeInternal;
            this.baseArrayObject = hmiArray;
        }

        #region IHmiObject Members

        /// <summary>
        /// Access to the original hmi base object. This is not a copy.
        /// </summary>
        [Browsable( false ), NotScan]
        public IHmiObject BaseHmiObject
        {
            // Returns the wrapped object, not the proxy, so callers going through it bypass the
            // array scaling.
            get { return this.baseHmiObject; }
        }

        /// <summary>
        /// Reference to the context object, all information environment is accessible from here. 
        /// </summary>
        [Browsable( false )]
        public IContext Context { get { return this.baseHmiObject.Context; } }

        /// <summary>
        /// Access to the managers.
        /// </summary>
        [Browsable( false ), NotScan]
        public IManagerHost ManagerHost { get { return this.baseHmiObject.ManagerHost; } }

        /// <summary>
        /// Access to the typed manager.
        /// </summary>
        [Browsable( false ), NotScan]
        public IHmiObjects Manager { get { return this.baseHmiObject.Manager; } }

        /// <summary>
        /// Return unproxied type (for design interfaces) 
        /// </summary>
        [Browsable( false )]
        public Type HmiType { get { return this.baseHmiObject.HmiType; } }

        /// <summary>
        /// Returns the sub type
        /// </summary>
        [Browsable( false )]
        public Type SubType { get { return this.baseHmiObject.SubType; } }

        /// <summary>
        /// Object parent
        /// </summary>
        [Browsable( false )]
        public HmiObjectHandle Parent { get { return this.baseHmiObject.Parent; } }

        /// <summary>
        /// This object id.
        /// </summary>
        [Browsable( false )]
        public Guid Id { get { return this.baseHmiObject.Id; } }

        /// <summary>
        /// Access to the handle object.
        /// </summary>
        [Browsable( false )]
        public HmiObjectHandle Handle { get { return this.baseHmiObject.Handle; } }

        [Browsable( false )]
        public IHmiObject Proxy
        {
            // Returns the proxy itself, so code that asks an object for its proxy keeps the
            // array-scaled sizes.
            get { return this; }
        }

        public IHmiObject GetProxy( Type deviceType )
        {
            // Unlike Proxy, this forwards to the base, so the result is whatever the base returns
            // for that device type and need not be this proxy.
            return this.baseHmiObject.GetProxy( deviceType );
        }

        public IHmiObject InstanceProxy
        {
            // Same as Proxy: the proxy stands in as its own instance proxy.
            get { return this; }
        }

        /// <summary>
        /// Gets the owning device proxy.
        /// </summary>
        public IHmiObject Device
        {
            get { return this.baseHmiObject.Device; }
        }

        /// <summary>
        /// Returns the type of the owning device.
        /// </summary>
        public Type GetDeviceType()
        {
            return this.baseHmiObject.GetDeviceType();
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.baseHmiObject.Name;
            }
            set
            {
                // Renames the wrapped object; the proxy keeps no name of its own, so the new name
                // is visible through both.
                this.baseHmiObject.Name = value;
            }
        }

        /// <summary>
        /// Returns internal (language-independent) name for the Tag
        /// </summary>
        public string InternalName
        {
            get { return this.baseHmiObject.InternalName; }
        }

        /// <summary>
        /// A user defined name, no checks by system.
        /// </summary>
        public string UserFriendlyName
        {
            get { return this.baseHmiObject.UserFriendlyName; }
        }

        /// <summary>
        /// A technological name. 
        /// </summary>
        public string TechnologicalName
        {
            get { return this.baseHmiObject.TechnologicalName; }
        }

        /// <summary>
        /// Gets the full name of this object. The full name is a concat string built on the instance name, any 
        /// instance names of parent objects and the instance name of the owning device.
        /// </summary>
        public string FullName
        {
            get { return this.baseHmiObject.FullName; }
        }

        /// <summary>
        /// Localized name for the GUI. Usually the same as the name, but if the object is a predefined standard one,
        /// it may different.
        /// </summary>
        public virtual string DisplayNameLocalized
        {
            get { return this.baseHmiObject.DisplayNameLocalized; }
            set { this.baseHmiObject.DisplayNameLocalized = value; }
        }

        /// <summary>
        /// Back references of this object.
        /// </summary>
        [Browsable( false )]
        public IHmiObjectReferences BackReferences
        {
            get { return this.baseHmiObject.BackReferences; }
        }

        /// <summary>
        /// All references which point outwards.
        /// </summary>
        [Browsable( false )]
        public IHmiObjectReferences ForwardReferences
        {
            get { return this.baseHmiObject.ForwardReferences; }
        }

        /// <summary>
        /// When flag is set, object is not deletable.
        /// </summary>
        public bool Undeletable
        {
            get { return this.baseHmiObject.Undeletable; }
            set { this.baseHmiObject.Undeletable = value; }
        }

        /// <summary>
        /// When flag is set, object is constant.
        /// </summary>
        public bool Constant
        {
            get { return this.baseHmiObject.Constant; }
            set { this.baseHmiObject.Constant = value; }
        }

        /// <summary>
        /// Internal objects are not displayed in ProjectTree.
        /// </summary>
        public bool Internal
        {
            get { return this.baseHmiObject.Internal; }
            set { this.baseHmiObject.Internal = value; }
        }

        public int CreatorId
        {
            get { return this.baseHmiObject.CreatorId; }
            set { this.baseHmiObject.CreatorId = value; }
        }

        public DateTime CreateTime
        {
            get { return this.baseHmiObject.CreateTime; }
        }

        public DateTime LastModified
        {
            get { return this.baseHmiObject.LastModified; }
        }

        public string Rename( string newName, bool modifyName, bool takeOverOpenReferences )
        {
            // Both Rename overloads and SetNameCore act on the wrapped object and return its
            // result unchanged.
            return this.baseHmiObject.Rename( newName, modifyName, takeOverOpenReferences );
        }

        public string Rename( string newName, bool modifyName )
        {
            return this.baseHmiObject.Rename( newName, modifyName );
        }

        public string SetNameCore( string newName )
        {
            return this.baseHmiObject.SetNameCore( newName );
        }

        public void Delete()
        {
            // Delete, UnDelete, Destroy and both Move overloads act on the wrapped object; the
            // proxy keeps no copy of state that they would need to update.
            this.baseHmiObject.Delete();
        }

        public void UnDelete()
        {
            this.baseHmiObject.UnDelete();
        }

        public void Destroy()
        {
            this.baseHmiObject.Destroy();
        }

        public void Move( HmiObjectHandle newParent )
        {
            this.baseHmiObject.Move( newParent );
        }

        /// <summary>
        /// Move the object to the path.
        /// </summary>
        /// <param name="path">The path can be absolute or relative. It is similar to the file pathname on windows.</param>
        public void Move( string path )
        {
            this.baseHmiObject.Move( path );
        }

        /// <summary>
        /// Returns true if the object has transient modifications. Should be called from tasks.
        /// </summary>
        public bool IsUnflushed
        {
            get { return this.baseHmiObject.IsUnflushed; }
        }

        /// <summary>
        /// Asks the transient object to tell persistant one that it has been flushed. Used by code which
        /// handles flushing of the transient object.
        /// </summary>
        public void ObjectFlushed()
        {
            this.baseHmiObject.ObjectFlushed();
        }

        /// <summary>
        /// Gets the corresponding persistent representation.
        /// </summary>
        public IHmiPersistObject PersistObject
        {
            get { return this.baseHmiObject.PersistObject; }
        }

        /// <summary>
        /// Replaces this object with the source.
        /// </summary>
        public void Replace( IHmiObject source, IReplacer copier )
        {
            this.baseHmiObject.Replace( source, copier );
        }

        /// <summary>
        /// Returns device's consecutive number. Subnet's, master's, slave's have valid numbers.
        /// </summary>
        [Browsable( false ), NotScan]
        public int DeviceNumber { get { return this.baseHmiObject.DeviceNumber; } }

        /// <summary>
        /// True if this is a container object, that can contain other objects.
        /// </summary>
        [Browsable( false ), NotScan]
        public bool IsContainer { get { return this.baseHmiObject.IsContainer; } }

        /// <summary>
        /// Lists all the generator dlls which can provide generator to this object.
        /// </summary>
        [Browsable( false ), NotScan]
        public IList GeneratorAssemblies { get { return this.baseHmiObject.GeneratorAssemblies; } }

        /// <summary>
        /// Loads child objects (all)
        /// </summary>
        public void LoadChildren()
        {
            this.baseHmiObject.LoadChildren();
        }

        /// <summary>
        /// Loads some of the child objects.
        /// </summary>
        /// <param name="childTypes">Types of the child objects to load.</param>
        public void LoadChildren( Type[] childTypes )
        {
            this.baseHmiObject.LoadChildren( childTypes );
        }

        /// <summary>
        /// Unloads all child objects if persistant and no modifications present.
        /// </summary>
        public void UnloadChildren()
        {
            this.baseHmiObject.UnloadChildren();
        }

        /// <summary>
        /// Unloads child objects of specified type.
        /// </summary>
        public void UnloadChildren( IList childTypes )
        {
            this.baseHmiObject.UnloadChildren( childTypes );
        }

        #endregion

        #region ISortedObject Members

        [Browsable( false ), NotScan]
        public int SortIndex { get { return ((ISortedObject)this.baseHmiObject).SortIndex; } }

        #endregion

        #region IServiceProvider Members

        public object GetService( Type serviceType )
        {
            // Asks the base for the service; when the base answers with itself, the proxy is
            // returned in its place so the caller gets the array-scaled sizes, and any other
            // result, including null, passes through unchanged.
            object res = ((IServiceProvider)this.baseHmiObject).GetService( serviceType );
            if( res != this.baseHmiObject )
            {
                return res;
            }
            else
            {
                return this;
            }
        }

        #endregion

        #region IHmiArray

        public IHmiObject GetArrayProxy( IHmiArray hmiArray )
        {
            // Ignores the argument and returns this proxy, so asking an array proxy for an array
            // proxy does not multiply the count a second time.
            return this;
        }
        #endregion IHmiArray

        #region IHmiDataType

        public string LocalizedName
        {
            // Uses the proxy's Name, which comes from the base Name, rather than any localized
            // name the base might offer.
            get { return this.Name; }
        }
        public string AsTypeId
        { get { return this.baseHmiObject.AsTypeId; } }
        public string AsId
        { get { return this.baseHmiObject.AsId; } }
        public DataTypeClass TypeClass
        { get { return this.baseHmiObject.TypeClass; } }
        /// <summary>
        /// Total bytes for all elements; for example, a 2-byte element with an ArrayCount of 10
        /// gives 20.
        /// </summary>
        public int ByteCount
        { get { return this.baseHmiObject.ByteCount * this.baseArrayObject.ArrayCount; } }
        public int InternalDataType
        { get { return this.baseHmiObject.InternalDataType; } }
        /// <summary>
        /// Multiplies the base's own count by the proxy's count, so a base that already counts 4
        /// inside a proxy of 3 reports 12.
        /// </summary>
        public int ArrayCount
        { get { return this.baseHmiObject.ArrayCount * this.baseArrayObject.ArrayCount; } }
        /// <summary>
        /// Default values, limits and scaling describe one element and are forwarded unscaled.
        /// </summary>
        public string DefaultStartValue
        { get { return this.baseHmiObject.DefaultStartValue; } }
        public string DefaultSubstituteValue
        { get { return this.baseHmiObject.DefaultSubstituteValue; } }
        public string DefaultLimitLow
        { get { return this.baseHmiObject.DefaultLimitLow; } }
        public string DefaultLimitLowHigh
        { get { return this.baseHmiObject.DefaultLimitLowHigh; } }
        public string DefaultLimitHighLow
        { get { return this.baseHmiObject.DefaultLimitHighLow; } }
        public string DefaultLimitHigh
        { get { return this.baseHmiObject.DefaultLimitHigh; } }
        public bool DefaultLinearScaling
        { get { return this.baseHmiObject.DefaultLinearScaling; } }
        public double DefaultScalingOSValueLow
        { get { return this.baseHmiObject.DefaultScalingOSValueLow; } }
        public double DefaultScalingOSValueHigh
        { get { return this.baseHmiObject.DefaultScalingOSValueHigh; } }
        public double DefaultScalingASValueLow
        { get { return this.baseHmiObject.DefaultScalingASValueLow; } }
        public double DefaultScalingASValueHigh
        { get { return this.baseHmiObject.DefaultScalingASValueHigh; } }
        public bool AreaPointerValid
        { get { return this.baseHmiObject.AreaPointerValid; } }
        public int AdditionalLength
        { get { return this.baseHmiObject.AdditionalLength; } }

        public bool IsArray()
        {
            // True when the base is already an array or the proxy holds more than one element;
            // with a count of 1, the base's answer alone decides.
            return this.baseHmiObject.IsArray() || this.baseArrayObject.ArrayCount > 1;
        }

        public bool IsStructure()
        {
            // Type classification, validation, comparison and containment checks come from the
            // element type without any array adjustment.
            return this.baseHmiObject.IsStructure();
        }

        public bool IsOSType()
        {
            return this.baseHmiObject.IsOSType();
        }

        public bool IsASType()
        {
            return this.baseHmiObject.IsASType();
        }

        public bool IsSinged()
        {
            return this.baseHmiObject.IsSinged();
        }

        public bool ValidateValue(object obj)
        {
            return this.baseHmiObject.ValidateValue(obj);
        }

        public int CompareTo(object obj1, object obj2)
        {
            return this.baseHmiObject.CompareTo(obj1, obj2);
        }

        public bool CanContain( IDataTypeInfoService dataType )
        {
            return this.baseHmiObject.CanContain( dataType );
        }
        #endregion

        #region IDataTypeBitInfoService

        /// <summary>
        /// Bits of all elements laid end to end; for example, 16 bits times a count of 3 gives 48.
        /// </summary>
        public int BitCount
        { get { return this.baseHmiObject.BitCount * this.baseArrayObject.ArrayCount; } }

        /// <summary>
        /// Steps one bit up inside LowestBit..HighestBit; at the highest bit or outside the range
        /// it returns -1, which ends walks such as BitNumbers.
        /// </summary>
        public int NextBit( int bitNr )
        {
            if (bitNr >= LowestBit() && bitNr < HighestBit())
                return ++bitNr;
            else
                return -1;
        }

        /// <summary>
        /// Mirror of NextBit: steps one bit down and returns -1 at the lowest bit or outside the
        /// range.
        /// </summary>
        public int PrevBit( int bitNr )
        {
            if (bitNr > LowestBit() && bitNr <= HighestBit())
                return --bitNr;
            else
                return -1;
        }

        /// <summary>
        /// Both ends of the range are inclusive, with the upper end extended over all elements by
        /// HighestBit.
        /// </summary>
        public bool ValidateBit( int bitNr )
        {
            return bitNr >= LowestBit() && bitNr <= HighestBit();
        }

        /// <summary>
        /// Returns the decimal bit number unless the controller is one of the three S7 types tested
        /// below and the tag's address is an Int or Word in area DB, M or V; in that case the
        /// result is an area, byte and bit string.
        /// </summary>
        public string Address( int bitNr )
        {
            // Default result; every branch that cannot convert leaves it as, or resets it to, this
            // plain number.
            string res = bitNr.ToString();
            bool isRange = false;
            // Five slots for address element values; a slot stays empty when its element is absent
            // or its value is null, so the empty-string checks below mean "element not given".
            string[] addressElements = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            // Most of the processing deals with bit-access to arrays
            if (AsId == "WELRATOR S7 300/400 MPI" || AsId == "WELRATOR S7 200" || AsId == "WELRATOR S7 200 SMART")
            {
                // Requires the array object to be an IHmiTag; otherwise the cast throws
                // InvalidCastException.
                var tag = (IHmiTag)baseArrayObject;
                var address = (IHmiAddress)tag.Address.GetHmiBaseObject( ManagerHost );
                // When the address handle does not resolve and the tag is deleted, the address
                // service recomputes the tag's address with an empty handle and the lookup is
                // retried. This assigns tag.Address, so calling Address can change the tag.
                if (address == null && (tag as HmiObject).Deleted && this.Context != null)
                {
                    var addressService = this.Context.GetService( typeof( IAddressService )) as IAddressService;
                    if (addressService != null)
                    {
                        tag.Address = addressService.AdjustAddress( tag, HmiObjectHandle.Empty, false );
                        address = (IHmiAddress)tag.Address.GetHmiBaseObject( ManagerHost );
                    }
                }
                // Without a resolved address no conversion is possible, so the plain bit number is
                // returned.
                if (address == null)
                    return res;

                int countAddressElements = address.AddressElementList.Count;
                // Copies each element's field value as text, by position; slots past the element
                // count stay empty.
                for (int i = 0; i < countAddressElements; i++)
                {
                    object value = ((VelvoTroAddressElement)address.AddressElementList[i]).FieldValue;
                    if (value != null)
                        addressElements[i] = value.ToString();
                }

                // Area and data type sit at positions 0 and 1 in every layout; the MPI layout puts
                // the bit number and DB number at 3 and 4, while the two other layouts use 2 and
                // 3, so there slot 2 serves as both byte offset and bit number.
                int evtaLinreaIndex = 0;
                int dataTypeIndex = 1;
                int byteOffsetIndex = 2;
                int bitNumberIndex = AsId == "WELRATOR S7 300/400 MPI" ? 3 : 2;
                int dbNumberIndex = AsId == "WELRATOR S7 300/400 MPI" ? 4 : 3;

                // A filled DB number slot keeps the plain bit number.
                if (addressElements[dbNumberIndex] != string.Empty)
                    res = bitNr.ToString();
                else if (addressElements[bitNumberIndex] != string.Empty)
                {
                    int byteOffset = 0;
                    // The bit-number slot is parsed as the starting byte; text that is not an
                    // integer marks the address as unsupported.
                    isRange = !int.TryParse( addressElements[bitNumberIndex], out byteOffset );
                    if (!isRange)
                    {
                        switch (addressElements[dataTypeIndex])
                        {
                            case "Int":
                            case "Word":
                                int high, low;
                                high = byteOffset;
                                low = 0;
                                // Maps bitNr onto 16-bit words: each full 16 bits advances two
                                // bytes, bits 0-7 of a word land in the second byte and bits 8-15
                                // in the first. With start byte 10, bitNr 3 gives 11.3, bitNr 12
                                // gives 10.4 and bitNr 19 gives 13.3.
                                int wordShift = bitNr / 16;
                                high += wordShift * 2;
                                int bitInWord = bitNr - wordShift * 16;
                                if (bitInWord < 8)
                                {
                                    high++;
                                    low = bitInWord;
                                }
                                else
                                    low = bitInWord - 8;

                                switch (addressElements[evtaLinreaIndex])
                                {
                                    // DB needs slot 2 filled, because it becomes the block number;
                                    // for example, slot 2 "5" with byte 11 and bit 3 gives "DB 5
                                    // DBX 11.3", while an empty slot is unsupported.
                                    case "DB":
                                        if (addressElements[byteOffsetIndex] == string.Empty)
                                        {
                                            isRange = true;
                                            break;
                                        }
                                        res = "DB " + addressElements[byteOffsetIndex] + " DBX " + high + "." + low;
                                        break;
                                    // In the MPI layout, a marker address with slot 2 filled is
                                    // unsupported; otherwise the result is "M byte.bit".
                                    case "M":
                                        if (AsId == "WELRATOR S7 300/400 MPI" && addressElements[byteOffsetIndex] != string.Empty)
                                        {
                                            isRange = true;
                                            break;
                                        }
                                        res = "M " + high + "." + low;
                                        break;
                                    case "V":
                                        // Builds "V byte.bit" from the area text itself.
                                        res = addressElements[evtaLinreaIndex] + " " + high + "." + low;
                                        break;
                                    // Other areas, and data types other than Int or Word, keep the
                                    // plain bit number.
                                    default:
                                        res = bitNr.ToString();
                                        break;
                                }
                                break;
                            default:
                                res = bitNr.ToString();
                                break;
                        }
                    }
                }
                else
                    isRange = true;
            }
            else
            {
                res = bitNr.ToString();
            }

            // Unsupported combinations also fall back to the plain bit number, so callers always
            // receive a string.
            if (isRange)
            {
                string message = "Address conversion of [" + addressElements[0]
                    + "] [" + addressElements[1] + "] [" + addressElements[2]
                    + "] [" + addressElements[3] + "] [" + addressElements[4]
                    + "] not supported yet";

                res = bitNr.ToString();
            }

            return res;
        }

        /// <summary>
        /// Leftmost and rightmost are taken as lowest and highest bit, independent of what BitOrder
        /// reports.
        /// </summary>
        public int MostLeftBit()
        {
            return LowestBit();
        }

        public int MostRightBit()
        {
            return HighestBit();
        }

        public int[] BitNumbers()
        {
            // Fills BitCount entries starting at LowestBit and stepping with NextBit; with 16-bit
            // elements, LowestBit 0 and a count of 3, the entries run from 0 to 47.
            int count = this.BitCount;
            int bit = this.LowestBit();
            int[] bitNumbers = new int[count];
            for (int i = 0; i < count; i++)
            {
                bitNumbers[i] = bit;
                bit = this.NextBit( bit );
            }
            return bitNumbers;
        }

        public int LowestBit()
        {
            // The array starts where its first element starts, so the lowest bit is not scaled.
            return this.baseHmiObject.LowestBit();
        }

        public int HighestBit()
        {
            // Extends the base's highest bit by one element's BitCount for each extra element:
            // base highest 15, BitCount 16 and count 3 give 15 + 32 = 47. A count of 1 or less
            // leaves the base value.
            int arrayCount = this.baseArrayObject.ArrayCount;
            int highestBit = this.baseHmiObject.HighestBit();
			if ( arrayCount > 1 )
				highestBit += this.baseHmiObject.BitCount * (arrayCount - 1);
            return highestBit;
        }

        public EndianOrder BitOrder()
        {
            // Bit, byte and word order are those of a single element and are the same for the
            // whole array.
            return this.baseHmiObject.BitOrder();
        }

        public EndianOrder ByteOrder()
        {
            return this.baseHmiObject.ByteOrder();
        }

        public EndianOrder WordOrder()
        {
            return this.baseHmiObject.WordOrder();
        }

        #endregion

        #region IHmiUserInputConstraints Members

        public Type CompatibleType( out object minValue, out object maxValue )
        {
            // Direct cast: throws InvalidCastException if the base does not implement
            // IUserInputConstraints; the same holds for DeadCharacters, MatchAdvancedConstraints
            // and MaxLength.
            return ((IUserInputConstraints)this.baseHmiObject).CompatibleType( out minValue, out maxValue );
        }

        public char[] DeadCharacters
        { get { return ((IUserInputConstraints)this.baseHmiObject).DeadCharacters; } }

        public bool MatchAdvancedConstraints( string prevValue, string newValue, out string userMessage )
        {
            return ((IUserInputConstraints)this.baseHmiObject).MatchAdvancedConstraints( prevValue, newValue, out userMessage );
        }

        public int MaxLength
        { get { return ((IUserInputConstraints)this.baseHmiObject).MaxLength; } }

        /// <summary>
        /// Explicit implementation that always reports zero decimal places, whatever the base would
        /// report.
        /// </summary>
        int IUserInputConstraints.DecimalPlaces
        { get { return 0; } }

        /// <summary>
        /// Always false here and independent of the base; it is virtual, so a derived proxy can
        /// override it.
        /// </summary>
        public virtual bool SuppressThousandsSeparator
        { get { return false; } }

        #endregion IHmiUserInputConstraints Members
    }
}
