/*
 * Reads and maintains attraction marks through the unit of work held by the base DAO. Entity
 * queries go through DbSetView, so related data comes loaded with each mark, while view lookups
 * run raw SQL against vwAttractionMark. The filtered list path runs GetQuery, loads the entities
 * and maps them to AttractionMarkView in memory. For merging, GetByIds and GetForConcat return
 * marks with their attraction counts, and ConcatMarks repoints links to a main mark and
 * deactivates the others. UpdateAttractionMarks runs a stored procedure on its own connection,
 * outside the unit of work.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Linq;
    using System.Collections.Generic;
    using System.Data.Entity;
    using Platform.DAL.Common;
    using Platform.Common;
    using Platform.Core.Data;
    using Core.Data.Domain.Attraction.Views;
    using Core.Data;
    using System;

    /// <summary>
    /// Объект доступа к данным AttractionMark.
    /// </summary>
    public class AttractionMarkDAO : AbstractDAO<AttractionMark>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AttractionMarkDAO(UnitOfWorkBase context)
            : base(context)
        { }
        /// <summary>
        /// Множество записей сущности "AttractionMark" для
        /// выборки из БД.
        /// </summary>
        protected override IQueryable<AttractionMark> DbSetView
        {
            get
            {
                // Each Include adds an eager load, so mark group, parent group, risk group and
                // inspectorate come with every mark; the first Include loads AttractionMarkGroup
                // on the way to its parent.
                return
                    DbSet
                    .Include(x => x.AttractionMarkGroup.ParentAttractionMarkGroup)
                        .Include(x => x.AttractionRiskGroup)
                        .Include(x => x.Inspectorate);
            }
        }

        /// <summary>
        /// Получить список объектов по ограничивающим параметрам.
        /// </summary>
        /// <param name="originFactory"></param>
        /// <returns></returns>
        public List<AttractionMark> Get(AttractionOriginFactory originFactory)
        {
            // Keeps marks with at least one AttractionMarkOriginFactory link to this factory; only
            // originFactory.Id takes part in the filter.
            return DbSetView.Where(x => x.AttractionMarkOriginFactory.Where(y => y.AttractionOriginFactory.Id == originFactory.Id).Any()).ToList();
        }

        public AttractionMarkView Get(long MarkId)
        {
            // Returns null when no view row has this Id; SingleOrDefault throws if more than one
            // row matches.
            return _unitOfWork.ExecuteQuery<AttractionMarkView>("SELECT * FROM vwAttractionMark WHERE Id={0}", MarkId).SingleOrDefault();
        }

        public List<AttractionMarkView> Get(Inspectorate inspectorate, AttractionMarkGroup attractionMarkGroup,
            bool onlyActive, bool isMain, bool centralizedAttractionMarkReference)
        {


            var query = GetQuery(inspectorate, attractionMarkGroup, onlyActive, isMain, centralizedAttractionMarkReference);

            return ConverAttractionMarkToAttractionMarkView(query.ToList());
        }

        /// <summary>
        /// Запрос меток по ограничивающим параметрам.
        /// </summary>
        /// <returns>Коллекция объектов.</returns>
        protected IQueryable<AttractionMark> GetQuery(Inspectorate inspectorate, AttractionMarkGroup attractionMarkGroup,
            bool onlyActive, bool isMain, bool centralizedAttractionMarkReference)
        {
            //в нумеркации используем код и в нулевой Комитет,поэтому ищем или по id или по коду 0
            IQueryable<AttractionMark> query = null;
            // With isMain false, the centralizedAttractionMarkReference flag picks the filter:
            // true gives marks of the inspectorate with Code 0, false those of the given
            // inspectorate. With isMain true, a null inspectorate gives Code 0 marks and any other
            // its own marks. With onlyActive false the IsActive test is short-circuited, so
            // inactive marks stay in.
            if (!isMain)
            {
                if (!centralizedAttractionMarkReference)
                {
                    query = DbSetView
                        .Where(x => (!onlyActive || x.IsActive) &&
                        (x.Inspectorate.Id == inspectorate.Id))
                        .Include(x => x.AttractionMarkGroup);
                }
                else
                {
                    query = DbSetView
                        .Where(x => (!onlyActive || x.IsActive) &&
                        (x.Inspectorate.Code == 0))
                        .Include(x => x.AttractionMarkGroup);
                }
            }
            else
            {
                if (inspectorate != null)
                {
                    query = DbSetView
                     .Where(x => (!onlyActive || x.IsActive) &&
                     (x.Inspectorate.Id == inspectorate.Id))
                     .Include(x => x.AttractionMarkGroup);
                }
                else
                {
                    query = DbSetView
                     .Where(x => (!onlyActive || x.IsActive) &&
                     (x.Inspectorate.Code == 0))
                     .Include(x => x.AttractionMarkGroup);
                }
            }

            // Filters to the given group and every node TreeWalker.Walk yields along
            // ChildAttractionMarkGroup. For example, group 5 with children 7 and 8 gives ids {5,
            // 7, 8}. A null group leaves the query unfiltered by group.
            if (attractionMarkGroup != null)
            {
                List<long> selectedAttractionMarkGroupIdList = new List<long>();

                // Формируем список отделений, в котором будет осуществляться выборка по параметрам.
                foreach (var node in TreeWalker.Walk(attractionMarkGroup, x => x.ChildAttractionMarkGroup))
                {
                    selectedAttractionMarkGroupIdList.Add(node.Id);
                }

                query = query.Where(x => selectedAttractionMarkGroupIdList.Contains(x.AttractionMarkGroup.Id));
            }

            return query;
        }

        /// <summary>
        /// Maps marks in their input order, and Mark takes the group's name, so AttractionMarkGroup
        /// must be non-null. Int32.Parse throws FormatException when InspectorateCodeText is not an
        /// integer string.
        /// </summary>
        protected List<AttractionMarkView> ConverAttractionMarkToAttractionMarkView(List<AttractionMark> attractionMarks)
        {
            List<AttractionMarkView> attractionMarksView = new List<AttractionMarkView>();
            foreach (var o in attractionMarks)
            {
                attractionMarksView.Add(new AttractionMarkView()
                {
                    Id = o.Id,
                    AttractionDocumentTypeText = o.AttractionDocumentTypeText,
                    AttractionRiskGroupText = o.AttractionRiskGroupText,
                    DocumentNumber = o.DocumentNumber,
                    InspectorateCodeText = Int32.Parse(o.InspectorateCodeText),
                    Name = o.Name,
                    Note = o.Note,
                    Mark = o.AttractionMarkGroup.Name,
                });
            }

            return attractionMarksView;
        }

        public List<AttractionMarkView> GetByIds(List<long> ids)
        {
            List<AttractionMarkView> result = new List<AttractionMarkView>();
            // Runs one query per id and keeps input order and duplicates; an id with no row adds a
            // null entry.
            foreach (var id in ids)
                result.Add(GetForConcat(id));
            return result;
        }

        public AttractionMarkView GetForConcat(long attractionMarkId)
        {
            // AttractionCount counts AttractionSet rows pointing at the mark, so a mark with no
            // attractions gets 0.
            return
                _unitOfWork.ExecuteQuery<AttractionMarkView>(@"SELECT vw.*, 
                (Select count(id) From AttractionSet at where at.AttractionMark_Id=vw.Id) as AttractionCount 
                FROM vwAttractionMark vw WHERE vw.Id={0}", attractionMarkId).SingleOrDefault();
        }

        public void ConcatMarks(List<long> ids, long mainId)
        {
            // тут заменяем везде старую марку на новую
            foreach (var id in ids)
            {
                // Skips the main mark so it is neither repointed to itself nor deactivated. For
                // ids [3, 4, 9] with mainId 4, marks 3 and 9 merge into 4.
                if (id != mainId)
                {
                    foreach (var markItem in _unitOfWork.DbSet<AttractionMarkOriginFactory>().Where(x => x.AttractionMark.Id == id).ToList())
                    {
                        markItem.AttractionMark = _unitOfWork.DbSet<AttractionMark>().Where(x => x.Id == mainId).First();
                    }
                    foreach (var attrItem in _unitOfWork.DbSet<Attraction>().Include(e => e.AttractionMark).Where(x => x.AttractionMark.Id == id).ToList())
                    {
                        attrItem.AttractionMark = _unitOfWork.DbSet<AttractionMark>().Where(x => x.Id == mainId).First();
                    }
                    // Saving inside the loop commits each merged id on its own, so a failure on a
                    // later id leaves earlier ids already merged.
                    GetById(id).IsActive = false;
                    _unitOfWork.SaveChanges();
                }
            }
        }

        public void UpdateAttractionMarks()
        {
            // The connection is built from the admin connection string, not _unitOfWork, so
            // pending changes in the unit of work do not take part. CommandTimeout 0 removes the
            // time limit, and the scalar result is discarded.
            using (var connection = new System.Data.SqlClient.SqlConnection(UnitOfWorkBase.BuildAdminConnectionString()))
            {
                connection.Open();

                using (var command = new System.Data.SqlClient.SqlCommand(@"EXEC [dbo].[spUpdateAttractionMarks]", connection) { CommandTimeout = 0 })
                {
                    command.ExecuteScalar();
                }

                connection.Close();
            }
        }
        public AttractionMark GetMarkByNameAndInspectorate(string name, long inspId)
        {
            // Matches the name in the given inspectorate or the Code 0 one. With no ordering,
            // either may come back when both have it; null when neither does.
            return DbSetView.FirstOrDefault(x => x.Name == name && (x.Inspectorate_Id == inspId || x.Inspectorate.Code == 0));
        }

        public void DeactivateAndCommit(long id)
        {
            try
            {
                // Deactivates by flag instead of deleting the row. Any failure in the lookup or
                // the save is rethrown as ApplicationException with the original as inner
                // exception.
                this.GetById(id).IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }
    }
}
