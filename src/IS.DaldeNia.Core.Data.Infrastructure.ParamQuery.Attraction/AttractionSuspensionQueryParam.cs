namespace IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction
{
    using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

    /// <summary>
    /// Query parameters for one attraction. AttractionId is a plain long, so an unset value is 0.
    /// </summary>
    public class AttractionSuspensionQueryParam : BaseQueryParam
    {
        public long AttractionId { get; set; }
    }
}
