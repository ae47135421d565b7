using System;
using System.Linq;
using System.Text;
using System.Xml;
using CommonTools;
using System.Diagnostics;

namespace CommonTools.Xml
{
    /// <summary>
    /// This class helps with describing and tracing XML nodes for debugging.
    /// </summary>
    public class CXmlDebugger
    {
        #region Public

        /// <summary>
        /// Create a string containing the context information for the passed in XmlNode
        /// </summary>
        public static void AppendNodeInfo(XmlTextReader xmlRdr, StringBuilder sbBase)
        {
            // Reads only the reader's current properties and does not move it.
            sbBase.Append("XmlNode(BaseURI:");
            sbBase.Append(xmlRdr.BaseURI);
            sbBase.Append("\n Type:");
            sbBase.Append(xmlRdr.NodeType);
            sbBase.Append(" Name:");
            sbBase.Append(xmlRdr.Name);
            sbBase.Append(" line:");
            sbBase.Append(xmlRdr.LineNumber.ToString());
            sbBase.Append(" position:");
            sbBase.Append(xmlRdr.LinePosition.ToString());
            sbBase.Append(")");
        }

        /// <summary>
        /// Create a string containing the context information for the passed in XmlNode
        /// </summary>
        public static void AppendNodeInfo(XmlNode xmlNode, StringBuilder sbBase)
        {
            sbBase.Append("XmlNode(BaseURI:");
            sbBase.Append(xmlNode.BaseURI);
            sbBase.Append("\n Type:");
            sbBase.Append(xmlNode.NodeType);
            sbBase.Append(" Name:");
            sbBase.Append(xmlNode.Name);
            sbBase.Append(")");
        }

        public void TraceNode(XmlTextReader xmlRdr)
        {
            String strNode = xmlRdr.NodeType.ToString();
            String strName = xmlRdr.Name;
            String strValue = null;
            Boolean fPrint = false;

            // Indents trace output by the node's depth in the document.
            Debug.IndentLevel = xmlRdr.Depth;

            switch (xmlRdr.NodeType)
            {
                // These node types are skipped entirely.
                case XmlNodeType.Comment:
                case XmlNodeType.EndElement:
                case XmlNodeType.EndEntity:
                    // Node type not printed, so default to no value printed
                    fPrint = false;
                    break;
                default:
                    fPrint = true;
                    strValue = xmlRdr.Value;
                    break;

            }
            if (fPrint)
            {
                //Format and print an entry
                StringBuilder sbItem = new StringBuilder();

                // Append the node type
                sbItem.Append(strNode);

                // append if we have a name
                if (strName.Length != 0)
                    sbItem.Append(" : " + strName);

                // append if we have a value.
                if (strValue.Length != 0)
                    sbItem.Append(" : " + strValue);

                Debug.WriteLine(sbItem.ToString());

                if (xmlRdr.NodeType == XmlNodeType.Element)
                {
                    if (xmlRdr.HasAttributes)
                    {
                        // Attributes are traced recursively. MoveToElement then returns the reader
                        // to the element, so the caller's next Read continues from the right
                        // place.
                        xmlRdr.MoveToFirstAttribute();
                        do
                        {

                            TraceNode(xmlRdr);

                        } while (xmlRdr.MoveToNextAttribute());
                        xmlRdr.MoveToElement();

                    }
                }
            }
        }
        #endregion

    }
}
