namespace IS.DaldeNia.DAL.Common
{
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Настройки региона.
    /// </summary>
    public class RegionOptionDAO : AbstractDAO<RegionOption>
    {
        public RegionOptionDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Настройка по номеру; null, если не задана.
        /// </summary>
        public RegionOption Get(long id)
        {
            return GetById(id);
        }
    }
}
