namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Сообщение для АПК ОДОПМ.
    /// </summary>
    public partial class OdopmMessage
    {
        public long Id { get; set; }
        public Nullable<long> Attraction_Id { get; set; }
    }
}
