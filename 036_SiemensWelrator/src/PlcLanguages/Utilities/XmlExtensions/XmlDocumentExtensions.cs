using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Xml;


	namespace Siemens.Welrator.PlcLanguages.Utilities.XmlExtensions
	{
		public static class XmlDocumentExtensions
		{
			/// <summary>
			/// Returns the document containing the <see cref="XmlNode"/>.
			/// If <paramref name="node"/> is an <see cref="XmlDocument"/> than this is simply returned.
			/// Otherwise nodes' property <see cref="XmlNode.OwnerDocument"/> is returned.
			/// </summary>
			public static XmlDocument GetDocumentX(this XmlNode node )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );

				var document = node as XmlDocument;
				return document ?? node.OwnerDocument;
			}

			public static XmlElement SetAttributeX( this XmlElement elem, string name, DateTime value)
			{
				if (elem == null)
					throw new ArgumentNullException("elem");
				if (name == null)
					throw new ArgumentNullException("name");

				// The value is written in UTC form, so local times are converted before they are
				// stored.
				elem.SetAttribute(name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc));
				return elem;
			}

			public static XmlElement SetAttributeX(this XmlElement elem, string name, int value)
			{
				if (elem == null)
					throw new ArgumentNullException("elem");
				if (name == null)
					throw new ArgumentNullException("name");

				elem.SetAttribute(name, XmlConvert.ToString(value));
				return elem;
			}

			public static XmlElement SetAttributeX(this XmlElement elem, string name, bool value)
			{
				if (elem == null)
					throw new ArgumentNullException("elem");
				if (name == null)
					throw new ArgumentNullException("name");

				elem.SetAttribute(name, XmlConvert.ToString(value));
				return elem;
			}

			/// <summary>
			/// Sets an attribute value.
			/// </summary>
			public static XmlElement SetAttributeX( this XmlElement elem, string name, string value)
			{
				if (elem == null)
					throw new ArgumentNullException("elem");
				if (name == null)
					throw new ArgumentNullException("name");

				elem.SetAttribute(name, value);
				return elem;
			}

			/// <summary>
			/// Returns a string containin all XML content within the document with indention as a string.
			/// </summary>
			public static string OuterXmlIndentedX(this XmlDocument document)
			{
				if (document == null)
					throw new ArgumentNullException("document");

				using (var writer = new StringWriter())
				{
					// The XML declaration is left out and tabs are used for indentation, so the
					// output is a bare, readable fragment.
					var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, IndentChars = "\t" };
					using (var xw = XmlWriter.Create(writer, settings))
						document.Save(xw);
					return writer.ToString();
				}
			}

			public static XmlElement Clean( this XmlElement elem )
			{
				if ( elem == null )
					throw new ArgumentNullException( "elem" );
				// An element holding only whitespace is collapsed to the self-closing form; this
				// removes the whitespace content.
				if ( elem.InnerXml.Trim().Length == 0 )
					elem.IsEmpty = true;

				return elem;
			}

			public static long SelectMaxX( this XmlNode node, string xpath  )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				// If nothing matches, Int64.MinValue is returned and not an exception. Each
				// matched node must have a Value that parses as a long, so the xpath has to select
				// attributes or text nodes; element nodes have a null Value, and long.Parse then
				// throws.
				var result = Int64.MinValue;
				var nodes = node.SelectNodesX( xpath );
				foreach ( XmlNode subNode in nodes )
				{
					result = Math.Max(result, long.Parse(subNode.Value));
				}

				return result;
			}

			/// <summary>
			/// Returns the indicated node value as string.
			/// </summary>
			/// <exception cref="XPathNotFoundException">Thrown if xpath was not found exactly once.</exception>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static string SelectTextX( this XmlNode node, string xpath, XmlNamespaceManager  nsmgr = null )
			{
				return node.SelectNodeX( xpath , nsmgr).InnerText;
			}

			/// <summary>
			/// Returns the indicated node value as string.
			/// </summary>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static string SelectTextOrNullX( this XmlNode node, string xpath, XmlNamespaceManager nsmgr = null )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				// Unlike SelectNodeX, zero matches return null instead of throwing, but more than
				// one match still throws.
				var exprNodes = node.SelectNodes( xpath, nsmgr );
				if ( exprNodes == null )
					throw new XmlException( "Can't evaluate xpath '" + xpath + "'" );

				if (exprNodes.Count < 1)
					return null;
				if (exprNodes.Count > 1)
					throw new MultipleResultsException(node.XPathX(), xpath);

				return exprNodes[0].InnerText;
			}

			/// <summary>
			/// Returns the value of the indicated node converted to the given type.
			/// </summary>
			/// <exception cref="XPathNotFoundException">Thrown if xpath was not found exactly once.</exception>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static T SelectValueX<T>( this XmlNode node, string xpath, XmlNamespaceManager nsmgr = null )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				return node.SelectTextX( xpath, nsmgr ).ConvertTo<T>();
			}

			/// <summary>
			/// Returns the value of the indicated node converted to the given type.
			/// </summary>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static T SelectValueX<T>( this XmlNode node, string xpath, T defaultValue, XmlNamespaceManager nsmgr = null )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				var value = node.SelectTextOrNullX( xpath, nsmgr );
				// An attribute or node that is missing or empty gives defaultValue, so an empty
				// string is never passed to ConvertTo.
				return string.IsNullOrEmpty( value ) ? defaultValue : value.ConvertTo<T>();
			}

			/// <summary>
			/// Returns the value of the named attribute of the element converted to the given type.
			/// </summary>
			public static T GetAttributeX<T>( this XmlElement elem, string name )
			{
				if ( elem == null ) throw new ArgumentNullException( "elem" );
				if ( name == null ) throw new ArgumentNullException( "name" );

				// GetAttribute returns an empty string for a missing attribute, so the conversion
				// then fails for most types other than string.
				return elem.GetAttribute( name ).ConvertTo<T>();
			}

			/// <summary>
			/// Returns the value of the named attribute of the element converted to the given type.
			/// </summary>
			public static T GetAttributeX<T>( this XmlElement elem, string name, T defaultValue )
			{
				if ( elem == null ) throw new ArgumentNullException( "elem" );
				if ( name == null ) throw new ArgumentNullException( "name" );

				var value = elem.GetAttribute( name );
				return string.IsNullOrEmpty( value ) ? defaultValue : value.ConvertTo<T>();
			}

			public static T ConvertTo<T>( this string value )
			{
				if (value == null) throw new ArgumentNullException("value");

				// Enum values are parsed by name or numeric text, and the match is case-sensitive.
				// All other types go through Convert.ChangeType, which uses the invariant culture
				// for formatting.
				if (typeof(T).IsEnum)
					return (T)Enum.Parse(typeof(T), value);
				return (T) Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);
			}

			/// <summary>
			/// Returns the first or only xml node which matches the given xpath expression.
			/// </summary>
			/// <param name="node"> the current node, used as context for the xpath expression</param>
			/// <param name="xpath">A XPath expression to select a single node via <see cref="XmlNode.SelectNodes(string)"/>.</param>
			/// <param name="nsmgr">
			/// Can be set to a <see cref="XmlNamespaceManager"/> with predefined XML Namespace-URI to XML Namespace prefix bindings.
			/// This can be used by the XPath engine to resolve the prefixes given in the XPath expression to the corresponding Namespace-URIs.
			/// Can also be NULL if no Namespaces are used.
			/// </param>
			/// <exception cref="XPathNotFoundException">Thrown if xpath was not found exactly once.</exception>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static XmlNode SelectNodeX( this XmlNode node, string xpath, XmlNamespaceManager nsmgr = null )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				// A null manager takes the overload without one, so prefixes in xpath are not
				// resolved in that case.
				var exprNodes = nsmgr == null ? node.SelectNodes( xpath ) : node.SelectNodes( xpath, nsmgr );

				if ( exprNodes == null )
					throw new XmlException( "Can't evaluate xpath '" + xpath + "'" );

				if ( exprNodes.Count < 1 )
					throw new XPathNotFoundException( node.XPathX(), xpath );

				if ( exprNodes.Count > 1 )
					throw new MultipleResultsException( node.XPathX(), xpath );

				return exprNodes[ 0 ];
			}


			/// <summary>
			/// Returns the first or only xml element which matches the given xpath expression.
			/// </summary>
			/// <param name="node"> the current node, used as context for the xpath expression</param>			/// <param name="xpath">A XPath expression to select a single node via <see cref="XmlNode.SelectNodes(string)"/>.</param>
			/// <exception cref="XPathNotFoundException">Thrown if xpath was not found exactly once.</exception>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static XmlElement SelectElementX( this XmlNode node, string xpath )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				var result = node.SelectNodeX( xpath );
				var exprElem = result as XmlElement;
				if ( exprElem == null )
					throw new XmlException( "Xml node is not an xml element: " + result.XPathX() );

				return exprElem;
			}

			/// <summary>
			/// Returns XmlNodeList containing the list of nodes which matches the given xpath expression.
			/// </summary>
			/// <param name="node"> the current node, used as context for the xpath expression</param>
			/// <param name="xpath">A XPath expression to select a single node via <see cref="XmlNode.SelectNodes(string)"/>.</param>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath).</exception>
			public static XmlNodeList SelectNodesX( this XmlNode node, string xpath )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				var exprNodes = node.SelectNodes( xpath );

				if ( exprNodes == null )
					throw new XmlException( "Can't evaluate xpath '" + xpath + "'" );

				return exprNodes;
			}

			/// <summary>
			/// Returns an enumerable of XmlElements on which all needed functions to retrive wanted values are available.
			/// The resulting XmlElements are the result of the given XPath expression.
			/// </summary>
			/// <param name="xpath">A XPath expression to select a single node via <see cref="XmlNode.SelectNodes(string)"/>.</param>
			/// <exception cref="XmlException">Thrown if xpath can't be evaluated (invalid xpath) or if a node is not XmlElement.</exception>
			public static IEnumerable<XmlElement> SelectElementsX( this XmlNode node, string xpath )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );
				if ( xpath == null ) throw new ArgumentNullException( "xpath" );

				var nodes = node.SelectNodesX( xpath );
				// Cast is deferred, so a non-element match throws InvalidCastException while the
				// result is being enumerated, and not here.
				var elements = nodes.Cast<XmlElement>( );

				return elements;
			}

			public static XmlElement ParentX( this XmlNode node )
			{
				if ( node == null )
					throw new ArgumentNullException( "node" );

				// This throws if there is no parent element, for example on the document element,
				// whose parent is the document itself.
				return node.SelectElementX( "parent::node()" );
			}

			/// <summary>
			/// Returns an XPath expression identifying the unique location of the given node.
			/// </summary>
			public static string XPathX( this XmlNode node )
			{
				if ( node == null ) throw new ArgumentNullException( "node" );

				// Attributes and elements have their own overloads, which are reached here through
				// a cast because the static type is XmlNode. The document node is the root. Only
				// text, CDATA, comments and processing instructions fall through to the generic
				// code below; any other node type is rejected.
				switch ( node.NodeType )
				{
					case XmlNodeType.Attribute:
						return ( ( XmlAttribute ) node ).XPathX();
					case XmlNodeType.Element:
						return ( ( XmlElement ) node ).XPathX();
										
					case XmlNodeType.Document:
						return "/";

					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
					case XmlNodeType.Comment:
					case XmlNodeType.ProcessingInstruction:
						break;

					default:
						throw new ArgumentOutOfRangeException( "node", "Unknown node type: " + node.NodeType );
				}

				string test;
				switch ( node.NodeType )
				{
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						test = "text()";
						break;
					case XmlNodeType.Comment:
						test = "comment()";
						break;
					case XmlNodeType.ProcessingInstruction:
						test = "processing-instruction()";
						break;
					default:
						throw new ArgumentOutOfRangeException( "node", "Unknown node type: " + node.NodeType );
				}

				// A node whose parent is not an element (for example one directly under the
				// document) is addressed from the root with no position.
				var parentElem = node.ParentNode as XmlElement;
				if ( parentElem == null )
				{
					// document element
					return "/" + test;
				}

				// j counts every sibling that matches the node test and i records the count at
				// which this node was met, so the result is a 1-based XPath position.
				var i = 0L;
				var j = 0L;
				foreach ( XmlNode sibling in parentElem.SelectNodesX(test) )
				{
					++j;
					if ( sibling == node )
						i = j;
				}
				// When the parent holds only one node of this kind the position predicate is left
				// out; otherwise i is the 1-based position among them, e.g. the second of three
				// text nodes gives ".../text()[2]".
				return j == 1 ? string.Format( "{0}/{1}", parentElem.XPathX(), test ) : string.Format( "{0}/{1}[{2}]", parentElem.XPathX(), test, i );
			}

			/// <summary>
			/// Returns the XPath expression addressing an XML element in its parent node.
			/// </summary>
			public static string XPathX( this XmlElement elem )
			{
				if ( elem == null ) throw new ArgumentNullException( "elem" );

				var parentElem = elem.ParentNode as XmlElement;
				// With no parent element this is the document element, so it is addressed directly
				// under the root.
				if ( parentElem == null )
				{
					// document element
					return "/" + elem.Name;
				}

				var i = 0L;
				var j = 0L;
				// Only element children with the same qualified name count toward the position, so
				// text and comments between them do not shift the index.
				foreach ( XmlNode sibling in parentElem.ChildNodes )
				{
					if ( sibling.NodeType != XmlNodeType.Element || sibling.Name != elem.Name )
						continue;
					++j;
					if ( sibling == elem )
						i = j;
				}
				// Same rule as for other nodes: "/a/b" when b is the only child element named b,
				// "/a/b[3]" when it is the third of several.
				return j == 1 ? string.Format( "{0}/{1}", parentElem.XPathX(), elem.Name ) : string.Format( "{0}/{1}[{2}]", parentElem.XPathX(), elem.Name, i );
			}

			/// <summary>
			/// Returns the XPath expression addressing the given attribute in its parent element.
			/// </summary>
			public static string XPathX( this XmlAttribute attr )
			{
				if ( attr == null ) throw new ArgumentNullException( "attr" );

				// The attribute is addressed through its owner element. A detached attribute has
				// no owner element, and this call then throws.
				return attr.OwnerElement.XPathX() + "/@" + attr.Name;
			}

			/// <summary>
			/// Compares two DOM trees regarding child nodes and their order and optionally their attributes.
			/// Descendant nodes are compared only, if the child nodes have the same name.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if the documents are considered equals, otherwise <code>false</code>.</returns>
			public static bool CompareX( this XmlDocument docTest, XmlDocument docRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( docTest == null ) throw new ArgumentNullException( "docTest" );
				if ( docRef == null ) throw new ArgumentNullException( "docRef" );

				// Both documents are reparsed into fresh instances and normalized so that adjacent
				// text nodes merge, and the callers' documents are not changed. Otherwise, split
				// text nodes would show up as a different number of children.
				var docT = new SecureXmlDocument();
				docT.LoadXml( docTest.OuterXml );
				docT.Normalize();
				var docR = new SecureXmlDocument();
				docR.LoadXml( docRef.OuterXml );
				docR.Normalize();
				return CompareX( docT.DocumentElement, docR.DocumentElement, xmlDiffHandler );
			}

			/// <summary>
			/// Compares two DOM trees regarding child nodes and their order and optionally their attributes.
			/// Descendant nodes are compared only, if the child nodes have the same name.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if the nodes are considered equals, otherwise <code>false</code>.</returns>
			/// <remarks>
			/// Descendants are only compared, if the type and name of the nodes is equal.
			/// For nodes other than elements and attributes <see cref="XmlNode.OuterXml"/> is compared.
			/// </remarks>
			public static bool CompareX( this XmlNode nodeTest, XmlNode nodeRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( nodeTest == null ) throw new ArgumentNullException( "nodeTest" );
				if ( nodeRef == null ) throw new ArgumentNullException( "nodeRef" );

				if ( nodeTest.NodeType != nodeRef.NodeType )
				{
					// A handler that returns true accepts the difference, and the nodes then count
					// as equal without any further comparison. Returning false, or having no
					// handler, makes the comparison fail.
					if ( xmlDiffHandler == null ||
					     !xmlDiffHandler( XmlDiffType.NodeType, nodeTest, nodeRef, nodeTest.XPathX(),
						     "Different node type", nodeTest.NodeType, nodeRef.NodeType ) )
						return false;
					else
						return true;
				}

				switch ( nodeTest.NodeType )
				{
					case XmlNodeType.Element:
						return CompareX( ( XmlElement ) nodeTest, ( XmlElement ) nodeRef, xmlDiffHandler );

					case XmlNodeType.Attribute:
						return CompareX( ( XmlAttribute ) nodeTest, ( XmlAttribute ) nodeRef, xmlDiffHandler );
				}

				// For text, comments and other non-element nodes, the whole markup must match
				// exactly, including whitespace.
				if ( nodeTest.OuterXml != nodeRef.OuterXml &&
				     ( xmlDiffHandler == null ||
				       !xmlDiffHandler( XmlDiffType.OuterXml, nodeTest, nodeRef, nodeTest.XPathX(),
					       "Different outer xml", nodeTest.OuterXml, nodeRef.OuterXml ) ) )
					return false;

				return true;
			}

			/// <summary>
			/// Compares two attributes regarding their names and values.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if the attributes are considered equals, otherwise <code>false</code>.</returns>
			public static bool CompareX( this XmlAttribute attrTest, XmlAttribute attrRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( attrTest == null ) throw new ArgumentNullException( "attrTest" );
				if ( attrRef == null ) throw new ArgumentNullException( "attrRef" );

				if ( attrTest.Name != attrRef.Name )
				{
					if ( xmlDiffHandler == null ||
					     !xmlDiffHandler( XmlDiffType.AttributeName, attrTest, attrRef, attrTest.XPathX(),
						     "Different attribute name", attrTest.Name, attrRef.Name ) )
						return false;
					else
						return true;
				}
				if ( attrTest.Value != attrRef.Value )
				{
					if ( xmlDiffHandler == null ||
					     !xmlDiffHandler( XmlDiffType.AttributeValue, attrTest, attrRef, attrTest.XPathX(),
						     "Different attribute value", attrTest.Value, attrRef.Value ) )
						return false;
				}

				return true;
			}

			/// <summary>
			/// Compares two DOM trees regarding child nodes and their order and optionally their attributes.
			/// Descendant nodes are compared only, if the child nodes have the same name.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if the elements are considered equals, otherwise <code>false</code>.</returns>
			public static bool CompareX( this XmlElement elemTest, XmlElement elemRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( elemTest == null ) throw new ArgumentNullException( "elemTest" );
				if ( elemRef == null ) throw new ArgumentNullException( "elemRef" );

				if ( elemTest.Name != elemRef.Name )
				{
					// If the handler accepts a name difference, attributes and children are still
					// compared, unlike the node-type case, which stops.
					if ( xmlDiffHandler == null ||
					     !xmlDiffHandler( XmlDiffType.ElementName, elemTest, elemRef, elemTest.XPathX(),
						     "Different element name", elemTest.Name, elemRef.Name ) )
						return false;
				}
				// The && short-circuits, so children are not visited once an attribute difference
				// has been rejected.
				return CompareAttributesX( elemTest, elemRef, xmlDiffHandler ) &&
				       CompareChildrenX( elemTest, elemRef, xmlDiffHandler );
			}

			/// <summary>
			/// Compares two DOM trees regarding their attributes.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if attributes are considered equals, otherwise <code>false</code>.</returns>
			/// <remarks>
			/// The names and values of the attributes are compared independently of their order.
			/// </remarks>
			public static bool CompareAttributesX( this XmlElement elemTest, XmlElement elemRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( elemTest == null ) throw new ArgumentNullException( "elemTest" );
				if ( elemRef == null ) throw new ArgumentNullException( "elemRef" );

				// The first pass finds attributes that exist only on the test side and compares
				// values for shared names. The second pass finds attributes that exist only on the
				// reference side. Matching is by qualified name, so attribute order does not
				// matter.
				foreach ( XmlAttribute attributeTest in elemTest.Attributes )
				{
					var attributeRef = elemRef.GetAttributeNode( attributeTest.Name );
					if ( attributeRef == null )
					{
						if ( xmlDiffHandler != null &&
						     xmlDiffHandler( XmlDiffType.AttributeSurplus, attributeTest, null, attributeTest.XPathX(),
							     "Attribute is surplus", attributeTest.Name, null ) )
							continue;
						return false;
					}
					if ( !CompareX( attributeTest, attributeRef, xmlDiffHandler ) )
						return false;
				}

				foreach ( XmlAttribute attributeRef in elemRef.Attributes )
				{
					if ( elemTest.GetAttributeNode( attributeRef.Name ) == null &&
					     ( xmlDiffHandler == null ||
					       !xmlDiffHandler( XmlDiffType.AttributeMissing, null, attributeRef,
						       attributeRef.XPathX(), "Attribute is missing", null, attributeRef.Name ) ) )
						return false;
				}
				return true;
			}

			/// <summary>
			/// Compares two DOM trees regarding child nodes and their order.
			/// The children are compared recursively.
			/// </summary>
			/// <param name="xmlDiffHandler">Optional, additional handler used on differences occur.</param>
			/// <returns><code>true</code> if children are considered equals, otherwise <code>false</code>.</returns>
			public static bool CompareChildrenX( this XmlElement elemTest, XmlElement elemRef,
				XmlDiffHandler xmlDiffHandler )
			{
				if ( elemTest == null ) throw new ArgumentNullException( "elemTest" );
				if ( elemRef == null ) throw new ArgumentNullException( "elemRef" );

				// If the handler accepts a different child count, the loop below still walks the
				// test children. When the reference side has fewer children, the walk stops once
				// the reference children are used up.
				if ( elemTest.ChildNodes.Count != elemRef.ChildNodes.Count )
				{
					if ( xmlDiffHandler == null ||
					     !xmlDiffHandler( XmlDiffType.NumberOfChildren, elemTest, elemRef, elemTest.XPathX(),
						     "Different number of children", elemTest.ChildNodes.Count,
						     elemRef.ChildNodes.Count ) )
						return false;
				}
				// The reference enumerator is advanced in lockstep, so children are compared
				// strictly by position.
				var chREnumerator = elemRef.ChildNodes.GetEnumerator( );
				foreach ( XmlNode chTest in elemTest.ChildNodes )
				{
					if ( !chREnumerator.MoveNext( ) )
						break;
					var chRef = ( XmlNode ) chREnumerator.Current;

					if ( !CompareX( chTest, chRef, xmlDiffHandler ) )
						return false;
				}
				return true;
			}

		}
	}
