namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Результат проверки.
    /// </summary>
    public partial class AttractionCheckupResult
    {
        public long Id { get; set; }
    }
}
