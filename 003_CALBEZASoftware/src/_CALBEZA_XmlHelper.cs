/*
 * Reads typed values from XML attributes and child elements, and returns a default the caller
 * supplies whenever the lookup or the conversion throws. It also escapes and unescapes the five
 * predefined XML entities in plain strings. RootNodeName and AppNodeName must be set, through the
 * properties or the two-argument constructor, before GetAppNode is called, because it builds an
 * absolute path from them. Apart from those two names, the methods share no state and need no call
 * order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace _CALBEZA_Software
{
    public class _CALBEZA_XmlHelper
    {
        public string RootNodeName
        {
            get; set;
        }

        public string AppNodeName
        {
            get; set;
        }

        public _CALBEZA_XmlHelper()
        {
        }


        public _CALBEZA_XmlHelper(string rootNodeName, string appNodeName)
        {
            this.RootNodeName = rootNodeName;
            this.AppNodeName = appNodeName;
        }

        /// <summary>
        /// Appends CRLF whatever Environment.NewLine is; the writer is neither flushed nor disposed
        /// here.
        /// </summary>
        public void WriteLine(System.IO.StreamWriter sw, string str)
        {
            System.IO.StreamWriter sw_local = sw;

            sw_local.Write(str + "\r\n");
        }

        /// <summary>
        /// &amp;amp; is replaced last so that text such as &amp;amp;lt; becomes &amp;lt; and not
        /// &lt;. A null input throws here, unlike DoXmlSubstitutions.
        /// </summary>
        public string RemoveXmlSubstitutions(string str)
        {
            str = str.Replace("&lt;", @"<");
            str = str.Replace("&gt;", @">");
            str = str.Replace("&amp;", @"&");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&apos;", @"'");

            return (str);
        }

        public string DoXmlSubstitutions(string str)
        {
            // & is escaped first so the ampersands added by the later replacements are not escaped
            // again, and null becomes an empty string. Example: a<b becomes a&lt;b, not
            // a&amp;lt;b.
            str = (str ?? "").Replace(@"&", "&amp;");
            str = str.Replace(@"<", "&lt;");
            str = str.Replace(@">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace(@"'", "&apos;");

            return (str);
        }


        /// <summary>
        /// A missing attribute makes the indexer return null, so .InnerText throws and def is
        /// returned; a null node also gives def. A present but empty attribute returns "", not def.
        /// </summary>
        public string GetStringAttribute(XmlNode node, string attribName, string def)
        {
            try
            {
                return (node.Attributes[attribName].InnerText);
            }
            catch (Exception)
            {
                return (def);
            }
        }

        /// <summary>
        /// An empty or non-numeric value makes Convert.ToInt32 throw, so def is returned; "12"
        /// returns 12.
        /// </summary>
        public int GetIntegerAttribute(XmlNode node, string attribName, int def)
        {
            try
            {
                string str = node.Attributes[attribName].InnerText;
                return (Convert.ToInt32(str));
            }
            catch (Exception)
            {
                return (def);
            }
        }

        /// <summary>
        /// Only the first character decides. A value starting with t, y or 1 in any case is true,
        /// so "Yes" and "10" are both true. Any other non-empty value, such as "no" or "maybe", is
        /// false and not def.
        /// </summary>
        public bool GetBoolAttribute(XmlNode node, string attribName, bool def)
        {
            try
            {
                string str = node.Attributes[attribName].InnerText;
                if (str.Length == 0) //*** exists but is blank? ***
                    return (def);

                switch (str.ToLower()[0])
                {
                    case 't':
                    case 'y':
                    case '1':
                        return (true);
                }
            }
            catch (Exception)
            {
                return (def);
            }
            return (false);
        }

        private Decimal GetDecimalAttribute(XmlNode node, string attribName, Decimal def)
        {
            try
            {
                string str = node.Attributes[attribName].InnerText;
                return (Convert.ToDecimal(str));
            }
            catch (Exception)
            {
                return (def);
            }
        }

        public double GetDoubleAttribute(XmlNode node, string attribName, double def)
        {
            try
            {
                string str = node.Attributes[attribName].InnerText;
                return (Convert.ToDouble(str));
            }
            catch (Exception)
            {
                return (def);
            }
        }



        /// <summary>
        /// With RootNodeName "Root", AppNodeName "App" and nodeName "Size", the XPath is
        /// /Root/App/Size. Because it starts with /, it is evaluated from the document root, and
        /// null comes back when nothing matches.
        /// </summary>
        public XmlNode GetAppNode(XmlDocument doc, string nodeName)
        {
            return (doc.DocumentElement.SelectSingleNode("/" + this.RootNodeName + "/" + this.AppNodeName + "/" + nodeName));
        }

        /// <summary>
        /// A missing element or a null node throws inside the try, the exception is swallowed, and
        /// str still holds def. An empty element returns "".
        /// </summary>
        public string GetStringNode(XmlNode node, string elementName, string def)
        {
            string str = def;

            try
            {
                str = node.SelectSingleNode(elementName).InnerText;
                if (str == null)
                    return (def);
            }
            catch (Exception)
            {
            }
            return (str);
        }

        /// <summary>
        /// Any failure, including a missing element or text that is not an integer, falls through
        /// to return def.
        /// </summary>
        public int GetIntegerNode(XmlNode node, string elementName, int def)
        {
            try
            {
                return (Convert.ToInt32(node.SelectSingleNode(elementName).InnerText));
            }
            catch (Exception)
            {
            }
            return (def);
        }

        public double GetDoubleNode(XmlNode node, string elementName, double def)
        {
            try
            {
                return (Convert.ToDouble(node.SelectSingleNode(elementName).InnerText));
            }
            catch (Exception)
            {
            }
            return (def);
        }

    }
}
