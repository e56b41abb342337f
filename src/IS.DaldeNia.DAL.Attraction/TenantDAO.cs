/*
 * Data access for tenants scoped by inspectorate, loading each tenant with its Inspectorate. Get
 * applies the main or non-main scoping, with an optional active-only filter in the database.
 * Removal is a soft delete that is committed immediately.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class TenantDAO : AbstractDAO<Tenant>
    {
        public TenantDAO(UnitOfWorkBase context) : base(context)
        {
        }

        protected override IQueryable<Tenant> DbSetView
        {
            get { return DbSet.Include(x => x.Inspectorate); }
        }

        public List<Tenant> GetActive(Inspectorate curretnInsp, bool isMain)
        {
            // Get already returns a materialized list, so this ToList only makes a copy of it.
            return Get(curretnInsp, isMain, true).ToList();
        }

        public List<Tenant> Get(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            // In the main inspectorate, a given inspectorate narrows the result to its Id, and a
            // null one selects code 0 rows. The non-main path always reads curretnInsp.Id, so it
            // must not be null.
            if (isMain)
            {
                return
                    curretnInsp != null
                        ? DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList()
                        : DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0).ToList();
            }
            return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList();
        }

        public Tenant GetByName(string name)
        {
            // Queries DbSet without the Inspectorate include and returns the first exact name
            // match, or null.
            return DbSet.FirstOrDefault(x => x.Name.Equals(name));
        }

        public void DeactivateAndCommit(long id)
        {
            try
            {
                // Any failure in loading or saving is rethrown as an ApplicationException with a
                // fixed message about the record being referenced elsewhere, with the cause
                // attached.
                var entity = GetById(id);
                entity.IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(
                    "Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }
    }
}
