/*
 * Supplies the parts of the current local time, cast to the narrow types the interface asks for.
 * Each property reads DateTime.Now on its own, so parts read one after another come from slightly
 * different instants and can fall on both sides of a change of second or minute.
 */
using System;

namespace Garsatra.Services.Files.Templates
{
    /// <summary>
    /// Поставщик текущего системного времени
    /// </summary>
    internal class LocalDateTimeProvider : IDateTimeProvider
    {
        #region Implementation of IDateTimeProvider

        public ushort Year
        {
            get { return (ushort)DateTime.Now.Year; }
        }

        public byte Month
        {
            get { return (byte)DateTime.Now.Month; }
        }

        public byte Day
        {
            get { return (byte)DateTime.Now.Day; }
        }

        public byte Hour
        {
            get { return (byte)DateTime.Now.Hour; }
        }

        public byte Minutes
        {
            get { return (byte)DateTime.Now.Minute; }
        }

        public byte Seconds
        {
            get { return (byte)DateTime.Now.Second; }
        }

        public ushort Milliseconds
        {
            get { return (ushort)DateTime.Now.Millisecond; }
        }

        #endregion
    }
}
