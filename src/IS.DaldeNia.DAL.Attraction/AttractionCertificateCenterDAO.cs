/*
 * Reads certificate centers for an inspectorate and always loads each center's Inspectorate with
 * it. GetActive reuses Get with the active-only flag, so both follow one set of branch rules based
 * on isMain, centralizedMarkReference and whether an inspectorate is given.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using System.Data.Entity;
using System.Linq;
using System.Collections.Generic;

namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// Класс для доступа к данным для сущности "Центр сертификации"
    /// </summary>
    public class AttractionCertificateCenterDAO: AbstractDAO<AttractionCertificateCenter>
    {

        public AttractionCertificateCenterDAO(UnitOfWorkBase context) : base(context)
        {
        }

        /// <summary>
        /// Every read here starts from this query, and the Include loads Inspectorate with each
        /// center so it does not need a separate query.
        /// </summary>
        protected override IQueryable<AttractionCertificateCenter> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Inspectorate);
            }
        }

        /// <summary>
        /// Получаем только активные
        /// </summary>
        public List<AttractionCertificateCenter> GetActive(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
        {
            return Get(curretnInsp, isMain, centralizedMarkReference, onlyActive: true).ToList();

        }

        /// <summary>
        /// The check (!onlyActive || x.IsActive) keeps every record when onlyActive is false and
        /// only active ones when it is true. Example: isMain false and centralizedMarkReference
        /// true give the centers of the inspectorate with Code 0, whatever curretnInsp is.
        /// </summary>
        public List<AttractionCertificateCenter> Get(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference,bool onlyActive=false)
        {
            
            if (!isMain)
            {
                if (!centralizedMarkReference)
                {
                    return (DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList());
                }
                else
                {
                    return (DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0).ToList());
                }
            }
            // In main mode a null curretnInsp falls back to the centers of the Code 0
            // inspectorate. Only this branch checks curretnInsp for null.
            if (curretnInsp != null)
            {
                return (DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id).ToList());
            }
            else
            {
                return (DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0).ToList());
            }
               
        }
    }


}
