/*
 * Manages rooms for placing drilling rigs. Records are switched off rather than deleted. Lists are
 * filtered by the current inspectorate, and the main level with no inspectorate falls back to
 * records whose inspectorate Code is 0. The name and address lookups read the plain set without
 * the inspectorate loaded.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Помещение для размещения буровой установки.
    /// </summary>
    public class AttractionInstallationPositionDAO : AbstractDAO<AttractionInstallationPosition>
    {
        public AttractionInstallationPositionDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Sets IsActive to false and saves. Any exception from loading or saving is rethrown as an
        /// ApplicationException, with the original kept as the inner exception.
        /// </summary>
        public void DeactivateAndCommit(long id)
        {
            try
            {
                this.GetById(id).IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("Невозможно деактивировать запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }

        protected override IQueryable<AttractionInstallationPosition> DbSetView
        {
            get
            {
                return this.DbSet.Include(x => x.Inspectorate);
            }
        }
        
        public List<AttractionInstallationPosition> GetActive(Inspectorate curretnInsp, bool isMain)
        {
            return Get(curretnInsp, isMain, true).ToList();
        }
        
        /// <summary>
        /// There are three cases. When isMain is false, the filter uses curretnInsp.Id, so
        /// curretnInsp must not be null. When isMain is true and an inspectorate is given, the
        /// filter is the same. When isMain is true and curretnInsp is null, only records with
        /// inspectorate Code 0 are returned. onlyActive adds IsActive to the filter; false returns
        /// both active and inactive rows.
        /// </summary>
        public List<AttractionInstallationPosition> Get(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            if (!isMain)
            {
                return DbSetView.Where(x => (onlyActive ? x.IsActive : true) && x.Inspectorate.Id == curretnInsp.Id).ToList();
            }
            
            if (curretnInsp != null)
            {
                return DbSetView.Where(x => (onlyActive ? x.IsActive : true) && x.Inspectorate.Id == curretnInsp.Id).ToList();

            }
            //если доступ с КРУС то уровень запроса должен быть 0
            return DbSetView.Where(x => (onlyActive ? x.IsActive : true) && x.Inspectorate.Code == 0).ToList();

        }
        
        /// <summary>
        /// Uses DbSet rather than DbSetView, so Inspectorate is not included. Returns null when
        /// nothing matches and the first match when several do.
        /// </summary>
        public AttractionInstallationPosition GetByName(string name)
        {
            return
                DbSet.FirstOrDefault(x => x.Name.Equals(name));
        }

        /// <summary>
        /// Follows the same rule as GetByName, matched on the exact address.
        /// </summary>
        public AttractionInstallationPosition GetByAddress(string address)
        {
            return
                DbSet.FirstOrDefault(x => x.Address.Equals(address));
        }
    }
}
