namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Типы специальных документов.
    /// </summary>
    public static class PlatformSpecialDocumentTypeConsts
    {
        /// <summary>
        /// Свидетельство о регистрации (СВР).
        /// </summary>
        public const long Drat = 1;

        /// <summary>
        /// Государственный регистрационный знак аттракциона (ГРЗ).
        /// </summary>
        public const long GrzAttraction = 2;
    }
}
