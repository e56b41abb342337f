/*
 * Binds the generic AbstractDAO to AttractionInstallationPositionView and records the bracketed,
 * schema-qualified name of the matching database view.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using System.Data.Entity;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using Infrastructure = System.Data.Entity.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionInstallationPositionViewDAO : AbstractDAO<AttractionInstallationPositionView>
    {
        /// <summary>
        /// Protected, so subclasses can read or replace the view name.
        /// </summary>
        protected string viewName = "[dbo].[vwAttractionInstallationPosition]";

        /// <summary>
        /// Takes the concrete UnitOfWork rather than UnitOfWorkBase, so only that type can be
        /// passed in.
        /// </summary>
        public AttractionInstallationPositionViewDAO(UnitOfWork context)
            : base(context)
        {
        }
    }
}
