namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Единица измерения назначенного срока службы.
    /// </summary>
    public partial class DesignatedLifeTimeUnitType
    {
        /// <summary>
        /// Identifier of this unit of designated service life.
        /// </summary>
        public long Id { get; set; }
    }
}
