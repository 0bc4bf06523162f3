using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Handling for debug-information conversions in-between Kop, Fbd, Awl and Sel depending on the specific factory class
	/// </summary>
	internal abstract class DebugInformationConvertBase
	{
		/// <summary>
		/// This method applies the merged IdentChanges to the DebugInformation
		/// </summary>
		/// <param name="mergedIdents">The <c>OperandUpdateInfos</c> that have been identified.</param>
		/// <param name="debugInfoXml">The DebugInfo XML element.</param>
		/// <returns>
		/// The modified XmlElement with processed IdentChanges from the old code
		/// </returns>
		public string ApplyIdentChangesToDebugInformation(IList<OperandUpdateInfo> mergedIdents, string debugInfoXml)
		{
			string result = debugInfoXml;
			// Null, empty XML or no changes return the input string unchanged without parsing it.
			if (!string.IsNullOrEmpty(debugInfoXml) && mergedIdents != null && mergedIdents.Count > 0)
			{
				Dictionary<Int32, Int32> identChangeDictionary = new Dictionary<Int32, Int32>();
				foreach (OperandUpdateInfo operandUpdateInfo in mergedIdents)
				{
					switch (operandUpdateInfo.Reason)
					{
						case SyntaxCheckReason.Compile:
							// Dictionary.Add throws if two compile changes carry the same old ref
							// id.
							identChangeDictionary.Add(operandUpdateInfo.OldRefId, operandUpdateInfo.NewRefId);
							break;
						// Operand updates keep their ref ids, so they add no mapping; any other
						// reason throws.
						case SyntaxCheckReason.OperandUpdate:
							break;
						default:
							throw new System.NotImplementedException();
					}
				}
				// The XML is parsed and rewritten only if at least one mapping exists, so
				// otherwise the original formatting is kept.
				if (identChangeDictionary.Count > 0)
				{
					// load document
					SecureXmlDocument doc = new SecureXmlDocument();
					doc.LoadXml(debugInfoXml);
					// find all identReferences
					String attriname = null;
					XmlNodeList nodeList = null;
					attriname = GetXmlAttributeRefId();
					String searchString = String.Format(".//*[@{0}]", attriname);
					nodeList = doc.DocumentElement.SelectNodes(searchString);
					if (nodeList != null && nodeList.Count > 0)
					{
						foreach (XmlNode node in nodeList)
						{
							if (node is XmlAttribute)
							{
								int refID;
								// Values that are not integers, or ids without a mapping, are left
								// as they are.
								if (Int32.TryParse(((XmlAttribute)node).Value, out refID))
								{
									if (identChangeDictionary.ContainsKey(refID))
									{
										// change the id directly
										((XmlAttribute)node).Value = identChangeDictionary[refID].ToString();
									}
								}
							}
							else if (node is XmlElement)
							{
								Int32 refId;
								XmlAttribute attri = node.Attributes[attriname];
								if ((attri != null) && !String.IsNullOrEmpty(attri.Value) &&
									Int32.TryParse(attri.Value, out refId) && identChangeDictionary.ContainsKey(refId))
								{
									attri.Value = identChangeDictionary[refId].ToString();
								}
							}
						}
					}
					// return result:
					result = doc.OuterXml;
				}
			}
			return result;
		}

		/// <summary>The name of the XML attribute that holds the ref id for IDs.</summary>
		/// <returns>The both implementations (for FBD or SEL(STL))</returns>
		protected abstract String GetXmlAttributeRefId();
	}
}
