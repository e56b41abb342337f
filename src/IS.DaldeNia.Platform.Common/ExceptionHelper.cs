/*
 * Joins an exception's message and the messages of all its inner exceptions into one text,
 * outermost first, one per line.
 */
namespace IS.DaldeNia.Platform.Common
{
    using System;
    using System.Collections.Generic;

    public static class ExceptionHelper
    {
        /// <summary>
        /// Сообщение исключения вместе с сообщениями всех вложенных исключений.
        /// </summary>
        public static string GetFullMessage(this Exception ex)
        {
            var messages = new List<string>();
            // Follows InnerException only, so an AggregateException contributes just its first
            // inner exception; a null ex gives an empty string.
            for (var e = ex; e != null; e = e.InnerException)
            {
                messages.Add(e.Message);
            }

            return string.Join(Environment.NewLine, messages);
        }
    }
}
