namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Тип места установки.
    /// </summary>
    public partial class AttractionInstallationPositionType
    {
        public long Id { get; set; }
    }
}
