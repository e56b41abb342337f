using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Attraction.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    /// <summary>
    /// Логика, которой не нужна БД: тексты запросов, дерево групп, сообщения, поиск и сортировка.
    /// </summary>
    public class LogicTests
    {
        private const string Base = "SELECT * FROM vwAttraction WHERE ID>0 ";

        [Fact]
        public void BuildAttractionSqlQuery_SelectsBySelectType_IdentityOverridesAll()
        {
            object[] p;
            var from = new DateTime(2026, 1, 2, 10, 0, 0);
            Assert.Equal(Base + " AND Inspectorate_Id=5 AND RegistrationDate between {0} AND {1}",
                SqlQueryCreater.BuildAttractionSqlQuery(5, 0, from, from, null, null, out p));
            Assert.Equal(new object[] { from.Date, from.Date.AddDays(1).AddMilliseconds(-3), null, null, null }, p);
            Assert.Equal(Base + " AND RegistrationDate between {0} AND {1} AND IsArchive = 0",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 1, from, from, null, null, out p));
            Assert.Equal(Base + " AND IsArchive = 1 AND DeregistrationDate between {2} AND {3}  AND RegistrationDate between {0} AND {1}",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 2, from, from, from, from, out p));
            Assert.Equal(Base + " AND RegistrationDate between {0} AND {1} AND IsSuspended = 0 AND (DateEndRegistration < {1} OR DateEndPlacement < {1})",
                SqlQueryCreater.BuildAttractionSqlQuery(null, 0, from, from, null, null, out p, true));
            Assert.Equal(Base + " AND (AttractionIdentity = {4} OR Attraction_Id = {4})",
                SqlQueryCreater.BuildAttractionSqlQuery(5, 2, from, from, from, from, out p, true, 77));
            Assert.Equal(77L, p[4]);
        }

        [Fact]
        public void AttractionViewQueries_JoinGivenConditionsWithNumberedParameters()
        {
            using (var db = new Db())
            {
                var dao = new AttractionViewDAO(db.UnitOfWork);
                object[] p;
                Assert.Equal("SELECT * FROM vwAttraction WHERE Inspectorate_Id = {0} AND TechnicalEndCheckupDate <= {1} AND TechnicalEndCheckupDate > {2} AND IsArchive = {3}",
                    dao.GetQueryAttractionView(new ParamsForQuery { Inspectorate_Id = 5, EndCheckupDate = new DateTime(2026, 3, 4, 5, 6, 7), EndCheckupDateFrom = new DateTime(2026, 1, 2), IsArchive = 0 }, out p));
                Assert.Equal(new object[] { 5L, "20260304 05:06:07", "20260102 00:00:00", 0 }, p);
                Assert.Equal("SELECT * FROM vwAttraction", dao.GetQueryAttractionView(new ParamsForQuery(), out p));
                Assert.Empty(p);

                Assert.Equal("SELECT TOP(1) * FROM vwAttraction WHERE IssuedGRZ = {0} AND AttractionSvr = {1} ORDER BY IsArchive, OperationDate DESC",
                    dao.GetAttractionByGrzOrWorkNumberOrSvrQuery(new ParamsForQueryFindAttraction { Grz = "77 0015", Svr = "АТ 42" }, out p));
                Assert.Equal(new object[] { "77 0015", "АТ 42" }, p);
                Assert.Equal("SELECT TOP(1) * FROM vwAttraction WHERE WorkNumber = {0} AND Inspectorate_Id = {1} ORDER BY IsArchive, OperationDate DESC",
                    dao.GetAttractionByGrzOrWorkNumberOrSvrQuery(new ParamsForQueryFindAttraction { WorkNumber = "W1", Inspectorate_Id = 3 }, out p));
            }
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
                Func<int, string> render = maxLevel => Regex.Replace(dao.GetOrderByLevelMarkGroupTree(root, 0, list, null, maxLevel), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}", "U");

                const string rootRow = "<li class=\"level0\"><div id=\"U\" class=\"derevo-row selectItem\" ng-click=\"addClassCurrent('U')\"><a class=\"derevo-marker open\"></a>"
                                       + "<a ng-click=\"GetMarkOnGroup('', '1')\" class=\"derevo-folder\"><span ng-non-bindable>Карусели</span></a></div><ul style=\"display: block;\"><li class=\"level1\">";
                Assert.Equal(rootRow + "<div id=\"U\" class=\"derevo-row selectItem\" ng-click=\"addClassCurrent('U')\"><a ng-click=\"GetMarkOnGroup('2', '1')\" >"
                             + "<span ng-non-bindable>A&amp;B</span></a></div></li></ul></li>", render(1));
                Assert.Equal(rootRow + "</li></ul></li>", render(0));
            }
        }

        [Fact]
        public void GetCheckNumberMessage_NamesOwnerPlateAndMark()
        {
            var message = AttractionDAO.GetCheckNumberMessage(new AttractionView { PersonName = "Парк", IssuedDrat = "АТ 42", AttractionMark = "Вихрь" }, "заводским номером");
            Assert.Equal(string.Join(Environment.NewLine, "В базе регистрации обнаружена машина с совпадающим заводским номером.", "Владелец Парк", "г/н АТ 42, марка Вихрь.", "Открыть?"), message);
        }

        [Fact]
        public void WhereDynamicAndOrderDynamic_FilterByFieldTypeAndSortByPath()
        {
            var group = new AttractionMarkGroup { Name = "Карусели" };
            var marks = new List<AttractionMark>
            {
                new AttractionMark { Id = 1, Name = "Вихрь", AttractionMarkGroup = group },
                new AttractionMark { Id = 2, Name = "ВИХРЕВАЯ", AttractionMarkGroup = group },
                new AttractionMark { Id = 3, Name = "Орбита" }
            };
            Func<string, string, string, long[]> ids = (field, value, type) => marks
                .WhereDynamic(new Dictionary<string, SearchItem> { { field, new SearchItem { Value = value } } }, type == null ? null : new Dictionary<string, string> { { field, type } })
                .Select(x => x.Id).ToArray();

            Assert.Equal(new[] { 1L, 2L }, ids("Name", "вихр", null));
            Assert.Equal(new[] { 1L, 2L }, ids("AttractionMarkGroup.Name", "КАР", "string"));
            Assert.Equal(new[] { 3L }, ids("Id", "3", "number"));
            Assert.Equal(new[] { 1L, 2L, 3L }, ids("Name", " ", null));

            var checkups = new[] { new AttractionTechnicalCheckup { Id = 1, CheckupDate = new DateTime(2026, 5, 1, 23, 0, 0) }, new AttractionTechnicalCheckup { Id = 2, CheckupDate = new DateTime(2026, 5, 2) } };
            Assert.Equal(new[] { 1L }, checkups.WhereDynamic(new Dictionary<string, SearchItem> { { "CheckupDate", new SearchItem { Value = "2026-05-01" } } },
                new Dictionary<string, string> { { "CheckupDate", "date" } }).Select(x => x.Id));

            Assert.Equal(new[] { 3L, 1L, 2L }, marks.OrderDynamic("Name:false").Select(x => x.Id));
            Assert.Equal(new[] { 2L, 1L, 3L }, marks.OrderDynamic(null, "Name:true").Select(x => x.Id));
            Assert.Equal(new[] { 1L, 2L, 3L }, marks.OrderDynamic("", null).Select(x => x.Id));
        }
    }
}
