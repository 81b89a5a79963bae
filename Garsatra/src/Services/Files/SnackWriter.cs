/*
 * Writes a SNACK file as XML: a SnackImage root with Version 1 that holds size, shapes, geometry
 * and drawing parameters. The constructor opens the file and writes the root start tag, and
 * callers then write elements in order. Dispose closes the root and the file, so the writer must
 * be disposed, for example with using. A shape is written with StartWriteShape, then its parameter
 * and geometry elements, then EndWriteShape, and these calls must pair because XmlWriter nests
 * elements in call order. All numbers share one invariant-culture format.
 */
using System;
using System.Windows;
using System.Xml;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions.Shapes;

namespace Garsatra.Services.Files
{
    public class SnackWriter : IDisposable
    {
        //writes content of SNACK file

        private XmlWriter writer;

        /// <summary>
        /// Opens the file with default XmlWriter settings and writes the declaration and root at
        /// once.
        /// </summary>
        public SnackWriter(string thePath)
        {
            writer = XmlWriter.Create(thePath);
            WriteStart();
        }

        private void WriteStart()
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("SnackImage");
            writer.WriteStartAttribute("Version");
            writer.WriteString("1");
            writer.WriteEndAttribute();
        }

        public void WriteSize(Size size)
        {
            writer.WriteStartElement("Size");


            writer.WriteStartAttribute("Width");
            InternalWriteDouble(size.Width);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Height");
            InternalWriteDouble(size.Height);
            writer.WriteEndAttribute();

            writer.WriteEndElement();
        }

        public void WritePoint(string elementName, Point point)
        {
            writer.WriteStartElement(elementName);

            // Y is written before X; attribute order carries no meaning in XML.
            writer.WriteStartAttribute("Y");
            InternalWriteDouble(point.Y);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("X");
            InternalWriteDouble(point.X);
            writer.WriteEndAttribute();

            writer.WriteEndElement();
        }

        public void WriteDouble(string elementName, double value)
        {
            writer.WriteStartElement(elementName);

            InternalWriteDouble(value);

            writer.WriteEndElement();
        }

        public void WritePureString(string elementName, string value)
        {
            writer.WriteStartElement(elementName);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Leaves the shape element open so that its children can follow. Its attributes must be
        /// written here, because XmlWriter refuses an attribute once the element has content.
        /// </summary>
        public void StartWriteShape(string shapeName, ulong zOrder, uint id)
        {
            writer.WriteStartElement(shapeName);
            writer.WriteStartAttribute("Z");
            writer.WriteString(zOrder.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("ID");
            writer.WriteValue(id);
            writer.WriteEndAttribute();
        }

        public void EndWriteShape()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Pars element made only of attributes: the color text, the set width, the real
        /// width passed in, and the shadow flag under the name Stroke. Modified and Dashed are
        /// written only when true and are omitted otherwise.
        /// </summary>
        public void WriteShapeParameters(ShapeParameters parameters, double realWidth, bool isModified)
        {
            writer.WriteStartElement("Pars");

            writer.WriteStartAttribute("Color");
            writer.WriteString(parameters.ShapeColor.ToString());
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Width");
            InternalWriteDouble(parameters.Width);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("RWidth");
            InternalWriteDouble(realWidth);
            writer.WriteEndAttribute();

            writer.WriteStartAttribute("Stroke");
            writer.WriteValue(parameters.HasShadow);
            writer.WriteEndAttribute();


            if (isModified)
            {
                writer.WriteStartAttribute("Modified");
                writer.WriteValue(true);
                writer.WriteEndAttribute();
            }

            if (parameters.ShapeLineStyle == LineStyle.Dashed)
            {
                writer.WriteStartAttribute("Dashed");
                writer.WriteValue(true);
                writer.WriteEndAttribute();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Up to four decimals, invariant culture, no trailing zeros: 3.14159 becomes 3.1416, 2.0
        /// becomes 2 and 1.5 stays 1.5, always with a dot as separator.
        /// </summary>
        private void InternalWriteDouble(double value)
        {
            var str = value.ToString("0.####", System.Globalization.NumberFormatInfo.InvariantInfo);
            writer.WriteString(str);
        }

        /// <summary>
        /// Writes a Shape element that names a shape by ID and holds free text as its content.
        /// </summary>
        public void WriteShapeAndParameter(uint id, string text)
        {
            writer.WriteStartElement("Shape");

            writer.WriteStartAttribute("ID");
            writer.WriteString(id.ToString());
            writer.WriteEndAttribute();

            writer.WriteString(text);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Like WriteShapeAndParameter, but the content is Width and RWidth child elements.
        /// </summary>
        public void WriteShapeAndWidth(uint id, double customWidth, double realWidth)
        {
            writer.WriteStartElement("Shape");

            writer.WriteStartAttribute("ID");
            writer.WriteString(id.ToString());
            writer.WriteEndAttribute();

            WriteDouble("Width", customWidth);
            WriteDouble("RWidth", realWidth);

            writer.WriteEndElement();
        }

        public void WriteWidth(string ename, double customWidth, double realWidth)
        {
            writer.WriteStartElement(ename);
            WriteDouble("Width", customWidth);
            WriteDouble("RWidth", realWidth);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Geometry is wrapped twice: first the caller's element, then a fixed LineGeo, RectGeo or
        /// EllipseGeo element that holds the points.
        /// </summary>
        public void WriteLineGeometry(string eName, Point start, Point end)
        {
            writer.WriteStartElement(eName);
            writer.WriteStartElement("LineGeo");

            WritePoint("Start", start);
            WritePoint("End", end);

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public void WriteRectangleGeometry(string eName, Point NW, Point SE)
        {
            writer.WriteStartElement(eName);
            writer.WriteStartElement("RectGeo");

            WritePoint("First", NW);
            WritePoint("Opposite", SE);

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// An ellipse is stored as a Center point and a Rads point whose X and Y are the two radii.
        /// </summary>
        public void WriteOvalGeometry(string eName, double centerX, double centerY, double radiusX, double radiusY)
        {
            writer.WriteStartElement(eName);
            writer.WriteStartElement("EllipseGeo");

            WritePoint("Center", new Point(centerX, centerY));
            WritePoint("Rads", new Point(radiusX, radiusY));

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// WriteEndElement closes the innermost open element, normally the root, and
        /// WriteEndDocument closes any that are still open. Flush and Close then write out the
        /// buffered text and release the file.
        /// </summary>
        public void Dispose()
        {
            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Flush();
            writer.Close();
        }
    }
}
