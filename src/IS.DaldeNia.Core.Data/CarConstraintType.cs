namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Вид ограничения.
    /// </summary>
    public partial class CarConstraintType
    {
        public long Id { get; set; }
    }
}
