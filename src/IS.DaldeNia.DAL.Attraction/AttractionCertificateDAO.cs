/*
 * Reads and soft-deletes certificates, loading each one's origin factory, certificate center and
 * inspectorate. Lists come either by origin factory or by inspectorate, and Get picks the
 * inspectorate filter from isMain and centralizedMarkReference. GetActive and
 * GetCertificateByFactory can narrow these lists to active records. Deactivation sets IsActive to
 * false and saves at once through the shared unit of work, and the row stays in the table.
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
    /// Класс доступа к данным для сущности "Сертификат"
    /// </summary>
    public class AttractionCertificateDAO : AbstractDAO<AttractionCertificate>
    {
        public AttractionCertificateDAO(UnitOfWorkBase context)
            : base(context)
        { 
        }

        public List<AttractionCertificate> GetCertificateByFactory(AttractionOriginFactory factory, bool onlyActive = false)
        {
            // With onlyActive the query is handed to GetActiveCertificate. Otherwise every
            // certificate of the factory is returned, active or not.
            if (onlyActive)
                return GetActiveCertificate(factory);
                return DbSetView.Include(x => x.AttractionCertificateCenter).Where(x => x.AttractionOriginFactory.Id == factory.Id).ToList();
        }

        protected override IQueryable<AttractionCertificate> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.AttractionOriginFactory).Include(x => x.AttractionCertificateCenter).Include(x => x.Inspectorate);
            }
        }

        public List<AttractionCertificate> GetActiveCertificate(AttractionOriginFactory currentOriginFactory)
        {
            return DbSetView.Where(x => x.IsActive && x.AttractionOriginFactory.Id == currentOriginFactory.Id).ToList();
        }

        /// <summary>
        /// Получаем только активные
        /// </summary>
        public List<AttractionCertificate> GetActive(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
        {
            // Unlike the other lookups, the active filter runs in memory after Get has loaded all
            // records of the chosen inspectorate.
            var records = Get(curretnInsp, isMain, centralizedMarkReference);
            var recordsActive = records.Where(x => x.IsActive).ToList();
            return recordsActive;
        }

        public List<AttractionCertificate> Get(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
        {
            // The rules match the certificate center lookups. Outside main mode the list comes
            // from the current inspectorate, or from the inspectorate with Code 0 when
            // centralizedMarkReference is set.
            if (!isMain)
            {
                if (!centralizedMarkReference)
                {
                    return (DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id).ToList());
                }
                else
                {
                    return (DbSetView.Where(x => x.Inspectorate.Code == 0).ToList());
                }
            }
            if (curretnInsp != null)
            {
                return (DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id).ToList());
            }
            else
            {
                return (DbSetView.Where(x => x.Inspectorate.Code == 0).ToList());
            }
        }

        public void DeactivateAndCommit(long id)
        {
            // Any exception from GetById or SaveChanges is rethrown as an ApplicationException,
            // with the original kept as the inner exception.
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

        public AttractionCertificate GetByNameAndInspectorate(string name, long inspId)
        {
            // Matches the exact name in the given inspectorate or in the one with Code 0. There is
            // no ordering, so when both match, which record comes back is not fixed.
            return DbSetView.FirstOrDefault(x => x.Name == name && (x.Inspectorate_Id == inspId || x.Inspectorate.Code == 0));
        }
    }
}
