/*
 * Origin factory with a name, active flag and owning inspectorate, stored both as raw id and as
 * navigation.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Завод-изготовитель.
    /// </summary>
    public partial class AttractionOriginFactory
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public Nullable<long> Inspectorate_Id { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
