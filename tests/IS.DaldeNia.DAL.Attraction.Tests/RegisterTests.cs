/*
 * Registers attractions through Db.Register and checks how the register views and their DAOs read
 * them back: paged lists by selection type, lookups by person, operation, attraction and identity,
 * suspension and print lists, query texts, export rows and ODOPM messages. Three builds the common
 * data: three registrations on consecutive days, one of them deregistered later, so each selection
 * type has a known answer. Results are flattened with W, N and Is, and W can sort work numbers
 * when the DAO's order is not what a call checks. Renew is called before the DAO under test, so
 * reads go through a new unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;
using static IS.DaldeNia.DAL.Attraction.Tests.Db;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    // Реестр аттракционов на замене SQL Server.
    public class RegisterTests
    {
        /// <summary>
        /// A fixed date keeps the registration dates and the date literals in the query texts the
        /// same on every run.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        [Fact]
        public void RegisteredOperations_FoundInRegisterView_ByType_Identity_SearchSortAndPage()
        {
            using (var db = new Db())
            {
                var o = Three(db);
                // W1's identity 900 is used further down to find it by identity.
                o[0].Attraction.AttractionIdentity = 900;
                db.UnitOfWork.SaveChanges();
                var dao = new AttractionViewWebDAO(db.Renew());
                int c;
                // Selection type 0 with no deregistration period returns all three rows, and the
                // count is 3.
                var rows = dao.GetWithPaging(null, Day, Day.AddDays(2), null, null, out c, "WorkNumber:false", null, null, 0, 10, 0, null);
                var r = rows[2];
                // rows[2] is W1 in descending order. Its documents from Register show with padded
                // numbers: 15 becomes 0015 and 42 becomes 000042.
                Is("W3,W2,W1|3|1|1|77 0015|АТ 000042|Вихрь|1001|False|True", W(rows), c, r.Operation_Id, r.Attraction_Id, r.IssuedGRZ, r.IssuedDrat, r.AttractionMark,
                    r.PersonNumber, r.IsArchive, r.RegistrationDate == Day);
                // Type 1 leaves out the deregistered W2.
                Is("W1,W3|2", W(dao.GetWithPaging(null, Day, Day.AddDays(2), null, null, out c, "WorkNumber:true", null, null, 0, 10, 1, null)), c);
                // Type 2 with a deregistration period around Day+5 returns W2 alone.
                Is("W2|1", W(dao.GetWithPaging(null, Day, Day.AddDays(2), Day.AddDays(5), Day.AddDays(5), out c, null, null, null, 0, 10, 2, null)), c);
                // A period from Day+6 to Day+9 misses W2's deregistration on Day+5.
                Assert.Empty(dao.GetWithPaging(null, Day, Day.AddDays(2), Day.AddDays(6), Day.AddDays(9), out c, null, null, null, 0, 10, 2, null));
                // Знак или Id аттракциона отменяет прочие условия.
                Assert.Equal("W1", W(dao.GetWithPaging(999, null, null, null, null, out c, null, null, null, 0, 10, 2, 900)));
                // W3's attraction Id in the identity slot also finds W3, since Attraction_Id is
                // matched too.
                Assert.Equal("W3", W(dao.GetWithPaging(999, null, null, null, null, out c, null, null, null, 0, 10, 2, o[2].Attraction.Id)));
                // Счёт - после поиска, до страницы.
                Is("W2|3|W3|1", W(dao.GetWithPaging(null, Day, Day.AddDays(2), null, null, out c, "WorkNumber:true", Search("WorkNumber", "w"), null, 1, 1, 0, null)), c,
                    W(dao.GetWithPaging(null, Day, Day.AddDays(2), null, null, out c, null, Search("WorkNumber", "3"), null, 0, 10, 0, null)), c);
            }
        }

        [Fact]
        public void RegisterDaoPaging_FiltersInspectoratePeriodSearchAndSelection()
        {
            using (var db = new Db())
            {
                var o = Three(db);
                var dao = new AttractionViewWebDAO(db.Renew());
                // The calls below go through the IAbstractWebRegisterDAO interface, so they use
                // its overloads.
                IAbstractWebRegisterDAO<AttractionView> web = dao;
                int c;
                // The list of the Ids of o[1] and o[2] limits the rows to W2 and W3.
                Is("W3,W2|2", W(web.GetWithPaging(db.Inspectorate.Id, Day, Day.AddDays(2), 0, 5, "WorkNumber:false", null, out c, new List<long> { o[1].Id, o[2].Id })), c);
                ITotalCounter t;
                // Day to Day+1 covers W1 and W2, and start 1 skips to W2. The count comes through
                // ITotalCounter.
                Is("W2|2", W(web.GetWithPaging(null, Day, Day.AddDays(1), 1, 5, null, null, out t)), t.Count);
                // The search argument is appended to the query as raw SQL text.
                Is("W2|1", W(web.GetWithPaging(null, null, null, 0, 5, null, " AND WorkNumber = 'W2'", out c)), c);
                Assert.Empty(web.GetWithPaging(db.Inspectorate.Id + 1, null, null, 0, 5, null, null, out c));
                // From Day+1 onward i7 gives W2 and W3. With Code 0, the unknown Id 999 still
                // returns W1 and W2 up to Day+1. With Code 5 the same Id returns nothing.
                Is("W2,W3|W1,W2", W(dao.Get(db.Inspectorate, Day.AddDays(1), null)), W(dao.Get(new Inspectorate { Id = 999, Code = 0 }, null, Day.AddDays(1))));
                Assert.Empty(dao.Get(new Inspectorate { Id = 999, Code = 5 }, null, null));
            }
        }

        [Fact]
        public void SuspensionLists_TakeActiveUnsuspendedExpired()
        {
            var old = new DateTime(2020, 1, 10);
            using (var db = new Db())
            {
                // A, B, C and E were registered in 2020, so their DateEndRegistration a year later
                // has passed. D, registered today, has not expired.
                var o = new[] { db.Register(old, "A"), db.Register(old, "B"), db.Register(old, "C"), db.Register(DateTime.Today, "D"), db.Register(old, "E") };
                // B is suspended and C is deregistered, which leaves A and E as the rows expected
                // in the suspension lists.
                db.Add(new AttractionSuspension { Attraction_Id = o[1].Attraction.Id, DateSuspension = old.AddDays(30), Inspector = db.Inspector });
                Deregister(db, o[2], old.AddDays(40));
                var dao = new AttractionViewWebDAO(db.Renew());
                int c;
                // Descending order of A and E puts E first, page 0 of size 1 returns it, and the
                // count is 2.
                Is("E|2", W(dao.GetWithPagingForSuspension(db.Inspectorate.Id, out c, "WorkNumber:false", null, 0, 1)), c);
                // The raw condition narrows the page to A. Both GetAttractionToSuspension calls
                // return A and E.
                Is("A|A,E|A,E", W(dao.GetWithPagingForSuspension(null, out c, "WorkNumber:true", " AND WorkNumber = 'A'", 0, 5)), W(dao.GetAttractionToSuspension(db.Inspectorate.Id), true),
                    W(dao.GetAttractionToSuspension(null), true));
                Assert.Empty(dao.GetAttractionToSuspension(db.Inspectorate.Id + 1));
                // With the last flag true the print list leaves out B and D and keeps C. With
                // false it has all five.
                Is("A,C,E|A,B,C,D,E", W(dao.GetRegisterForPrint(null, old, DateTime.Today, null, null, null, null, 0, true), true),
                    W(dao.GetRegisterForPrint(null, old, DateTime.Today, null, null, null, null, 0, false), true));
                // The lowercase e in the field search still finds E.
                Is("E,C,A|E", W(dao.GetRegisterForPrint(null, old, DateTime.Today, null, null, "WorkNumber:false", null, 0, true)),
                    W(dao.GetRegisterForPrint(null, old, DateTime.Today, null, null, null, new Dictionary<string, string> { { "WorkNumber", "e" } }, 0, true)));
            }
        }

        [Fact]
        public void Lookups_ByOperationPersonAttractionIdentity_QueryTexts_AndDelete()
        {
            using (var db = new Db())
            {
                var o = Three(db);
                // W3 becomes a temporary registration, and W2 and W3 share identity 555.
                o[2].IsTempRegistration = true;
                o[1].Attraction.AttractionIdentity = o[2].Attraction.AttractionIdentity = 555;
                db.UnitOfWork.SaveChanges();
                var dao = new AttractionViewDAO(db.Renew());
                var row = dao.GetByAttractionId(o[1].Attraction.Id);
                // Get with false lists only W1 for person 1001: W2 is deregistered and W3
                // temporary, and W3 comes back from GetTempRegistration. Get with true gives W2.
                // Of the two rows with identity 555 only W3 is returned as active, and identity
                // 556 gives null.
                Is("1|W1|W1|W2|W3|W1,W3|2|True|True|W3|", dao.GetByRegistrationOperation_Id(o[0].Id).Attraction_Id, W(dao.Get(1001, false)),
                    W(dao.Get(1001, false, new List<long> { o[0].Id, o[2].Id })), W(dao.Get(1001, true, new List<long> { o[0].Id })), W(dao.GetTempRegistration(1001, false)),
                    W(dao.GetAttractionSearch(Day, Day.AddDays(2), db.Inspectorate.Id, 1, null, null), true), row.Id, row.IsArchive, row.DeregistrationDate == Day.AddDays(5),
                    dao.GetActiveByAttractionIdentity(555).WorkNumber, dao.GetActiveByAttractionIdentity(556));
                object[] p;
                Assert.Equal("SELECT * FROM vwAttraction WHERE Inspectorate_Id = {0} AND TechnicalEndCheckupDate <= {1} AND TechnicalEndCheckupDate > {2} AND IsArchive = {3}",
                    dao.GetQueryAttractionView(new ParamsForQuery { Inspectorate_Id = 5, EndCheckupDate = new DateTime(2026, 3, 4, 5, 6, 7), EndCheckupDateFrom = new DateTime(2026, 1, 2), IsArchive = 0 }, out p));
                // Dates become "yyyyMMdd HH:mm:ss" strings, the inspectorate Id becomes a long,
                // and IsArchive stays an int.
                Assert.Equal(new object[] { 5L, "20260304 05:06:07", "20260102 00:00:00", 0 }, p);
                // With nothing set there is no WHERE clause, and the parameter array is empty.
                Assert.Equal("SELECT * FROM vwAttraction", dao.GetQueryAttractionView(new ParamsForQuery(), out p));
                Assert.Empty(p);

                // Each set field adds a condition in this order. TOP(1) with ORDER BY IsArchive
                // puts active rows first and then the latest operation.
                Assert.Equal("SELECT TOP(1) * FROM vwAttraction WHERE IssuedGRZ = {0} AND WorkNumber = {1} AND AttractionSvr = {2} AND Inspectorate_Id = {3} ORDER BY IsArchive, OperationDate DESC",
                    dao.GetAttractionByGrzOrWorkNumberOrSvrQuery(new ParamsForQueryFindAttraction { Grz = "77", WorkNumber = "W1", Svr = "АТ", Inspectorate_Id = 3 }, out p));
                Assert.Equal(new object[] { "77", "W1", "АТ", 3L }, p);
                // Values are written into the text: a null inspectorate becomes NULL, and the date
                // becomes the end of that day, 23:59:59.
                Assert.Equal("SELECT * FROM fnGetAttraction (NULL, '20260310 23:59:59') WHERE PersonNumber = 1001", dao.GetByPersonNumberQuery(null, 1001, Day));
                Assert.Equal("SELECT * FROM fnGetAttraction (7, NULL) WHERE PersonNumber = 1001", dao.GetByPersonNumberQuery(7, 1001, null));

                // After W3's row is deleted, its registration lookup gives null and only W1 and W2
                // remain in vwAttraction.
                dao.DeleteAndCommit(o[2].Id);
                Assert.Null(new AttractionViewDAO(db.Renew()).GetByRegistrationOperation_Id(o[2].Id));
                Assert.Equal("W1,W2", W(db.UnitOfWork.ExecuteQuery<AttractionView>("SELECT * FROM vwAttraction"), true));
            }
        }

        [Fact]
        public void GetByPerson_MarksSelectedRowsChecked()
        {
            using (var db = new Db())
            {
                var o = new[] { db.Register(Day, "A"), db.Register(Day, "B"), db.Register(Day, "C") };
                var dao = new AttractionViewDAO(db.Renew());
                // Here the Id list does not filter: all three rows come back, with IsChecked true
                // for A and C. Without a list no row is checked.
                Is("A,B,C|True,False,True|False,False,False", W(dao.Get(1001, false, new List<long> { o[0].Id, o[2].Id }), true),
                    N(dao.Get(1001, false, new List<long> { o[0].Id, o[2].Id }).OrderBy(x => x.WorkNumber), "IsChecked"), N(dao.Get(1001, false), "IsChecked"));
            }
        }

        [Fact]
        public void AttractionDao_GetByIdLoadsMarkAndInspectorate_DeleteRemoves()
        {
            using (var db = new Db())
            {
                var a = db.Register(Day).Attraction;
                // This attraction has no mark, registration or documents.
                var bare = db.Add(new Core.Data.Attraction { Inspectorate = db.Inspectorate });
                var dao = new AttractionDAO(db.Renew());
                var x = dao.GetById(a.Id);
                Is("77 0015|Цепные|7|7", x.Grz, x.AttractionMark.AttractionMarkGroup.Name, x.AttractionMark.Inspectorate.Code, x.Inspectorate.Code);
                // Delete is followed by an explicit SaveChanges before the read.
                dao.Delete(bare.Id);
                db.UnitOfWork.SaveChanges();
                // GetById of a removed Id throws InvalidOperationException instead of returning
                // null.
                Assert.Throws<InvalidOperationException>(() => new AttractionDAO(db.Renew()).GetById(bare.Id));
            }
        }

        [Fact]
        public void Export_GetAllAndGetCurrent_ByChangeStamp()
        {
            using (var db = new Db())
            {
                var o = new[] { db.Register(Day), db.Register(Day) };
                var d = Deregister(db, o[0], Day.AddDays(1));
                var dao = new AttractionExportViewDAO(db.Renew());
                // Each attraction appears once with its latest operation: o[1] with its
                // registration and o[0] with the deregistration d. UpdateTimestamp carries that
                // operation's Id, in ascending order.
                Assert.Equal(new[] { o[1].Id, d.Id }, dao.GetAll().Select(x => x.UpdateTimestamp));
                Assert.Equal(new[] { o[1].Attraction.Id, o[0].Attraction.Id }, dao.GetAll().Select(x => x.Attraction_Id));
                // Past o[1]'s stamp only d is left, and past d's stamp nothing is.
                Assert.Equal(new[] { d.Id }, dao.GetCurrent(o[1].Id).Select(x => x.UpdateTimestamp));
                Assert.Empty(dao.GetCurrent(d.Id));
            }
        }

        [Fact]
        public void Odopm_GetForSendByPositionType_MessagesByAttractionAndPaged()
        {
            using (var db = new Db())
            {
                var o = new[] { db.Register(Day), db.Register(Day), db.Register(Day) };
                for (var i = 0; i < 3; i++)
                    o[i].AttractionInstallationPosition.AttractionInstallationPositionType_Id = i + 1;
                db.UnitOfWork.SaveChanges();
                // Messages m[0] and m[2] belong to o[0], and m[1] to o[1]. o[2] has none.
                var m = new[] { o[0], o[1], o[0] }.Select(x => db.Add(new OdopmMessage { Attraction_Id = x.Attraction.Id }).Id).ToArray();
                var uow = db.Renew();
                // Types 1 and 3 are requested, so o[1] with type 2 is left out. Type 7 matches
                // nothing.
                var send = new AttractionForOdopmViewDAO(uow).GetForSend(new List<long> { 1, 3, 7 }).OrderBy(x => x.AttractionInstallationPositionType_Id);
                Is("1,3|" + o[0].Attraction.Id + "," + o[2].Attraction.Id, N(send, "AttractionInstallationPositionType_Id"), N(send, "Attraction_Id"));
                var dao = new OdopmMessageDAO(uow);
                Assert.Equal(m[1], dao.GetByAttractionId(o[1].Attraction.Id).Id);
                Assert.Null(dao.GetByAttractionId(o[2].Attraction.Id));
                int c;
                var search = new Dictionary<string, SearchItem> { { "Attraction_Id", new SearchItem { Value = o[0].Attraction.Id.ToString() } } };
                // The number search on Attraction_Id keeps m[0] and m[2], for a count of 2. Page 1
                // of size 1 in Id descending returns m[2].
                Assert.Equal(new[] { m[2] }, dao.GetAllWithPaging(1, 1, "Id:false", null, search, new Dictionary<string, string> { { "Attraction_Id", "number" } }, out c).Select(x => x.Id));
                Assert.Equal(2, c);
                // Here the sort comes as the second sort argument. Page 2 of size 2 over m[0],
                // m[1], m[2] in ascending order returns m[2], and the count is 3.
                Assert.Equal(new[] { m[2] }, dao.GetAllWithPaging(2, 2, null, "Id:true", null, null, out c).Select(x => x.Id));
                Assert.Equal(3, c);
            }
        }

        // W1, W2, W3 зарегистрированы Day, Day+1, Day+2; W2 снят с учёта Day+5.
        private static AttractionOperation[] Three(Db db)
        {
            // The first call uses Register's default work number W1. In a fresh Db these
            // operations come out as Ids 1 to 3, which the first test checks.
            var o = new[] { db.Register(Day), db.Register(Day.AddDays(1), "W2"), db.Register(Day.AddDays(2), "W3") };
            Deregister(db, o[1], Day.AddDays(5));
            return o;
        }

        private static AttractionDeregistrationOperation Deregister(Db db, AttractionOperation o, DateTime date)
        {
            // The row is stored straight through Db.Add with the seeded inspector and person. The
            // views then show the attraction as archived with this DeregistrationDate.
            return db.Add(new AttractionDeregistrationOperation { Attraction = o.Attraction, OperationDate = date, Inspector = db.Inspector, Person = db.Person });
        }

        /// <summary>
        /// With sort set, the work numbers are ordered so a call can be compared without depending
        /// on the order the DAO returns.
        /// </summary>
        private static string W(IEnumerable<AttractionView> rows, bool sort = false)
        {
            var w = rows.Select(x => x.WorkNumber);
            return string.Join(",", sort ? w.OrderBy(x => x) : w);
        }
    }
}
