/*
 * Reads shape data out of an XML node. SnackConstants holds the element and attribute names, and
 * ShapeHolder wraps one node and pulls points, point lists and text from its children by XPath.
 * Numbers are parsed with the invariant culture, so a file reads the same under any machine
 * locale. A missing child or attribute is not checked for and reaches the caller as an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace Garsatra.Services.Files
{
    /// <summary>
    /// GetPoint and GetListOfPoints take X and Y from here. Several constants share the text
    /// "Width".
    /// </summary>
    class SnackConstants
    {
        public const string eRoot = "SnackImage";
        public const string aRootVersion = "Version";
        public const string eTitle = "Title";
        public const string aXcoordinate = "X";
        public const string aYcoordinate = "Y";
        public const string eSize = "Size";
        public const string aSizeWidth = "Width";
        public const string aSizeHeight = "Height";
        public const string aZorder = "Z";
        public const string aShapeID = "ID";
        public const string eParameters = "Pars";
        public const string aColor = "Color";
        public const string aWidth = "Width";
        public const string aRealWidth = "RWidth";
        public const string aDashed = "Dashed";
        public const string aStroke = "Stroke";
        public const string aModified = "Modified";
        public const string eCommands = "Commands";
        public const string eShape = "Shape";
        public const string eWidth = "Width";
        public const string eRealWidth = "RWidth";
        public const string eLineGeometry = "LineGeo";
        public const string ePointStart = "Start";
        public const string ePointEnd = "End";
        public const string eOvalGeometry = "EllipseGeo";
        public const string eCenter = "Center";
        public const string eRadiuses = "Rads";
        public const string eRectGeometry = "RectGeo";
        public const string eFirst = "First";
        public const string eOpposite = "Opposite";
    }

    public class ShapeHolder
    {
        XmlNode node;
        public ShapeHolder(XmlNode theNode) { node = theNode; }

        public string GetName()
        {
            return node.Name;
        }

        private double GetDoubleFromString(string s)
        {
            // With the invariant culture the dot is the decimal separator, so "2.5" is 2.5 under
            // any locale. Text that is not a number throws FormatException.
            return Double.Parse(s, System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        public Point GetPoint(string UniqueElementName)
        {
            // The argument is an XPath relative to the wrapped node, and only the first match is
            // used. With no match child1 is null and the next line throws.
            XmlNode child1 = node.SelectSingleNode(UniqueElementName);
            string sx1 = child1.Attributes.GetNamedItem(SnackConstants.aXcoordinate).InnerText;
            double x1 = GetDoubleFromString(sx1);
            string sy1 = child1.Attributes.GetNamedItem(SnackConstants.aYcoordinate).InnerText;
            double y1 = GetDoubleFromString(sy1);
            return new Point(x1, y1);
        }
        public List<Point> GetListOfPoints(string ElementName)
        {
            // Every matching child becomes one point, in document order. No matches gives an empty
            // list.
            XmlNodeList nodes = node.SelectNodes(ElementName);
            List<Point> res = new List<Point>();
            // many identical elements
            double x1;
            double y1;
            foreach (XmlNode child in nodes)
            {
                string sx1 = child.Attributes.GetNamedItem(SnackConstants.aXcoordinate).InnerText;
                x1 = GetDoubleFromString(sx1);
                string sy1 = child.Attributes.GetNamedItem(SnackConstants.aYcoordinate).InnerText;
                y1 = GetDoubleFromString(sy1);
                res.Add(new Point(x1, y1));
            }
            return res;
        }

        public String GetText(string ElementName)
        {
            // The element holds Base64 of UTF-8 bytes, and malformed Base64 throws
            // FormatException.
            byte[] decodedBytes = Convert.FromBase64String(node.SelectSingleNode(ElementName).InnerText);
            return Encoding.UTF8.GetString(decodedBytes);
        }
    }
}
