namespace IS.DaldeNia.Platform.Common
{
    using System;

    /// <summary>
    /// Границы суток для отборов по периоду.
    /// </summary>
    public static class DateHelper
    {
        public static DateTime StartOfDay(this DateTime date)
        {
            return date.Date;
        }

        public static DateTime? StartOfDay(this DateTime? date)
        {
            return date?.StartOfDay();
        }

        /// <summary>
        /// Последний момент суток в пределах точности datetime SQL Server.
        /// </summary>
        public static DateTime EndOfDay(this DateTime date)
        {
            return date.Date.AddDays(1).AddMilliseconds(-3);
        }

        public static DateTime? EndOfDay(this DateTime? date)
        {
            return date?.EndOfDay();
        }
    }
}
