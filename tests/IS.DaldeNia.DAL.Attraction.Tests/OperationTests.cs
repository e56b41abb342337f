using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    /// <summary>
    /// Операции: регистрация и изменения, удаление, снятие, приостановление, ограничения, проверки, справки.
    /// </summary>
    public class OperationTests
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        private static AttractionOperation Change(Db db, AttractionOperation parent, int days, long type = 2, string customSvr = null, string svr = null)
        {
            var op = new AttractionOperation
            {
                Attraction = parent.Attraction, Attraction_Id = parent.Attraction.Id, Parent = parent, OperationDate = Day.AddDays(days),
                OperationType_Id = (db.UnitOfWork.DbSet<OperationType>().Find(type) ?? db.Add(new OperationType { Id = type, Name = "Изм" + type })).Id,
                CustomSvrSerieNumber = customSvr, AttractionSvr = svr, AttractionInstallationPosition = parent.AttractionInstallationPosition
            };
            string error;
            new AttractionOperationDAO(db.UnitOfWork).Save(op, db.Inspector.Id, false, out error, 1001, null, null, null);
            return op;
        }

        private static System.Data.Entity.DbSet<Platform.Core.Data.Operation> Operations(Db db)
        {
            return db.UnitOfWork.DbSet<Platform.Core.Data.Operation>();
        }

        private static void Refused(Action delete, string message)
        {
            Assert.Contains(message, Assert.Throws<ApplicationException>(delete).Message);
        }

        private static Dictionary<string, SearchItem> Search(string field, string value)
        {
            return new Dictionary<string, SearchItem> { { field, new SearchItem { Value = value } } };
        }

        [Fact]
        public void Save_CachesGrzSvrOfLatest_CustomType94Risk()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var a = reg.Attraction;
                Assert.Equal(new object[] { "77 0015", Day, "АТ 000042", Day, "77 15", "АТ 42" }, new object[] { a.Grz, a.GrzIssueDate, a.Svr, a.LastDateEdit, reg.AttractionGrz, reg.AttractionSvr });
                var custom = Change(db, reg, 1, customSvr: "С-7");
                Assert.Equal(new object[] { "С-7", null, Day.AddDays(1) }, new object[] { a.Svr, a.SvrNumber, a.SvrIssueDate });
                Change(db, custom, 2, 94, svr: "Д-94");
                Change(db, reg, -5, 94, svr: "старое");
                Assert.Equal("Д-94", new AttractionDAO(db.Renew()).GetById(a.Id).Svr);

                var risk = db.Add(new PotentialBiomechanicalRiskType { Code = "1" });
                var dao = new AttractionOperationDAO(db.UnitOfWork);
                var edited = dao.GetById(reg.Id);
                edited.PotentialBiomechanicalRisk_Id = risk.Id;
                string error;
                dao.Save(edited, db.Inspector.Id, true, out error, 1001, null, null, null);
                Assert.Equal(new long?[] { risk.Id, risk.Id, risk.Id }, new AttractionOperationDAO(db.Renew()).GetChildOperationsByAttractionRegistration(reg).Select(x => x.PotentialBiomechanicalRisk_Id));
            }
        }

        [Fact]
        public void SaveWithDelegate_PersonCharges_Handler()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var dao = new OperationDAO(db.UnitOfWork);
                var op = new CheckupRegisteredAttractionOperation { AttractionOperation = reg, OperationDate = Day };
                string error;
                dao.Save(op, db.Inspector.Id, false, out error, 999, 3, 5, null);
                Assert.Equal(new object[] { "Не найдено лицо с номером 999.", 0L }, new object[] { error, op.Id });

                dao.Save(op, db.Inspector.Id, false, out error, 1001, 3, 5, null);
                Func<long?[]> charges = () => db.UnitOfWork.DbSet<GISGMPChargeReference>().Select(x => x.Charge_Id).ToArray();
                Assert.Equal(new object[] { "", db.Person.Id, db.Inspector.Id, 5L }, new object[] { error, op.Person_Id, op.Inspector.Id, charges().Single() });
                op.OperationDate = Day.AddDays(1);
                var handled = false;
                new HandlerDAO(db.UnitOfWork).Save(op, db.Inspector.Id, 6, 5, () => handled = true);
                Assert.Equal(new object[] { true, 6L, Day.AddDays(1) }, new object[] { handled, charges().Single(), new CheckupRegisteredAttractionOperationDAO(db.Renew()).GetById(op.Id).OperationDate });

                new CheckupRegisteredAttractionOperationDAO(db.UnitOfWork).DeleteAndCommit(op.Id);
                Assert.Empty(charges());
            }
        }

        private class HandlerDAO : OperationDAO
        {
            public HandlerDAO(UnitOfWorkBase context) : base(context) { }

            public void Save(Platform.Core.Data.Operation op, long inspector, long charge, long oldCharge, Platform.Common.Delegates.SimpleEventHandler handler)
            {
                string error;
                SaveWithDelegate(op, inspector, true, out error, 1001, null, charge, oldCharge, handler, true);
            }
        }

        [Fact]
        public void GetByIdOperationsHistory_WithDeregistrationAndSuspension()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day, "W7");
                var change = Change(db, reg, 2);
                reg.PaidAction.Add(new PaidAction());
                reg.SubmittedDocument.Add(new SubmittedDocument());
                reg.EPGUStatement_Id = "E1";
                db.UnitOfWork.SaveChanges();
                var reason = new AttractionDeregistrationReasonDAO(db.UnitOfWork).Add(new AttractionDeregistrationReason { Name = "Списан" });
                var dereg = db.Add(new AttractionDeregistrationOperation { Attraction = reg.Attraction, AttractionDeregistrationReason = reason, OperationDate = Day.AddDays(9),
                    OperationType = new OperationType { Id = 3, Name = "Снятие" }, Inspector = db.Inspector, Person = db.Person, EPGUStatement_Id = "D1" });
                db.Add(new AttractionSuspension { Attraction_Id = reg.Attraction.Id, DateSuspension = Day.AddDays(5), Inspector = db.Inspector });
                var id = reg.Attraction.Id;

                var dao = new AttractionOperationWebDAO(db.Renew());
                Assert.Equal(new[] { reg.Id, change.Id, dereg.Id }, dao.GetAttractionOperations(id).Select(x => x.Id).OrderBy(x => x));
                Assert.Equal(new[] { change.Id }, dao.GetAttractionOperations(id, Day.AddDays(1), Day.AddDays(3)).Select(x => x.Id));
                Assert.Equal(new[] { dereg.Id, change.Id, reg.Id }, dao.GetAttractionOperationsWithSearchAndSort(id, null, null, null).Select(x => x.Id));
                Assert.Equal(new[] { dereg.Id }, dao.GetAttractionOperationsWithSearchAndSort(id, Search("OperationType.Name", "Снят"), null, "OperationDate:true").Select(x => x.Id));

                var history = dao.GetAttractionOperationViewByAttractionId(id);
                var first = history[0];
                Assert.Equal(new[] { "Регистрация", "Изм2", "Приостановка регистрации", "Снятие" }, history.Select(x => x.OperationTypeName));
                Assert.Equal(new object[] { reg.Id, "77 15", "АТ 42", "Карусели", "Цепные", "Инспекция 7", "Парк", "Вал, 9" }, new object[] { first.AttractionOperation_Id, first.AttractionGrz,
                    first.AttractionSvr, first.AttractionType, first.AttractionSubType, first.InspectorateName, first.PersonName, first.Placement });
                var byNumber = dao.GetAttractionOperationByWorkNumber("W7");
                Assert.Equal(new object[] { id, reg.Id, "Вихрь", "Карусели", 2, db.Inspectorate.Id, null }, new object[] { byNumber.Id, byNumber.AttractionOperation_Id, byNumber.AttractionMarkName,
                    byNumber.AttractionType, dao.GetCountOperationForCurrentAttraction(id), dao.GetFirstInspectorateIdOperationForCurrentAttraction(id), dao.GetFirstInspectorateIdOperationForCurrentAttraction(id + 1) });

                var deregDao = new AttractionDeregistrationOperationDAO(db.UnitOfWork);
                var d = deregDao.GetById(dereg.Id);
                Assert.Equal(new object[] { "Списан", "Вихрь", db.Inspector.Id, dereg.Id, null, reason.Id }, new object[] { d.AttractionDeregistrationReason.Name, d.Attraction.AttractionMark.Name,
                    d.Inspector.Id, deregDao.GetByEPGUStatementId("D1").Id, deregDao.GetByEPGUStatementId("D2"), new AttractionDeregistrationReasonDAO(db.UnitOfWork).GetByName("Списан").Id });
                foreach (var web in new[] { false, true })
                {
                    var uow = db.Renew();
                    uow.Configuration.LazyLoadingEnabled = false;
                    var op = web ? new AttractionOperationWebDAO(uow).GetById(reg.Id) : new AttractionOperationDAO(uow).GetById(reg.Id);
                    Assert.Equal(new object[] { web ? null : (long?)1001, 2, "77", 1, 1, "Карусели" }, new object[] { op.Person?.Number, op.OperationSpecialDocument.Count,
                        op.OperationSpecialDocument.First().SpecialDocument.SpecialDocumentBlock.Serie, op.PaidAction.Count, op.SubmittedDocument.Count,
                        op.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup.Name });
                }
                Assert.Equal(new object[] { reg.Id, null }, new object[] { new AttractionOperationDAO(db.Renew()).GetByEPGUStatementId("E1").Id, new AttractionOperationDAO(db.UnitOfWork).GetByEPGUStatementId("E2") });
            }
        }

        [Fact]
        public void Deletes_RefuseWhileDependentRecordsExist()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var change = Change(db, reg, 1);
                var dao = new AttractionOperationDAO(db.UnitOfWork);
                Refused(() => dao.DeleteRegistrationOperation(reg), "пока не удалены все операции изменения");
                Refused(() => dao.DeleteChangeOperation(reg), "только последней операции");
                Refused(() => dao.DeleteRenewalOperation(reg), "только последней операции");
                var checkup = db.Add(new CheckupRegisteredAttractionOperation { AttractionOperation = change, OperationDate = Day });
                Refused(() => dao.DeleteChangeOperation(change), "записи технического осмотра");
                Operations(db).Remove(checkup);
                var technical = db.Add(new AttractionTechnicalCheckup { Attraction_Id = reg.Attraction.Id });
                Refused(() => dao.CheckAttractionOperationForDelete(change), "записи технического освидетельствования");
                db.UnitOfWork.DbSet<AttractionTechnicalCheckup>().Remove(technical);
                var suspension = db.Add(new AttractionSuspension { Attraction_Id = reg.Attraction.Id, DateSuspension = Day });
                Refused(() => dao.DeleteRenewalOperation(change), "есть активное приостановление");
                suspension.AttractionRenewalOperation = change;
                var constraint = db.Add(new AttractionConstraint { Attraction = reg.Attraction });
                Refused(() => dao.DeleteChangeOperation(change), "имеются ограничения");
                db.UnitOfWork.DbSet<AttractionConstraint>().Remove(constraint);
                var dereg = db.Add(new AttractionDeregistrationOperation { Attraction = reg.Attraction, OperationDate = Day });
                Refused(() => dao.DeleteChangeOperation(change), "не удалена операция снятия");
                Operations(db).Remove(dereg);
                db.UnitOfWork.SaveChanges();

                dao.DeleteRenewalOperation(change);
                Assert.Null(suspension.AttractionRenewalOperation_Id);
                dao = new AttractionOperationDAO(db.Renew());
                Refused(() => dao.DeleteRegistrationOperation(dao.GetById(reg.Id)), "записи о приостановлении");
                new AttractionSuspensionDAO(db.UnitOfWork).DeleteAndCommit(suspension.Id);
                dao.DeleteRegistrationOperation(dao.GetById(reg.Id));
                Assert.Empty(db.Renew().DbSet<Core.Data.Attraction>());
            }
        }

        [Fact]
        public void SuspensionsConstraintsCheckups_ByAttraction()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var id = reg.Attraction.Id;
                var renewed = db.Add(new AttractionSuspension { Attraction_Id = id, DateSuspension = Day, Inspector = db.Inspector, AttractionRenewalOperation = reg });
                var active = db.Add(new AttractionSuspension { Attraction_Id = id, DateSuspension = Day, Inspector = db.Inspector });
                var other = db.Add(new Inspectorate { Code = 8 });
                var first = db.Add(new AttractionConstraint { Attraction = reg.Attraction, ConstraintReason = "Арест",
                    AttractionConstraintRemoval = { new AttractionConstraintRemoval { Inspectorate = other }, new AttractionConstraintRemoval { Inspectorate = db.Inspectorate } } });
                var second = db.Add(new AttractionConstraint { Attraction = reg.Attraction, ConstraintReason = "Залог", AttractionConstraintRemoval = { new AttractionConstraintRemoval { Inspectorate = other } } });
                db.Add(new AttractionTechnicalCheckup { Attraction_Id = id, CheckupDate = Day.AddDays(3), Inspector = db.Inspector });
                db.Add(new AttractionTechnicalCheckup { Attraction_Id = id, CheckupDate = Day, Inspector = db.Inspector });
                db.Add(new Examination { AttractionOperation = reg, ExaminationDate = Day });
                db.Add(new Examination { AttractionOperation = reg, ExaminationDate = Day.AddDays(4) });
                var uow = db.Renew();

                var suspensions = new AttractionSuspensionDAO(uow);
                Assert.Equal(new object[] { 2, active.Id, renewed.Id, "Инспекция 7", 2 }, new object[] { suspensions.Get(id).Count, suspensions.GetByAttractionId(id).Id,
                    suspensions.GetByRenewalOperationId(reg.Id).Id, suspensions.GetByRenewalOperationId(reg.Id).Inspector.Inspectorate.Name,
                    suspensions.GetAll(new AttractionSuspensionQueryParam { AttractionId = id }).Count });
                Assert.Equal("param не является типом AttractionSuspensionQueryParam.", Assert.Throws<Exception>(() => suspensions.GetAll(new BaseQueryParam())).Message);

                var current = Current.Inspectorate_Id;
                try
                {
                    Current.Inspectorate_Id = db.Inspectorate.Id;
                    var constraints = new AttractionConstraintWebDAO(uow).GetWithSortAndSearch(id, null, null, null);
                    Assert.Equal(new object[] { second.Id, first.Id, db.Inspectorate.Id, other.Id, db.Inspectorate.Id }, new object[] { constraints[0].Id, constraints[1].Id,
                        AttractionConstraintDAO.GetCurrentRemoval(constraints[1]).Inspectorate_Id, AttractionConstraintDAO.GetCurrentRemoval(constraints[0]).Inspectorate_Id, constraints[0].CurrentInspectorate_Id });
                    Assert.Equal(first.Id, new AttractionConstraintWebDAO(uow).GetWithSortAndSearch(id, "ConstraintReason:true", Search("ConstraintReason", "арест"), null).Single().Id);
                }
                finally
                {
                    Current.Inspectorate_Id = current;
                }

                Assert.Equal(new[] { Day, Day.AddDays(3) }, new AttractionTechnicalCheckupWebDAO(uow).GetWithSearchAndSort(id, null, null, null).Select(x => x.CheckupDate.Value));
                Assert.Equal(new[] { Day.AddDays(4), Day }, new ExaminationWebDAO(uow).GetExaminationsByAttractionOperationIDWithSortAndSearch(reg.Id, null, null, null).Select(x => x.ExaminationDate.Value));
            }
        }

        [Fact]
        public void CheckupsReferences_InTransaction_ByPersonAndStatement()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var checkup = db.Add(new CheckupRegisteredAttractionOperation { AttractionOperation = reg, OperationDate = Day.AddDays(1), Person = db.Person, Inspector = db.Inspector,
                    OperationSpecialDocument = { Db.Document(5, "ТО", 7) }, AttractionCheckupResult = new AttractionCheckupResult() });
                var other = new AttractionCheckupOtherInspectorate { AttractionMark = reg.Attraction.AttractionMark, OperationDate = Day };
                string error;
                new AttractionCheckupOtherInspectorateDAO(db.UnitOfWork).SaveAttractionCheckupOtherInspectorateOperation(other, db.Inspector.Id, 0, false, out error, 1001, 3, 7, null);
                var issue = db.Add(new AttractionIssueReferenceOperation { AttractionOperation = reg, OperationDate = Day, EPGUStatement_Id = "R1", PaidAction = { new PaidAction() } });
                var uow = db.Renew();

                int count;
                var rows = new AttractionCheckupOtherInspectorateViewWebDAO(uow).GetWithSearchAndSort(1001, out count, null, null, null);
                Assert.Equal(new object[] { "", "Вихрь", 1001L, 1, "Вихрь", 0 }, new object[] { error, new AttractionCheckupOtherInspectorateDAO(uow).GetById(other.Id).AttractionMark.Name,
                    other.Person.Number, count, rows.Single().AttractionName, new AttractionCheckupOtherInspectorateViewDAO(uow).Get(1002).Count });

                var checkupDao = new CheckupRegisteredAttractionOperationDAO(uow);
                Assert.Equal(reg.Id, checkupDao.GetById(checkup.Id).AttractionOperation.Id);
                Assert.Equal("ТО", checkupDao.GetByAttractionId(reg.Attraction.Id).Single().OperationSpecialDocument.Single().SpecialDocument.SpecialDocumentBlock.Serie);
                var view = new AttractionCheckupOperationViewDAO(uow);
                var seen = view.Get(0, "АТ 000042", 1001).Single();
                Assert.Equal(new object[] { reg.Attraction.Id, "ТО", 7, Day.AddDays(1), 0 }, new object[] { seen.Attraction_Id, seen.Serie, seen.Number, seen.CheckupDate, view.Get(0, "нет", 1001).Count });
                Assert.Equal("SELECT * FROM vwAttractionCheckupOperation WHERE PersonNumber = 1001 AND (Serie is not null OR Number is not null) AND CheckupDate BETWEEN ISNULL('20260310 00:00:00', CheckupDate) AND ISNULL(NULL, CheckupDate)",
                    view.GetAllSpecialDocumentByPersonNumberQuery(1001, Day.AddHours(5), null));

                var issueDao = new AttractionIssueReferenceOperationDAO(uow);
                Assert.Equal(new object[] { 1, 2, "Парк", reg.Attraction.Id, null }, new object[] { issueDao.GetById(issue.Id).PaidAction.Count, issue.AttractionOperation.OperationSpecialDocument.Count,
                    issue.AttractionOperation.AttractionInstallationPosition.Name, issueDao.GetAttractionByEPGUStatementId("R1").Id, issueDao.GetAttractionByEPGUStatementId("R2") });

                new AttractionCheckupOtherInspectorateDAO(uow).DeleteAttractionCheckupOtherInspectorateOperation(other);
                checkupDao.DeleteAndCommit(checkup.Id);
                Assert.Empty(db.Renew().DbSet<GISGMPChargeReference>());
                Assert.Equal(new[] { reg.Id, issue.Id }, Operations(db).Select(x => x.Id).OrderBy(x => x));
            }
        }
    }
}
