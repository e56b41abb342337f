/*
 * Manages links that pair an AttractionMarkOriginFactory with an AttractionCertificate. DbSetView
 * eager-loads the certificate and the factory with its origin factory, and the filtered Get and
 * Exists build on it. Add is overridden to skip a pair that already exists, so every path that
 * adds a link, including AddCertificateToMarkOriginFactoryCertificate, passes through that check
 * before saving. CheckNotInUse reports whether any Attraction still refers to a link.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionMarkOriginFactoryCertificateDAO : AbstractDAO<AttractionMarkOriginFactoryCertificate>
    {
        public AttractionMarkOriginFactoryCertificateDAO(UnitOfWorkBase context) : base(context) { }

        protected override IQueryable<AttractionMarkOriginFactoryCertificate> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.AttractionCertificate)
                            .Include(x => x.AttractionMarkOriginFactory.AttractionOriginFactory);
            }
        }

        public AttractionMarkOriginFactoryCertificate GetOnMarkOriginFactoryAndCertificate(long markOriginFactoryId, long certificate)
        {
            // Single throws when no link, or more than one link, has this factory and certificate
            // pair.
            return DbSet.Single(x => x.AttractionMarkOriginFactory.Id == markOriginFactoryId && x.AttractionCertificate.Id == certificate);
        }

        public List<AttractionMarkOriginFactoryCertificate> Get(AttractionMarkOriginFactory markOriginFactory)
        {
            // A null factory yields an empty list without querying. Otherwise only links whose
            // certificate is active are returned, with the certificate center also loaded.
            if (markOriginFactory == null)
                return new List<AttractionMarkOriginFactoryCertificate>();
            return DbSetView.Where(x => x.AttractionMarkOriginFactory.Id == markOriginFactory.Id && x.AttractionCertificate.IsActive)
                            .Include(x => x.AttractionCertificate.AttractionCertificateCenter)
                            .ToList();
        }

        public void AddCertificateToMarkOriginFactoryCertificate(AttractionCertificate cer, AttractionMarkOriginFactoryCertificate mofc)
        {
            var cerDao = new AttractionCertificateDAO(_unitOfWork);
            var mofDao = new AttractionMarkOriginFactoryDAO(_unitOfWork);
            // Both sides are re-read by Id through DAOs that share this unit of work, and then the
            // link is added.
            mofc.AttractionCertificate = cerDao.GetById(cer.Id);
            mofc.AttractionMarkOriginFactory = mofDao.GetById(mofc.AttractionMarkOriginFactory.Id);
            // The overridden Add returns null for an existing pair, so in that case this call adds
            // no new link before SaveChanges.
            Add(mofc);
            _unitOfWork.SaveChanges();
        }

        public bool Exists(AttractionCertificate cer, AttractionMarkOriginFactory mof)
        {
            return DbSetView.Where(x => x.AttractionMarkOriginFactory.Id == mof.Id && x.AttractionCertificate.Id == cer.Id).Count() > 0;
        }

        public override AttractionMarkOriginFactoryCertificate Add(AttractionMarkOriginFactoryCertificate entity)
        {
            // A link is added only when no link with the same certificate and factory Ids exists.
            // Otherwise nothing is added and null is returned. For example, adding certificate 5
            // to factory 3 twice leaves one link.
            if (!Exists(entity.AttractionCertificate, entity.AttractionMarkOriginFactory))
                return base.Add(entity);
            return null;
        }

        public bool CheckNotInUse(long id)
        {
            // True when no Attraction references the link with this id.
            return !_unitOfWork.DbSet<Core.Data.Attraction>().Any(x => x.AttractionMarkOriginFactoryCertificate.Id == id);
        }
    }
}
