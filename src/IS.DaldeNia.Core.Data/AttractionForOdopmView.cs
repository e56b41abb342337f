namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Аттракцион для АПК ОДОПМ (представление vwAttractionForOdopm).
    /// </summary>
    public partial class AttractionForOdopmView
    {
        public Nullable<long> AttractionInstallationPositionType_Id { get; set; }
    }
}
