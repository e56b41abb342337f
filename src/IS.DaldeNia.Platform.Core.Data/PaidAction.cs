namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Платное действие по операции.
    /// </summary>
    public partial class PaidAction
    {
        public long Id { get; set; }
    }
}
