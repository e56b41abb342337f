namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Аттракцион для АПК ОДОПМ (представление vwAttractionForOdopm).
    /// </summary>
    public partial class AttractionForOdopmView
    {
        public long Attraction_Id { get; set; }
        public Nullable<long> AttractionInstallationPositionType_Id { get; set; }
    }
}
