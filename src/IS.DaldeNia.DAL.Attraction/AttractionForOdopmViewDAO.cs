/*
 * Loads rows from the vwAttractionForOdopm view whose installation position type id is in the
 * given list, mapping every column onto AttractionForOdopmView. The ids are written straight into
 * the SQL text as an IN list, not sent as query parameters.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Класс для работы с ДАО просмотра информации Объекта аттракционной техники для АПК ОДОПМ
    /// </summary>
    public class AttractionForOdopmViewDAO : AbstractDAO<AttractionForOdopmView>
    {
        public AttractionForOdopmViewDAO(UnitOfWorkBase context)
            : base(context)
        { }

        /// <summary>
        /// Получить список
        /// </summary>
        /// <returns>Список</returns>
        public List<AttractionForOdopmView> GetForSend(List<long> installationPositionList)
        {
            // An empty list would produce "IN ()", which is not valid SQL, so the method returns
            // an empty list without querying. A null list throws at the Count access.
            if (installationPositionList.Count == 0)
                return new List<AttractionForOdopmView>();

            // For ids 3 and 7 this gives "3,7", so the filter reads IN (3,7).
            string installationPositionListString = string.Join(",", installationPositionList.ToArray());

            return _unitOfWork.ExecuteQuery<AttractionForOdopmView>("SELECT * FROM vwAttractionForOdopm WHERE AttractionInstallationPositionType_Id IN (" + installationPositionListString + ")").ToList();
        }
    }
}
