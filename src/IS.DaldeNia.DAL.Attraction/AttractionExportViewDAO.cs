/*
 * Exposes the vwAttractionExport view for passing machines to outside systems. The register name,
 * view name and sort column reach the AbstractRegisterDAO base through the overrides below. Two
 * raw queries read either the whole view or only the rows changed after a given timestamp.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.Core.Data.Consts;
    using Platform.DAL.Common;

    /// <summary>
    /// Машины для передачи во внешние системы.
    /// </summary>
    public class AttractionExportViewDAO : AbstractRegisterDAO<AttractionExportView>
    {
        public AttractionExportViewDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected override string registerName
        {
            get
            {
                return LogReportConsts.RegisterCar;
            }
        }

        protected override string viewName
        {
            get
            {
                return "vwAttractionExport";
            }
        }

        protected override string orderBy
        {
            get
            {
                return "UpdateTimestamp";
            }
        }

        /// <summary>
        /// Reads the view directly in ascending UpdateTimestamp order, so the oldest changes come
        /// first.
        /// </summary>
        public override List<AttractionExportView> GetAll()
        {
            return _unitOfWork.ExecuteQuery<AttractionExportView>("SELECT * FROM " + viewName + " ORDER BY " + orderBy).ToList();
        }

        public List<AttractionExportView> GetCurrent(long minTimestamp)
        {
            // The comparison is strict. With minTimestamp 100, a row stamped 100 is left out and
            // one stamped 101 is returned. Passing the largest timestamp already received
            // therefore yields only newer rows.
            return _unitOfWork.ExecuteQuery<AttractionExportView>("SELECT * FROM " + viewName + " WHERE UpdateTimestamp>" + minTimestamp + " ORDER BY " + orderBy).ToList();
        }
    }
}
