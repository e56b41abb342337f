/*
 * Holds the register names written to the report export log, one constant for each register.
 */
namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Наименования реестров в журнале выгрузки отчётов.
    /// </summary>
    public static class LogReportConsts
    {
        public const string RegisterCar = "Реестр машин";
        public const string RegisterAttraction = "Реестр объектов аттракционной техники";
        public const string RegisterAttractionDeregistration = "Реестр снятых с учёта объектов аттракционной техники";
    }
}
