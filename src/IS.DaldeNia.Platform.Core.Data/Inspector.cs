namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Инспектор.
    /// </summary>
    public partial class Inspector
    {
        public long Id { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
