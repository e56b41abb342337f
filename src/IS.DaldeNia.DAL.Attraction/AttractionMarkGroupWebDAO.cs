/*
 * Builds the nested HTML list for a tree of trade mark groups and reads group data through the
 * inherited DbSet and DbSetView sets. GetOrderByLevelMarkGroupTree renders one node and then calls
 * itself for each child found in the flat list passed in. Each child goes inside its own li, and
 * recursion stops once level exceeds maxLevel. GetMaxNestingLevel returns the largest stored
 * GroupLevel. The two lookup methods load a group by Id with its children or its parent, and they
 * replace any failure with a new exception that carries the full message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using System.Data.Entity;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// Группа торговых марок (ThemeEdit.aspx)
    /// </summary>
    public class AttractionMarkGroupWebDAO : AttractionMarkGroupDAO
    {
        public AttractionMarkGroupWebDAO(UnitOfWork context)
            : base(context)
        {
        }
        /// <summary>
        /// Получить структуру дерева
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="level"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public string GetOrderByLevelMarkGroupTree(
            AttractionMarkGroup parent,
            int level,
            List<AttractionMarkGroup> list,
            AttractionMarkGroup mainParent,
            int maxLevel)
        {
            var resultTxt = string.Empty;
            // This is the recursion guard. With maxLevel 2, calls at levels 0, 1 and 2 emit
            // markup, while a level-3 call returns an empty string, so the li its caller already
            // opened stays empty.
            if (level > maxLevel) return resultTxt;
            var resultData = new List<AttractionMarkGroup>();
            // Children are taken from the flat list by ParentId, not from
            // parent.ChildAttractionMarkGroup. The navigation property only decides the folder
            // styling and the click arguments below.
            resultData = list.Where(x => x.ParentId == parent.Id).ToList();

            // Only the root call wraps itself in an li, because deeper calls sit inside the li
            // their caller's loop opened.
            if (level == 0)
            {
                resultTxt += "<li class=\"level0\">";
            }

            // A fresh Guid per node gives each row a unique element id, and the row's
            // addClassCurrent click handler receives that same id.
            string uuid = Guid.NewGuid().ToString();

            // For a leaf, GetMarkOnGroup gets the leaf's Id and mainParent's Id: leaf 7 under
            // group 3 gives ('7', '3'). For a node with children, the first argument is empty and
            // the second is its own Id. The name is HTML-encoded and sits in an ng-non-bindable
            // span, so Angular does not evaluate braces in it.
            resultTxt += string.Format("<div {7} class=\"derevo-row {6}\" {5}>{4}<a ng-click=\"GetMarkOnGroup('{2}', '{3}')\" {0}><span ng-non-bindable>{1}</span></a>",
                                        parent.ChildAttractionMarkGroup.Count > 0 ? "class=\"derevo-folder\"" : string.Empty,
                                        WebUtility.HtmlEncode(parent.Name),
                                        parent.ChildAttractionMarkGroup.Count == 0 ? parent.Id.ToString() : string.Empty,
                                        parent.ChildAttractionMarkGroup.Count == 0 ? mainParent != null ? mainParent.Id.ToString() : string.Empty : parent.Id.ToString(),
                                        parent.ChildAttractionMarkGroup.Count > 0 ? "<a class=\"derevo-marker open\"></a>" : string.Empty,
                                        String.Format("ng-click=\"addClassCurrent('{0}')\"", uuid),
                                        "selectItem",
                                        String.Format("id=\"{0}\"", uuid)
                                        );

            resultTxt += "</div>";

            // открываем UL - если это не тупиковый узел
            if (resultData.Count > 0)
            {
                resultTxt += "<ul style=\"display: block;\">";
            }

            // Each child is rendered at level + 1, with the current node passed as its mainParent.
            foreach (var item in resultData)
            {
                // открываем li
                resultTxt += string.Format("<li class=\"level{0}\">", (level + 1).ToString());

                // Получаем дальнейшую структуру
                resultTxt += GetOrderByLevelMarkGroupTree(item, level + 1, list, parent, maxLevel);
                
                // закрываем li
                resultTxt += string.Format("</li>");
            }

            // закрываем UL - если это не тупиковый узел
            if (resultData.Count > 0)
            {
                resultTxt += "</ul>";
            }

            // закрываем внешний LI
            if (level == 0)
            {
                resultTxt += string.Format("</li>");
            }

            return resultTxt;
        }

        /// <summary>
        /// Получить максимальное количество вложенных уровней
        /// </summary>
        /// <returns></returns>
        public int GetMaxNestingLevel()
        {
            // Max over the nullable GroupLevel yields null on an empty table, and that null
            // becomes 0.
            return DbSet.Select(x => x.GroupLevel).Max() ?? 0;
        }

        /// <summary>
        /// Получить по Id с дачерними
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AttractionMarkGroup GetByIdWithChildren(long id)
        {
            try
            {
               // Single throws when no row or more than one row has this Id, and the catch below
               // turns that into the wrapped exception.
               return DbSetView.Include(x => x.ChildAttractionMarkGroup).Single(x => x.Id == id);
            }
            catch (Exception ex)
            {
                // Only the original exception's text survives here, because it is not attached as
                // InnerException.
                throw new Exception("Ошибка получения данных по группам марок:\r\n" + ex.GetFullMessage());
            }
        }

        /// <summary>
        /// Получить родительскую группу по Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AttractionMarkGroup GetParentByMarkId(long id)
        {
            try
            {
               // The id is matched against the group's own Id, and that group's
               // ParentAttractionMarkGroup is what gets returned.
               return DbSetView.Include(x => x.ParentAttractionMarkGroup).Single(x => x.Id == id).ParentAttractionMarkGroup;
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка получения данных по группам марок:\r\n" + ex.GetFullMessage());
            }
        }
    }
}
