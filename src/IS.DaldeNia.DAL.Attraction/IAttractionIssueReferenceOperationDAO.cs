using IS.DaldeNia.Core.Data;

namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// ДАО выдачи справок об устройстве (о виде деятельности) аттракциона
    /// </summary>
    public interface IAttractionIssueReferenceOperationDAO
    {
        /// <summary>
        /// Looks up the attraction linked to the given EPGU statement identifier.
        /// </summary>
        IS.DaldeNia.Core.Data.Attraction GetAttractionByEPGUStatementId(string EPGUStatement_Id);
    }
}
