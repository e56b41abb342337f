/*
 * Loads attraction mark groups filtered by two settings. The region option fetched with id 242
 * decides IsNew: value data "1" selects groups with IsNew true, and any other or missing value
 * selects IsNew false. When Current.RegionCode is not 50, groups whose IsForMoscow is true are
 * dropped. GetAttractionMarkGroupTree returns the kept groups as flat nodes linked by ParentId,
 * and GetAll returns the entities.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Data;
    using Common;
    using Platform.DAL.Common;
    using Core.Data.Domain.Attraction;

    /// <summary>
    /// Объект доступа к данным AttractionMarkGroup.
    /// </summary>
    public class AttractionMarkGroupDAO : AbstractDAO<AttractionMarkGroup>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AttractionMarkGroupDAO(UnitOfWorkBase context)
            : base(context)
        { }
        /// <summary>
        /// Дерево с объектами AttractionMarkGroup.
        /// </summary>
        /// <value>Тип: <see cref="AttractionMarkGroupTreeNode"/>.</value>
        public List<AttractionMarkGroupTreeNode> GetAttractionMarkGroupTree()
        {
            var regionOptionDAO = new RegionOptionDAO(_unitOfWork);
            bool isNewGroups = regionOptionDAO.Get(242)?.ValueData?.Equals("1") ?? false;
            bool isMoscow = IS.DaldeNia.Platform.DAL.Common.Current.RegionCode == 50;
            var result = new List<AttractionMarkGroupTreeNode>();
            
            // The IsNew test runs in the database, the IsForMoscow test on the loaded list; a null
            // IsForMoscow counts as false, so that group is kept.
            var attMarkGroups = DbSet.Where(x => x.IsNew == isNewGroups).ToList();
            if (!isMoscow)
            {
                attMarkGroups = attMarkGroups.Where(x=>!(x.IsForMoscow ?? false)).ToList();
            }

            foreach (var attMarkGroup in attMarkGroups)
            {
                result.Add(new AttractionMarkGroupTreeNode()
                {
                    Id = attMarkGroup.Id,
                    ParentId = attMarkGroup.ParentId,
                    Name = attMarkGroup.Name,
                    GroupLevel = attMarkGroup.GroupLevel
                });
            }

            return result;
        }

        public override List<AttractionMarkGroup> GetAll()
        {
            // Unlike the tree method, base.GetAll loads every group first and both filters then
            // run in memory.
            var groups = base.GetAll();
            var regionOptionDAO = new RegionOptionDAO(_unitOfWork);
            bool isNewGroups = regionOptionDAO.Get(242)?.ValueData?.Equals("1") ?? false;
            bool isMoscow = IS.DaldeNia.Platform.DAL.Common.Current.RegionCode == 50;
            var attMarkGroups = groups.Where(x => x.IsNew == isNewGroups).ToList();
            if (!isMoscow)
            {
                attMarkGroups = attMarkGroups.Where(x=>!(x.IsForMoscow ?? false)).ToList();
            }

            return attMarkGroups;
        }
    }
}
