using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Базовый объект доступа к данным сущности.
    /// </summary>
    public abstract class AbstractDAO<T> where T : class
    {
        protected UnitOfWorkBase _unitOfWork;

        protected AbstractDAO(UnitOfWorkBase context)
        {
            _unitOfWork = context;
        }

        /// <summary>
        /// Множество записей сущности.
        /// </summary>
        protected DbSet<T> DbSet
        {
            get { return _unitOfWork.DbSet<T>(); }
        }

        /// <summary>
        /// Множество записей сущности для выборки из БД (со связанными данными).
        /// </summary>
        protected virtual IQueryable<T> DbSetView
        {
            get { return DbSet; }
        }

        public virtual T GetById(long id)
        {
            return DbSet.Find(id);
        }

        public virtual List<T> GetAll()
        {
            return DbSetView.ToList();
        }

        /// <summary>
        /// Получить список по параметрам запроса.
        /// </summary>
        public List<T> GetAll(BaseQueryParam param)
        {
            return GetAllQueryMain(param).ToList();
        }

        protected virtual IQueryable<T> GetAllQueryMain(BaseQueryParam param)
        {
            return DbSetView;
        }

        public virtual T Add(T entity)
        {
            return DbSet.Add(entity);
        }

        public void Delete(long id)
        {
            DbSet.Remove(DbSet.Find(id));
        }

        public virtual void DeleteAndCommit(long id)
        {
            Delete(id);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Число записей, пропускаемых до страницы page (нумерация страниц с 1).
        /// </summary>
        protected int GetOffset(int page, int limit)
        {
            return (page - 1) * limit;
        }

        /// <summary>
        /// Запрос страницы page по limit записей.
        /// </summary>
        protected string GetPaging(string query, int page, int limit, string sort)
        {
            return GetPagingWithIndex(query, GetOffset(page, limit), limit, sort);
        }

        /// <summary>
        /// Запрос limit записей, начиная с записи start, с сортировкой "Поле:по возрастанию".
        /// </summary>
        protected string GetPagingWithIndex(string sql, int start, int limit, string sortString)
        {
            var sort = sortString.Split(':');
            var orderBy = sort[0] + (sort.Length > 1 && !bool.Parse(sort[1]) ? " DESC" : " ASC");

            return "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY " + orderBy + ") AS RowIndex, * FROM (" + sql + ") q) p"
                   + " WHERE RowIndex > " + start + " AND RowIndex <= " + ((long)start + limit) + " ORDER BY RowIndex";
        }
    }
}
