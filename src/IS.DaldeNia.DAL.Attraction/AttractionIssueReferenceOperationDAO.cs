/*
 * Loads attraction issue reference operations together with their related data. GetById pulls one
 * operation with its payment, special documents, attraction mark groups and installation position
 * in a single query. GetAttractionByEPGUStatementId goes the other way, from a statement
 * identifier to the attraction the operation belongs to.
 */
using System;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionIssueReferenceOperationDAO : AbstractOperationDAO<AttractionIssueReferenceOperation>, IAttractionIssueReferenceOperationDAO
    {
        public AttractionIssueReferenceOperationDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Eager-loads four navigation chains so callers can walk them without further lazy loads.
        /// Single throws when the id matches zero or several rows. Any failure is rethrown as
        /// ApplicationException whose message carries the DbSetView type and the full original
        /// message.
        /// </summary>
        public override AttractionIssueReferenceOperation GetById(long id)
        {
            try
            {
                var res = DbSetView
                    .Include(x => x.PaidAction)
                    .Include(x => x.AttractionOperation.OperationSpecialDocument.Select(z => z.SpecialDocument.SpecialDocumentBlock))
                    .Include(x => x.AttractionOperation.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup)
                    .Include(x => x.AttractionOperation.AttractionInstallationPosition)
                    .Single(x => x.Id == id);
                return (res);
            }
            catch (Exception exc)
            {
                throw new ApplicationException(String.Format("Ошибка при получении объекта {0}.{1}", DbSetView.GetType(), ExceptionHelper.GetFullMessage(exc)));
            }
        }

        /// <summary>
        /// SingleOrDefault throws if more than one operation carries the same statement id.
        /// </summary>
        public IS.DaldeNia.Core.Data.Attraction GetAttractionByEPGUStatementId(string EPGUStatement_Id)
        {
            var res = DbSetView
                .Where(x => x.EPGUStatement_Id == EPGUStatement_Id)
                .Include(x => x.AttractionOperation.Attraction)
                .SingleOrDefault();

            // Returns null when no operation matches, or when the matched one has no attraction
            // operation or attraction.
            return res?.AttractionOperation?.Attraction;
        }
    }
}
