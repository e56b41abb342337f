/*
 * Reads and soft-deletes origin factories and always loads each factory's Inspectorate.
 * GetActiveOriginFactory reuses Get with the active-only flag, and Get chooses the inspectorate
 * filter from isMain, CentralizedMarkReference and curretnInsp. Deactivation sets IsActive to
 * false and saves immediately through the shared unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// Класс доступа к данным для сущности "Завод-изготовитель"
    /// </summary>
    public class AttractionOriginFactoryDAO : AbstractDAO<AttractionOriginFactory>
    {
        public AttractionOriginFactoryDAO(UnitOfWorkBase context) : base(context)
        {
        }

        protected override IQueryable<AttractionOriginFactory> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Inspectorate);
            }
        }


        /// <summary>
        /// Загрузка активных заводов-изготовителей
        /// </summary>
        /// <returns>Найденные заводы-изготовители</returns>
        public List<AttractionOriginFactory> GetActiveOriginFactory(Inspectorate curretnInsp, bool isMain, bool CentralizedMarkReference)
        {

            return (Get(curretnInsp, isMain, CentralizedMarkReference, onlyActive: true).ToList());

        }


        public List<AttractionOriginFactory> Get(Inspectorate curretnInsp, bool isMain, bool CentralizedMarkReference ,bool onlyActive = false)
        {
            if (!isMain)
            {
                if (!CentralizedMarkReference)
                {
                    // Unlike certificates and centers, outside main mode and without the
                    // centralized reference the list holds the current inspectorate's factories
                    // plus those of the inspectorate with Code 0.
                    return (DbSetView.Where(x => (!onlyActive || x.IsActive) && (x.Inspectorate.Id == curretnInsp.Id || x.Inspectorate.Code == 0)).ToList());
                }
                else
                {
                    return (DbSetView.Where(x => (!onlyActive || x.IsActive) && (x.Inspectorate.Code == 0)).ToList());
                }
            }
            // In main mode a given inspectorate sees only its own factories, and a null
            // curretnInsp gives those of the Code 0 inspectorate.
            if (curretnInsp != null)
            {
                return ( DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList());
            }
            else
            {
                return (DbSetView.Where(x => (!onlyActive || x.IsActive) &&(x.Inspectorate.Code == 0)).ToList());
            }

        }

        public void DeactivateAndCommit(long id)
        {
            // Any exception from GetById or SaveChanges is wrapped in an ApplicationException,
            // which keeps the original as the inner exception.
            try
            {
                GetById(id).IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception e)
            {
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", e);
            }
        }

        public AttractionOriginFactory GetMarkByNameAndInspectorate(string name, long inspId)
        {
            // Matches the exact name within the given inspectorate or the Code 0 one. There is no
            // ordering, so when both exist, which match is returned is not fixed.
            return DbSetView.FirstOrDefault(x => x.Name == name && (x.Inspectorate_Id == inspId || x.Inspectorate.Code == 0));
        }
    }
}
