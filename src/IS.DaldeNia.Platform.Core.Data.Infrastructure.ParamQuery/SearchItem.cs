namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Значение поиска по полю.
    /// </summary>
    public class SearchItem
    {
        public string Value { get; set; }
    }
}
