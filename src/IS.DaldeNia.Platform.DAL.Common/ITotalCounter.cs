namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Общее число записей реестра.
    /// </summary>
    public interface ITotalCounter
    {
        int Count { get; }
    }

    public class TotalCounter : ITotalCounter
    {
        public int Count { get; set; }
    }
}
