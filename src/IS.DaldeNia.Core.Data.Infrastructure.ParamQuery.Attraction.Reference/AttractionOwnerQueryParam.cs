namespace IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference
{
    using System;
    using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

    /// <summary>
    /// Query parameters that add an inspectorate id and two flags to BaseQueryParam. All three are
    /// nullable, so each can stay unset instead of defaulting to false or 0.
    /// </summary>
    public class AttractionOwnerQueryParam : BaseQueryParam
    {
        public Nullable<long> inspectorate_Id { get; set; }
        public Nullable<bool> IsMain { get; set; }
        public Nullable<bool> IsSelect { get; set; }
    }
}
