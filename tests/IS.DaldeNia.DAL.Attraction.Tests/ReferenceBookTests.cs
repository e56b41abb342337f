/*
 * Exercises the reference-book DAOs against a Db filled by the tests themselves: marks and mark
 * groups, origin factories and their links, certificates and centres, suppliers, tenants, owners,
 * institutions, qualifications, installation positions, staff and small dictionaries. Most tests
 * add rows, call Renew, and then compare flattened DAO results through Is and N. Rows creates
 * three records of a type by reflection, with different activity and inspectorate values, so one
 * set of rows can show how each list filters by inspectorate, by activity and by its flags. Dict
 * runs one add, read and delete cycle for each small dictionary DAO. MarkGroups changes the static
 * Current.RegionCode and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;
using static IS.DaldeNia.DAL.Attraction.Tests.Db;

namespace IS.DaldeNia.DAL.Attraction.Tests
{

    // Справочники через DAO, созданные как на страницах.
    public class ReferenceBookTests
    {
        /// <summary>
        /// Root → Kid → Leaf form a three-level group chain. Mark Ma hangs on Leaf, Mb on Root and
        /// Mc on Kid. Mc is inactive, and Mz is active but belongs to another, new inspectorate.
        /// </summary>
        [Fact]
        public void Marks()
        {
            using (var db = new Db())
            {
                var i7 = db.Inspectorate;
                var root = db.Add(new AttractionMarkGroup { Name = "Root" });
                var kid = db.Add(new AttractionMarkGroup { Name = "Kid", ParentAttractionMarkGroup = root });
                var a = db.Add(new AttractionMark { Name = "Ma", IsActive = true, Inspectorate = i7, DocumentNumber = "D1",
                    AttractionMarkGroup = new AttractionMarkGroup { Name = "Leaf", ParentAttractionMarkGroup = kid },
                    AttractionDocumentType = new AttractionDocumentType { Name = "Doc" }, AttractionRiskGroup = new AttractionRiskGroup { Name = "R2" } });
                var b = db.Add(new AttractionMark { Name = "Mb", IsActive = true, Inspectorate = i7, AttractionMarkGroup = root });
                var c = db.Add(new AttractionMark { Name = "Mc", Inspectorate = i7, AttractionMarkGroup = kid });
                db.Add(new AttractionMark { Name = "Mz", IsActive = true, Inspectorate = new Inspectorate(), AttractionMarkGroup = kid });
                // f is Ma's factory. g is a nameless factory of Mc, used after the merge to see
                // which mark it ends up under.
                var f = db.Add(new AttractionMarkOriginFactory { AttractionMark = a, AttractionOriginFactory = new AttractionOriginFactory { Name = "Fa" } }).AttractionOriginFactory;
                var g = db.Add(new AttractionMarkOriginFactory { AttractionMark = c, AttractionOriginFactory = new AttractionOriginFactory() }).AttractionOriginFactory;
                // One attraction uses Mc, so Mc's AttractionCount is 1 and the merge below has to
                // move it.
                db.Add(new Core.Data.Attraction { AttractionMark = c });

                // Renew makes the DAO read stored rows instead of the objects built above.
                var dao = new AttractionMarkWebDAO(db.Renew());
                var v = dao.Get(a.Id);
                var t = new AttractionMarkGroupDAO(db.UnitOfWork).GetById(root.Id);
                // Expected values: factory f resolves to Ma. The view of a gives Mark Leaf, type
                // Doc, risk R2, inspectorate code 7, number D1 and 0 attractions, while Mc counts
                // 1. Mz is found with i7.Id even though it sits in another inspectorate, while Mc
                // with inspectorate 9 gives null, printed as empty.
                Is("Ma|Ma|Leaf|Doc|R2|7|D1|0|1|Ma|Mz|", N(dao.Get(f)), v.Name, v.Mark, v.AttractionDocumentTypeText, v.AttractionRiskGroupText, v.InspectorateCodeText,
                    v.DocumentNumber, v.AttractionCount, dao.Get(c.Id).AttractionCount, dao.GetById(a.Id).Name, dao.GetMarkByNameAndInspectorate("Mz", i7.Id).Name,
                    dao.GetMarkByNameAndInspectorate("Mc", 9)?.Name);
                // With group t = Root, the i7 list shows Ma, Mb and Mc by their Mark texts Leaf,
                // Root and Kid. The null-inspectorate call with both flags true gives only Mz.
                // GetByIds reports the counts 0 and 1 for a and c.
                Is("Leaf,Root,Kid|Mz|0,1", N(dao.Get(i7, t, false, false, false), "Mark"), N(dao.Get(null, null, true, true, false)),
                    N(dao.GetByIds(new List<long> { a.Id, c.Id }), "AttractionCount"));
                // start - номер страницы: Skip(1 * 2) из Mc, Mb, Ma.
                Is("Ma|1|Ma|3", N(dao.GetWithPaging(i7, null, false, false, false, 0, 9, "F", null, null, null, null, out var n)), n,
                    N(dao.GetWithPaging(i7, null, false, false, false, 1, 2, null, Search("Name", "m"), null, null, "Name:false", out var m)), m);

                // Объединение - в новой единице работы, как со страницы после GetByIds.
                new AttractionMarkWebDAO(db.Renew()).ConcatMarks(new List<long> { a.Id, b.Id, c.Id }, a.Id);
                dao = new AttractionMarkWebDAO(db.Renew());
                // After the merge into a, Mc's factory g and Mc's attraction both point to Ma, and
                // with the third flag true the list under Root holds only Ma.
                Is("Ma|Ma|Ma", N(dao.Get(g)), db.UnitOfWork.DbSet<Core.Data.Attraction>().Single().AttractionMark.Name, N(dao.Get(i7, t, true, false, false)));
                dao.DeactivateAndCommit(a.Id);
                // Once a is deactivated, the same call without a group returns nothing for i7.
                Assert.Empty(dao.Get(i7, null, true, false, false));
            }
        }

        [Fact]
        public void PageSearchInCyrillic_IgnoresCase()
        {
            using (var db = new Db())
            {
                // Register creates mark Вихрь in the seeded inspectorate.
                var mark = db.Register(DateTime.Today).Attraction.AttractionMark;
                db.Add(new AttractionMarkOriginFactory { AttractionMark = mark, AttractionOriginFactory = new AttractionOriginFactory { Name = "Завод аттракционов" } });
                var dao = new AttractionMarkWebDAO(db.Renew());
                const string name = "AttractionOriginFactory.Name";
                // The word завод appears only in the factory name added above, yet the lowercase
                // text finds the mark, and вих finds Вихрь. In the factory link list, the
                // uppercase ЗАВОД matches Завод аттракционов.
                Is("Вихрь|1|Завод аттракционов", N(dao.GetWithPaging(db.Inspectorate, null, false, false, false, 0, 9, "завод", Search("Name", "вих"), null, null, null, out var n)), n,
                    N(new AttractionMarkOriginFactoryWebDAO(db.UnitOfWork).Get(mark, Search(name, "ЗАВОД"), null, null), name));
            }
        }

        [Fact]
        public void MarkGroups()
        {
            // RegionCode is static, so its value is saved here and put back in finally for the
            // tests that follow.
            var region = Current.RegionCode;
            try
            {
                using (var db = new Db())
                {
                    // Old is a root at level 0 with child Kid. Msk carries IsForMoscow. New
                    // carries IsNew and GroupLevel 3.
                    var old = db.Add(new AttractionMarkGroup { Name = "Old", GroupLevel = 0 });
                    db.Add(new AttractionMarkGroup { Name = "Kid", ParentAttractionMarkGroup = old });
                    db.Add(new AttractionMarkGroup { Name = "Msk", IsForMoscow = true });
                    db.Add(new AttractionMarkGroup { Name = "New", IsNew = true, GroupLevel = 3 });
                    var dao = new AttractionMarkGroupWebDAO(db.Renew());
                    Current.RegionCode = 77;
                    // The results below are the ones for 77, with Msk left out. The lists for 50
                    // that follow include Msk, so the 50 set inside Task.Run does not reach this
                    // test's thread.
                    Task.Run(() => Current.RegionCode = 50).Wait(); // запрос другого пользователя
                    // ParentId prints as empty for Old and as 1 for Kid.
                    Is("Old,Kid|,1|Old,Kid", N(dao.GetAttractionMarkGroupTree()), N(dao.GetAttractionMarkGroupTree(), "ParentId"), N(dao.GetAll()));
                    Current.RegionCode = 50;
                    // Under 50, GetAll adds Msk. Group 1 has the child Kid, the parent lookup for
                    // 2 gives Old, and the maximum nesting level is 3, New's GroupLevel, although
                    // New is missing from GetAll.
                    Is("Old,Kid,Msk|Kid|Old|3", N(dao.GetAll()), N(dao.GetByIdWithChildren(1).ChildAttractionMarkGroup), dao.GetParentByMarkId(2).Name, dao.GetMaxNestingLevel());

                    // RegionOption 242 with value "1" switches both the tree and GetAll to the
                    // IsNew groups. The new unit after Add lets the DAO read it.
                    db.Add(new RegionOption { Id = 242, ValueData = "1" });
                    dao = new AttractionMarkGroupWebDAO(db.Renew());
                    Is("New|New", N(dao.GetAttractionMarkGroupTree()), N(dao.GetAll()));
                }
            }
            finally
            {
                Current.RegionCode = region;
            }
        }

        [Fact]
        public void OriginFactories()
        {
            using (var db = new Db())
            {
                var i7 = db.Inspectorate;
                // F1 is active and F2 inactive, both in inspectorate 7. F0 is active and sits in
                // an inspectorate with code 0.
                Rows<AttractionOriginFactory>(db, "F");
                var dao = new AttractionOriginFactoryWebDAO(db.Renew());
                // With both flags false all three are listed. The third argument true narrows the
                // list to F0, and the second to i7's F1 and F2. A null inspectorate gives F0
                // alone, and the active list drops F2.
                Is("F1,F2,F0|F0|F1,F2|F0|F1,F0|F0", N(dao.Get(i7, false, false)), N(dao.Get(i7, false, true)), N(dao.Get(i7, true, false)), N(dao.Get(null, true, false)),
                    N(dao.GetActiveOriginFactory(i7, false, false)), dao.GetMarkByNameAndInspectorate("F0", i7.Id).Name);
                // Search f with Name descending orders the rows F2, F1, F0, and start 1 with size
                // 1 gives F1 with count 3. The active page holds F0 and F1, with count 2.
                Is("F1|3|F0,F1|2", N(dao.GetWithPaging(i7, false, false, Search("Name", "f"), null, "Name:false", 1, 1, out var n)), n,
                    N(dao.GetActiveWithPaging(i7, false, false, null, null, null, 0, 9, out var m)), m);
                // Id 1 is F1, so after it is deactivated only F0 stays active.
                dao.DeactivateAndCommit(1);
                Is("F0", N(dao.GetActiveOriginFactory(i7, false, false)));
            }
        }

        [Fact]
        public void MarkFactoryLinks()
        {
            using (var db = new Db())
            {
                var m = db.Add(new AttractionMark());
                // The WA link and the WA factory both get Id 1. WB and PC become factories 2 and
                // 3.
                db.Add(new AttractionMarkOriginFactory { AttractionMark = m, AttractionOriginFactory = new AttractionOriginFactory { Name = "WA" }, IsDefault = true });
                db.Add(new AttractionOriginFactory { Name = "WB" });
                db.Add(new AttractionOriginFactory { Name = "PC" });
                var dao = new AttractionMarkOriginFactoryWebDAO(db.Renew());
                // Factory 2 is added twice, yet the list below holds it once, so the second add of
                // an existing link is expected to change nothing.
                foreach (var f in new[] { 2, 2, 3 })
                    dao.AddAttractionOriginFactoryToMark(m, new AttractionMarkOriginFactory { AttractionOriginFactory = new AttractionOriginFactory { Id = f } });
                var l = dao.Get(m);
                const string name = "AttractionOriginFactory.Name";
                // Search w with Name descending gives WB, WA. Exists is true for factory 3 and
                // false for a factory without an Id. Link 1 belongs to WA, and the link of factory
                // 2 to m has Id 2. For mark 9 there is no link, printed as empty.
                Is("WA,WB,PC|WB,WA|True|False|WA|2|", N(l, name), N(dao.Get(m, Search(name, "w"), null, name + ":false"), name), dao.Exists(m, new AttractionOriginFactory { Id = 3 }),
                    dao.Exists(m, new AttractionOriginFactory()), dao.GetById(1).AttractionOriginFactory.Name, dao.GetOnAttractionOriginFactoryAndAttractionMark(2, m.Id).Id,
                    dao.GetOnAttractionOriginFactoryAndAttractionMark(2, 9));

                // The entity overload is followed by an explicit SaveChanges. Afterwards only WB
                // is the default, so WA's earlier flag has been cleared.
                dao.SetDefault(l[1], m);
                db.UnitOfWork.SaveChanges();
                Is("False,True,False", N(dao.Get(m), "IsDefault"));
                // The overload taking Ids has no SaveChanges after it here, and the next read
                // already shows PC as the only default.
                dao.SetDefault(3, m.Id);
                Is("False,False,True", N(dao.Get(m), "IsDefault"));
            }
        }

        [Fact]
        public void CertificatesAndCentres()
        {
            using (var db = new Db())
            {
                var i7 = db.Inspectorate;
                var f = db.Add(new AttractionOriginFactory());
                // The init callback runs after Rows has set the defaults, so all three
                // certificates belong to factory f.
                Rows<AttractionCertificate>(db, "C", x => x.AttractionOriginFactory = f);
                Rows<AttractionCertificateCenter>(db, "CC");
                var dao = new AttractionCertificateWebDAO(db.Renew());
                // All three are listed for f, and with true only the active C1 and C0. The Id
                // overload returns C1, C0, the two active rows in Name:false order. C0 is found by
                // name for i7.Id although it sits in another inspectorate.
                Is("C1,C2,C0|C1,C0|C1,C0|C0", N(dao.GetCertificateByFactory(f)), N(dao.GetCertificateByFactory(f, true)),
                    N(dao.GetCertificateByFactory(f.Id, "Name:false", Search("Name", "c"), null, "Name:true")), dao.GetByNameAndInspectorate("C0", i7.Id).Name);
                Is("C1,C2|C0|C0|C1", N(dao.Get(i7, false, false)), N(dao.Get(i7, false, true)), N(dao.Get(null, true, false)), N(dao.GetActive(i7, true, false)));
                // Id 1 is C1, so C0 is left as the only active certificate of f.
                dao.DeactivateAndCommit(1);
                Is("C0", N(dao.GetCertificateByFactory(f, true)));

                var cd = new AttractionCertificateCenterWebDAO(db.UnitOfWork);
                // For centres, start 1 with limit 5 over CC2, CC1 in descending order returns CC1.
                // One row is skipped, so start counts rows here, and the count is 2. The active
                // page with search c gives CC1 with count 1.
                Is("CC1,CC2|CC1|CC0|CC1|2|CC1|1", N(cd.Get(i7, false, false)), N(cd.GetActive(i7, false, false)), N(cd.Get(null, true, false)),
                    N(cd.GetWithPaging(i7, false, false, null, null, "Name:false", 1, 5, out var n)), n,
                    N(cd.GetActiveWithPaging(i7, false, false, Search("Name", "c"), null, null, 0, 5, out var k)), k);
            }
        }

        [Fact]
        public void CertificateLinks()
        {
            using (var db = new Db())
            {
                // The link's mark and factory are both new objects, stored by the same Add.
                var mof = db.Add(new AttractionMarkOriginFactory { AttractionMark = new AttractionMark(), AttractionOriginFactory = new AttractionOriginFactory() });
                Rows<AttractionCertificate>(db, "C");
                var dao = new AttractionMarkOriginFactoryCertificateWebDAO(db.Renew());
                // Certificate 1 is added twice. Certificate 2 is the inactive C2 from Rows.
                foreach (var c in new[] { 1, 1, 2, 3 })
                    dao.AddCertificateToMarkOriginFactoryCertificate(new AttractionCertificate { Id = c },
                        new AttractionMarkOriginFactoryCertificate { AttractionMarkOriginFactory = mof });
                var l = dao.Get(mof);
                const string name = "AttractionCertificate.Name";
                // Get lists C1 and C0 and leaves out the inactive C2, although Exists reports a
                // link to certificate 2. A certificate without an Id has no link. Link 1 belongs
                // to C1, and CheckNotInUse(1) is true while no attraction uses it.
                Is("C1,C0|C0,C1|True|False|1|C1|True", N(l, name), N(dao.Get(mof, name + ":true", Search(name, "c"), null, null), name),
                    dao.Exists(new AttractionCertificate { Id = 2 }, mof), dao.Exists(new AttractionCertificate(), mof), dao.GetOnMarkOriginFactoryAndCertificate(mof.Id, 1).Id,
                    dao.GetById(1).AttractionCertificate.Name, dao.CheckNotInUse(1));
                // Once an attraction refers to link l[0], CheckNotInUse(1) turns false.
                db.Add(new Core.Data.Attraction { AttractionMarkOriginFactoryCertificate = l[0] });
                Assert.False(dao.CheckNotInUse(1));
            }
        }

        [Fact]
        public void InspectorateReferenceBooks()
        {
            using (var db = new Db())
            {
                var i7 = db.Inspectorate;
                Rows<AttractionSupplier>(db, "S");
                Rows<Tenant>(db, "T");
                // These three calls pass no prefix, so their Name, where the type has one, is just
                // "1", "2" or "0". The rows are compared by Id below.
                Rows<AttractionOwner>(db);
                Rows<Institution>(db);
                Rows<Qualification>(db);
                var u = db.Renew();
                var sd = new AttractionSupplierDAO(u);
                // For suppliers, the i7 list holds S1 and S2, and with the second flag true only
                // the active S1. The null-inspectorate list gives S0. A select query gives S1, and
                // a main query gives S0.
                Is("S1,S2|S1|S0|S2|S1|S0", N(sd.Get(i7, false)), N(sd.Get(i7, true, true)), N(sd.Get(null, true)), sd.GetByName("S2").Name,
                    N(sd.GetAll(new AttractionSupplierQueryParam { inspectorate_Id = i7.Id, IsSelect = true })), N(sd.GetAll(new AttractionSupplierQueryParam { IsMain = true })));
                var td = new TenantWebDAO(u);
                // For tenants, search t with Name descending orders the rows T2, T1, and start 1
                // with size 1 gives T1 with count 2. The active page has T1 with count 1.
                Is("T1,T2|T0|T2|T1|2|T1|1", N(td.Get(i7, false)), N(td.Get(null, true)), td.GetByName("T2").Name,
                    N(td.GetWithPaging(i7, false, Search("Name", "t"), null, "Name:false", 1, 1, out var n)), n,
                    N(td.GetActiveWithPaging(i7, false, null, null, null, 0, 5, out var k)), k);

                // У владельцев IsSelect снимает отбор по активности.
                var od = new AttractionOwnerDAO(u);
                var id = new InstitutionDAO(u);
                var qd = new QualificationDAO(u);
                // Owners under IsSelect return Ids 1 and 2, including the inactive one.
                // Institutions list 1 and 2 for i7, 1 when active and 3 for a null inspectorate.
                // Qualifications under IsSelect return only 1.
                Is("1,2|3|1,2|1,2|1|3|1,2|3|1", N(od.GetQuery(i7, false), "Id"), N(od.GetQuery(null, true, true), "Id"),
                    N(od.GetAll(new AttractionOwnerQueryParam { inspectorate_Id = i7.Id, IsMain = false, IsSelect = true }), "Id"),
                    N(id.Get(i7, false), "Id"), N(id.GetActive(i7, true), "Id"), N(id.Get(null, true), "Id"), N(id.GetAll(new InstitutionQueryParam { inspectorate_Id = i7.Id }), "Id"),
                    N(qd.Get(null, true), "Id"), N(qd.GetAll(new AttractionQualificationQueryParam { inspectorate_Id = i7.Id, IsSelect = true }), "Id"));

                // In each of the five books, Id 1 is the only active row of inspectorate 7.
                sd.DeactivateAndCommit(1);
                td.DeactivateAndCommit(1);
                od.DeactivateAndCommit(1);
                id.DeactivateAndCommit(1);
                qd.DeactivateAndCommit(1);
                // All five active lists come back empty.
                Is("||||", N(sd.GetActive(i7, false)), N(td.GetActive(i7, false)), N(od.GetQuery(i7, false, true), "Id"), N(id.GetActive(i7, false), "Id"),
                    N(qd.GetActive(i7, false), "Id"));
            }
        }

        [Fact]
        public void InstallationPositions()
        {
            using (var db = new Db())
            {
                var i7 = db.Inspectorate;
                // P1 at A1 is active and P2 at A2 inactive, both in inspectorate 7. P0 at A0 is
                // active in an inspectorate with code 0.
                Rows<AttractionInstallationPosition>(db, "P");
                db.Add(new AttractionInstallationPositionType());
                var dao = new AttractionInstallationPositionWebDAO(db.Renew());
                // The address lookup A0 finds P0. The single stored position type gets Id 1.
                Is("P1,P2|P1|P0|P2|P0|1", N(dao.Get(i7, false)), N(dao.GetActive(i7, true)), N(dao.Get(null, true)), dao.GetByName("P2").Name, dao.GetByAddress("A0").Name,
                    N(new AttractionInstallationPositionTypeDAO(db.UnitOfWork).GetAll(), "Id"));

                // Ожидание: InspectorateCode|IsActive|count|Name:Id; search - текст SQL после WHERE.
                var view = new AttractionInstallationPositionViewWebDAO(db.UnitOfWork);
                void View(string expected, Inspectorate i, bool main, int limit, int page, string sort, string search, bool active)
                {
                    var r = view.GetWithPaging(i, main, limit, page, sort, search, active, out var n);
                    Is(expected, N(r, "InspectorateCode"), N(r, "IsActive"), n, string.Join(",", r.Select(x => x.Name + ":" + x.Id)));
                }
                // The raw SQL condition keeps A1 and A2, and Name descending puts P2 before P1.
                View("7,7|False,True|2|P2:2,P1:1", i7, false, 9, 1, "Name:false", " AND Address IN ('A1', 'A2')", false);
                // Sorting IsActive descending puts the active P1 first.
                View("7,7|True,False|2|P1:1,P2:2", i7, false, 9, 1, "IsActive:false", null, false);
                // With limit 1, page 2 skips one row of P1, P2 and returns P2. The count stays 2.
                View("7|False|2|P2:2", i7, true, 1, 2, "IsActive:false", null, false);
                // The last argument true keeps only the active rows, so the count is 1.
                View("7|True|1|P1:1", i7, false, 9, 1, "IsActive:true", null, true);
                // A null inspectorate with the main flag and the IsActive = 1 condition returns
                // P0, whose inspectorate code is 0.
                View("0|True|1|P0:3", null, true, 9, 1, "IsActive:true", " AND IsActive = 1", false);
                // Id 1 is P1, the only active position of i7.
                dao.DeactivateAndCommit(1);
                Assert.Empty(dao.GetActive(i7, false));
            }
        }

        [Fact]
        public void StaffAndEducation()
        {
            using (var db = new Db())
            {
                var p = db.Person.Id;
                var bob = db.Add(new AttractionPersonal { Name = "Bob", Person = db.Person });
                db.Add(new AttractionPersonal { Name = "Ann", Person = db.Person });
                // Eve belongs to another person, so the per-person lists below leave her out.
                db.Add(new AttractionPersonal { Name = "Eve", Person = new Person() });
                db.Add(new AttractionEducation { CertificateNumber = "N2", AttractionPersonal = bob });
                db.Add(new AttractionEducation { CertificateNumber = "N1", AttractionPersonal = bob });
                var pd = new AttractionPersonalWebDAO(db.Renew());
                var ed = new AttractionEducationWebDAO(db.UnitOfWork);
                const string number = "CertificateNumber";
                // Bob and Ann come back in the order they were added, and b leaves Bob. Both DAOs
                // list Bob's certificates as N2, N1. The search-and-sort overload with no sort
                // returns N1, N2 instead.
                Is("Bob,Ann|Bob|N2,N1|N2,N1|N1,N2", N(pd.GetAttractionPersonalByPersonId(p)), N(pd.GetAttractionPersonalByPersonIdWithSearchAndSort(p, Search("Name", "b"), null, "Name:false")),
                    N(pd.GetAttractionEducationsByAttractionPersonId(bob.Id), number), N(ed.GetAttractionEducationsByAttractionPersonId(bob.Id), number),
                    N(ed.GetAttractionEducationsByAttractionPersonIdWithSearchAndSort(bob.Id, null, Search(number, "n"), null), number));
            }
        }

        [Fact]
        public void SmallDictionaries()
        {
            using (var db = new Db())
            {
                var u = db.UnitOfWork;
                // dynamic lets the runtime infer T in Dict from each DAO's own entity type, so one
                // loop covers nine dictionaries of different types. They all share unit u without
                // a Renew.
                foreach (dynamic d in new object[] { new AttractionCheckupResultDAO(u), new AttractionDocumentTypeDAO(u), new AttractionSuspensionReasonDAO(u),
                    new ExaminationOpinionDAO(u), new ExaminationTypeDAO(u), new AttractionRiskGroupDAO(u), new DesignedLifeTimeUnitTypeDAO(u),
                    new AttractionDeregistrationReasonDAO(u), new PotentialBiomechanicalRiskTypeDAO(u) })
                    Dict(u, d);

                db.Add(new AttractionDeregistrationReason { Name = "R" });
                db.Add(new PotentialBiomechanicalRiskType { Code = "B", Title = "Tb" });
                db.Add(new PotentialBiomechanicalRiskType { Code = "A", Title = "Ta" });
                var rd = new AttractionDeregistrationReasonDAO(db.Renew());
                var dao = new PotentialBiomechanicalRiskTypeDAO(db.UnitOfWork);
                // The Dict pass above already used Id 1 in this table and deleted it, so B gets Id
                // 2 and A gets Id 3. GetById(2) therefore gives B, while GetAll lists A before B.
                // An unknown name, Id 9 and a null Id each give null, printed as empty.
                Is("R||A,B|B|||Ta|B", rd.GetByName("R").Name, rd.GetByName("X"), N(dao.GetAll(), "Code"), dao.GetById(2).Code, dao.GetById(9), dao.GetById((long?)null),
                    dao.GetByCode("A").Title, dao.GetByTitle("Tb").Code);
            }
        }

        /// <summary>
        /// Assumes the table starts empty and that its first row gets Id 1. Assert.Same checks that
        /// GetAll and GetById, read through the same unit without a Renew, return the very instance
        /// that was added. After DeleteAndCommit both must find nothing.
        /// </summary>
        private static void Dict<T>(UnitOfWorkBase u, AbstractDAO<T> dao) where T : class, new()
        {
            var e = dao.Add(new T());
            u.SaveChanges();
            Assert.Same(e, Assert.Single(dao.GetAll()));
            Assert.Same(e, dao.GetById(1));
            dao.DeleteAndCommit(1);
            Assert.Empty(dao.GetAll());
            Assert.Null(dao.GetById(1));
        }

        // Записи 1 (активна), 2 инспекции 7 и 3 (активна) с кодом инспекции 0; Name prefix1/2/0.
        private static List<T> Rows<T>(Db db, string prefix = null, Action<T> init = null) where T : class, new()
        {
            // Each entity is saved before the next one is built, so in a fresh table the tests
            // treat them as Ids 1, 2 and 3. For i = 3, i % 3 gives suffix 0.
            return Enumerable.Range(1, 3).Select(i =>
            {
                var e = new T();
                var values = new (string, object)[] { ("Name", prefix + i % 3), ("Address", "A" + i % 3), ("IsActive", i != 2), ("Inspectorate", i < 3 ? db.Inspectorate : new Inspectorate()) };
                foreach (var (p, value) in values)
                    typeof(T).GetProperty(p)?.SetValue(e, value);
                init?.Invoke(e);
                return db.Add(e);
            }).ToList();
        }
    }
}
