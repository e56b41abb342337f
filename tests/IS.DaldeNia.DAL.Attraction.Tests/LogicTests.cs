/*
 * Tests code that works on plain objects and builds text: SQL produced by SqlQueryCreater, HTML
 * produced for the mark group tree, the duplicate-number message, and the in-memory WhereDynamic
 * and OrderDynamic extensions. Expected strings are compared exactly, so spacing in the SQL and in
 * the markup is part of what these tests fix. The tree test opens a Db only because
 * AttractionMarkGroupWebDAO is constructed with a unit of work.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Attraction.Infrastructure;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;
using static IS.DaldeNia.DAL.Attraction.Tests.Db;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    // Логика без обращения к БД: тексты запросов, дерево групп, сообщения, поиск и сортировка.
    public class LogicTests
    {
        /// <summary>
        /// Base ends with a space and each appended condition starts with its own space, so the
        /// expected text has two spaces before the first AND.
        /// </summary>
        private const string Base = "SELECT * FROM vwAttraction WHERE ID>0 ";

        /// <summary>
        /// Cases, in order. Inspectorate 5 with type 0 adds only the inspectorate filter. Type 1
        /// adds IsArchive = 0. Type 2 adds IsArchive = 1 and a deregistration range in slots {2}
        /// and {3}, placed before the registration range. The trailing true adds the expiry
        /// condition. A non-null identity replaces every other condition.
        /// </summary>
        [Fact]
        public void BuildAttractionSqlQuery_SelectsBySelectType_IdentityOverridesAll()
        {
            object[] p;
            var from = new DateTime(2026, 1, 2, 10, 0, 0);
            Assert.Equal(Base + " AND Inspectorate_Id=5 AND RegistrationDate between {0} AND {1}",
                SqlQueryCreater.BuildAttractionSqlQuery(5, 0, from, from, null, null, out p));
            // Dates are widened to whole days. A start of 2026-01-02 10:00 gives 00:00 of that day
            // through 23:59:59.997, the last value of that day a SQL Server datetime can hold.
            // Slots 2 to 4 stay null when unused.
            Assert.Equal(new object[] { from.Date, from.Date.AddDays(1).AddMilliseconds(-3), null, null, null }, p);
            Assert.Equal(Base + " AND RegistrationDate between {0} AND {1} AND IsArchive = 0",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 1, from, from, null, null, out p));
            Assert.Equal(Base + " AND IsArchive = 1 AND DeregistrationDate between {2} AND {3}  AND RegistrationDate between {0} AND {1}",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 2, from, from, from, from, out p));
            // Both DateEndRegistration and DateEndPlacement are compared with {1}, the end of the
            // registration period. Rows with IsSuspended set are excluded.
            Assert.Equal(Base + " AND RegistrationDate between {0} AND {1} AND IsSuspended = 0 AND (DateEndRegistration < {1} OR DateEndPlacement < {1})",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 0, from, from, null, null, out p, true));
            // Identity 77 comes with inspectorate 5, type 2 and both ranges, yet only the identity
            // condition remains. It matches either AttractionIdentity or Attraction_Id.
            Assert.Equal(Base + " AND (AttractionIdentity = {4} OR Attraction_Id = {4})",
                SqlQueryCreater.BuildAttractionSqlQuery(5, 2, from, from, from, from, out p, true, 77));
            // The identity is stored as a long, so the comparison uses 77L rather than the int 77.
            Assert.Equal(77L, p[4]);
        }

        [Fact]
        public void GetOrderByLevelMarkGroupTree_RendersFoldersAndLeaves_UpToMaxLevel()
        {
            using (var db = new Db())
            {
                var root = new AttractionMarkGroup { Id = 1, Name = "Карусели" };
                var leaf = new AttractionMarkGroup { Id = 2, ParentId = 1, Name = "A&B" };
                root.ChildAttractionMarkGroup.Add(leaf);
                var list = new List<AttractionMarkGroup> { root, leaf };
                var dao = new AttractionMarkGroupWebDAO(db.UnitOfWork);
                // The element ids in the markup are new GUIDs on every render, so they are
                // replaced by U to make the output comparable. maxLevel sets how deep child groups
                // are drawn.
                Func<int, string> render = maxLevel => Regex.Replace(dao.GetOrderByLevelMarkGroupTree(root, 0, list, null, maxLevel), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}", "U");

                // This is the shared root folder row, up to the opening of the first child item.
                // The root's GetMarkOnGroup call gets an empty first argument and its own Id 1.
                const string rootRow = "<li class=\"level0\"><div id=\"U\" class=\"derevo-row selectItem\" ng-click=\"addClassCurrent('U')\"><a class=\"derevo-marker open\"></a>"
                                       + "<a ng-click=\"GetMarkOnGroup('', '1')\" class=\"derevo-folder\"><span ng-non-bindable>Карусели</span></a></div><ul style=\"display: block;\"><li class=\"level1\">";
                // With maxLevel 1 the leaf is drawn: its name A&B is HTML-encoded as A&amp;B, and
                // GetMarkOnGroup receives the leaf Id 2 and the parent Id 1.
                Assert.Equal(rootRow + "<div id=\"U\" class=\"derevo-row selectItem\" ng-click=\"addClassCurrent('U')\"><a ng-click=\"GetMarkOnGroup('2', '1')\" >"
                             + "<span ng-non-bindable>A&amp;B</span></a></div></li></ul></li>", render(1));
                // With maxLevel 0 the level1 item is opened and closed empty.
                Assert.Equal(rootRow + "</li></ul></li>", render(0));
            }
        }

        [Fact]
        public void GetCheckNumberMessage_NamesOwnerPlateAndMark()
        {
            // The lines are joined with Environment.NewLine, so the expected text follows the
            // platform newline. The second argument is placed into the first line as the name of
            // the matching field.
            var message = AttractionDAO.GetCheckNumberMessage(new AttractionView { PersonName = "Парк", IssuedDrat = "АТ 42", AttractionMark = "Вихрь" }, "заводским номером");
            Assert.Equal(string.Join(Environment.NewLine, "В базе регистрации обнаружена машина с совпадающим заводским номером.", "Владелец Парк", "г/н АТ 42, марка Вихрь.", "Открыть?"), message);
        }

        [Fact]
        public void WhereDynamicAndOrderDynamic_FilterByFieldTypeAndSortByPath()
        {
            var group = new AttractionMarkGroup { Name = "Карусели" };
            var marks = new[] { new AttractionMark { Id = 1, Name = "Вихрь", AttractionMarkGroup = group }, new AttractionMark { Id = 2, Name = "ВИХРЕВАЯ", AttractionMarkGroup = group }, new AttractionMark { Id = 3, Name = "Орбита" } };
            // Filters the marks on one field and returns the matching Ids. When type is null, no
            // field type map is passed.
            Func<string, string, string, string> ids = (field, value, type) => N(marks.WhereDynamic(Search(field, value), type == null ? null : new Dictionary<string, string> { { field, type } }), "Id");
            // A plain text search ignores case across Cyrillic, so вихр finds Вихрь and ВИХРЕВАЯ.
            // A dotted path searches the related group and skips mark 3, whose group is null. A
            // number type compares the Id. A value of a single space returns all three.
            Is("1,2|1,2|3|1,2,3", ids("Name", "вихр", null), ids("AttractionMarkGroup.Name", "КАР", "string"), ids("Id", "3", "number"), ids("Name", " ", null));
            // Checkup 1 is late in the evening of May 1, and checkup 2 is at midnight starting May
            // 2.
            var checkups = new[] { new AttractionTechnicalCheckup { Id = 1, CheckupDate = new DateTime(2026, 5, 1, 23, 0, 0) }, new AttractionTechnicalCheckup { Id = 2, CheckupDate = new DateTime(2026, 5, 2) } };
            Func<string, string> day = value => N(checkups.WhereDynamic(Search("CheckupDate", value), new Dictionary<string, string> { { "CheckupDate", "date" } }), "Id");
            // A full date matches checkup 1 despite its 23:00 time and leaves out checkup 2. The
            // partial value 2026-05- matches both.
            Is("1|1,2", day("2026-05-01"), day("2026-05-"));
            // The sort can come as the first or the second argument. Name:false gives descending
            // order 3,1,2 and Name:true gives ascending order 2,1,3. An empty sort and a null sort
            // keep the input order 1,2,3.
            Is("3,1,2|2,1,3|1,2,3", N(marks.OrderDynamic("Name:false"), "Id"), N(marks.OrderDynamic(null, "Name:true"), "Id"), N(marks.OrderDynamic("", null), "Id"));
        }
    }
}
