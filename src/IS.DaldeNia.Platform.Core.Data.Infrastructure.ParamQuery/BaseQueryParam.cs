namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Базовый класс параметров запроса.
    /// </summary>
    public class BaseQueryParam
    {
    }
}
