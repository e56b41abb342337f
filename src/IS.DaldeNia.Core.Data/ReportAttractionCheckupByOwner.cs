namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Строка отчёта о проверках по владельцам (функция fnReportAttractionCheckupByOwnerOnYear).
    /// </summary>
    public partial class ReportAttractionCheckupByOwner
    {
    }
}
