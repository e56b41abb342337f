/*
 * Loads a machine by id together with its mark's origin factory, group and inspectorate, and the
 * machine's own inspectorate. Also builds the prompt text shown when a check finds a machine with
 * a matching value.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.Core.Data;
    using Platform.DAL.Common;
    using Platform.Common;

    /// <summary>
    /// Токен машины.
    /// </summary>
    public class AttractionDAO : AbstractDAO<Attraction>
    {
        public AttractionDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Single throws when the id is missing, so this never returns null.
        /// </summary>
        public override Core.Data.Attraction GetById(long id)
        {
            return
                DbSet.Include(x => x.AttractionMark.AttractionMarkOriginFactory)
                     .Include(x => x.AttractionMark.AttractionMarkGroup)
                     .Include(x => x.AttractionMark.Inspectorate)
                     .Include(x => x.Inspectorate)
                     .Where(x => x.Id == id)
                     .Single();
        }

        /// <summary>
        /// Builds four lines joined by Environment.NewLine. aggregate fills the phrase naming which
        /// value matched, followed by the owner name, IssuedDrat and mark. The last line asks
        /// whether to open the found record. viewItem must not be null.
        /// </summary>
        public static string GetCheckNumberMessage(AttractionView viewItem, string aggregate)
        {
            return string.Format(
                                                "В базе регистрации обнаружена машина с совпадающим {0}." + System.Environment.NewLine
                                  + "Владелец {1}" + System.Environment.NewLine
                                  + "г/н {2}, марка {3}." + System.Environment.NewLine
                                  + "Открыть?",
                aggregate,
                viewItem.PersonName,
                viewItem.IssuedDrat,
                viewItem.AttractionMark);
        }
    }
}
