namespace IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference
{
    using System;
    using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

    /// <summary>
    /// Same shape as AttractionOwnerQueryParam, except that IsMain and IsSelect are plain bools: an
    /// unset flag reads as false, not null.
    /// </summary>
    public class InstitutionQueryParam : BaseQueryParam
    {
        public Nullable<long> inspectorate_Id { get; set; }
        public bool IsMain { get; set; }
        public bool IsSelect { get; set; }
    }
}
