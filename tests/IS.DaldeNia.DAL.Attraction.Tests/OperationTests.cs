using System;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;
using static IS.DaldeNia.DAL.Attraction.Tests.Db;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    // Операции: регистрация и изменения, удаление, снятие, приостановление, ограничения, проверки, справки.
    public class OperationTests
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        /// <summary>
        /// The operation type is looked up or added, so each type id is inserted only once. The
        /// error text is not checked here; callers assert on the saved state.
        /// </summary>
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

        /// <summary>
        /// A DAO refusal comes as an ApplicationException. The text is matched as a substring.
        /// </summary>
        private static void Refused(Action delete, string message)
        {
            Assert.Contains(message, Assert.Throws<ApplicationException>(delete).Message);
        }

        [Fact]
        public void Save_CachesGrzAndSvrOfLatestOperation_CustomAndType94Svr_ChildRisk()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var a = reg.Attraction;
                // The operation keeps the documents unpadded ("77 15"). The attraction caches them
                // padded to 4 and 6 digits. Both cached issue dates take the registration date.
                Is("77 0015|АТ 000042|77 15|АТ 42|True", a.Grz, a.Svr, reg.AttractionGrz, reg.AttractionSvr, a.GrzIssueDate == Day && a.LastDateEdit == Day);
                var custom = Change(db, reg, 1, customSvr: "С-7");
                // A custom SVR text replaces Svr as is and clears SvrNumber. The issue date moves
                // to the change date.
                Is("С-7||True", a.Svr, a.SvrNumber, a.SvrIssueDate == Day.AddDays(1));
                Change(db, custom, 2, 94, svr: "Д-94");
                // This type 94 change is saved last but dated 5 days before registration, so its
                // SVR must not win.
                Change(db, reg, -5, 94, svr: "старое");
                // Реестр, как и кэш аттракциона, - по последней по дате операции, а не по последней внесённой.
                var row = new AttractionViewDAO(db.Renew()).GetByRegistrationOperation_Id(reg.Id);
                Is("Д-94|Д-94|True", new AttractionDAO(db.UnitOfWork).GetById(a.Id).Svr, row.AttractionSvr, row.OperationDate == Day.AddDays(2));

                // Risk type 1 set on the registration reaches all three child operations, as the
                // last check shows.
                var risk = db.Add(new PotentialBiomechanicalRiskType { Code = "1" });
                var dao = new AttractionOperationDAO(db.UnitOfWork);
                var edited = dao.GetById(reg.Id);
                edited.PotentialBiomechanicalRisk_Id = risk.Id;
                string error;
                dao.Save(edited, db.Inspector.Id, true, out error, 1001, null, null, null);
                Is("1,1,1", N(new AttractionOperationDAO(db.Renew()).GetChildOperationsByAttractionRegistration(reg), "PotentialBiomechanicalRisk_Id"));
            }
        }

        [Fact]
        public void PostedBackOperation_EditedWithAnotherPerson()
        {
            using (var db = new Db())
            {
                db.Add(new Person { Number = 1002, Name = "Цирк" });
                // The operation type is created inline with id 5.
                var op = db.Add(new AttractionCheckupOtherInspectorate { OperationDate = Day, Person = db.Person, OperationType = new OperationType { Id = 5 } });
                // A detached object with only the posted scalar fields. The save must attach it
                // and take the person from number 1002.
                var posted = new AttractionCheckupOtherInspectorate { Id = op.Id, OperationType_Id = 5, Person_Id = db.Person.Id, OperationDate = Day.AddDays(1) };
                string error;
                new AttractionCheckupOtherInspectorateDAO(db.Renew()).SaveAttractionCheckupOtherInspectorateOperation(posted, db.Inspector.Id, 0, true, out error, 1002, null, null, null);
                var saved = new AttractionCheckupOtherInspectorateDAO(db.Renew()).GetById(op.Id);
                Is("|Цирк|True", error, saved.Person.Name, saved.OperationDate == Day.AddDays(1));
            }
        }

        /// <summary>
        /// This exposes the protected SaveWithDelegate, so a test can pass a new and an old charge
        /// and a handler.
        /// </summary>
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
        public void GetByIdOperationsAndHistory_LoadDocuments_IncludeDeregistrationAndSuspension()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day, "W7");
                var change = Change(db, reg, 2);
                // Paid and submitted documents are added after registration, so GetById has to
                // load them from the database.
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
                // Ids: registration 1, change 2, deregistration 3. The range Day+1..Day+3 holds
                // only the change, at Day+2. With no sort the list comes by id descending. The
                // type-name search finds only the deregistration.
                Is("1,2,3|2|3,2,1|3", N(dao.GetAttractionOperations(id).OrderBy(x => x.Id), "Id"), N(dao.GetAttractionOperations(id, Day.AddDays(1), Day.AddDays(3)), "Id"),
                    N(dao.GetAttractionOperationsWithSearchAndSort(id, null, null, null), "Id"), N(dao.GetAttractionOperationsWithSearchAndSort(id, Search("OperationType.Name", "Снят"), null, "OperationDate:true"), "Id"));

                var history = dao.GetAttractionOperationViewByAttractionId(id);
                var first = history[0];
                // The history also holds the suspension, which is not an operation, placed by date
                // between the change and the deregistration. The parent mark group is the type and
                // the child group is the subtype.
                Is("Регистрация,Изм2,Приостановка регистрации,Снятие|1|77 15|АТ 42|Карусели|Цепные|Инспекция 7|Парк|Вал, 9", N(history, "OperationTypeName"), first.AttractionOperation_Id,
                    first.AttractionGrz, first.AttractionSvr, first.AttractionType, first.AttractionSubType, first.InspectorateName, first.PersonName, first.Placement);
                var byNumber = dao.GetAttractionOperationByWorkNumber("W7");
                // The count of 2 leaves out the deregistration. An unknown attraction id gives
                // null for the first inspectorate.
                Is("1|1|Вихрь|Карусели|2|1|", byNumber.Id, byNumber.AttractionOperation_Id, byNumber.AttractionMarkName, byNumber.AttractionType,
                    dao.GetCountOperationForCurrentAttraction(id), dao.GetFirstInspectorateIdOperationForCurrentAttraction(id), dao.GetFirstInspectorateIdOperationForCurrentAttraction(id + 1));

                var deregDao = new AttractionDeregistrationOperationDAO(db.UnitOfWork);
                var d = deregDao.GetById(dereg.Id);
                Is("Списан|Вихрь|1|3||1", d.AttractionDeregistrationReason.Name, d.Attraction.AttractionMark.Name, d.Inspector.Id, deregDao.GetByEPGUStatementId("D1").Id,
                    deregDao.GetByEPGUStatementId("D2"), new AttractionDeregistrationReasonDAO(db.UnitOfWork).GetByName("Списан").Id);
                // With lazy loading off, both DAOs must load documents, paid and submitted
                // documents and the parent mark group eagerly. The web DAO does not load Person.
                foreach (var web in new[] { false, true })
                {
                    var uow = db.Renew();
                    uow.Configuration.LazyLoadingEnabled = false;
                    var op = web ? new AttractionOperationWebDAO(uow).GetById(reg.Id) : new AttractionOperationDAO(uow).GetById(reg.Id);
                    Is((web ? "" : "1001") + "|2|77|1|1|Карусели", op.Person?.Number, op.OperationSpecialDocument.Count,
                        op.OperationSpecialDocument.First().SpecialDocument.SpecialDocumentBlock.Serie, op.PaidAction.Count, op.SubmittedDocument.Count,
                        op.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup.Name);
                }
                Is("1|", new AttractionOperationDAO(db.Renew()).GetByEPGUStatementId("E1").Id, new AttractionOperationDAO(db.UnitOfWork).GetByEPGUStatementId("E2"));
            }
        }

        [Fact]
        public void DeleteOperations_RefuseWhileDependentRecordsExist()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var change = Change(db, reg, 1);
                var dao = new AttractionOperationDAO(db.UnitOfWork);
                // A registration waits for its changes. Change and renewal deletion accepts only
                // the latest operation, which is not the registration.
                Refused(() => dao.DeleteRegistrationOperation(reg), "пока не удалены все операции изменения");
                Refused(() => dao.DeleteChangeOperation(reg), "только последней операции");
                Refused(() => dao.DeleteRenewalOperation(reg), "только последней операции");
                // Each dependent record blocks deletion in turn. It is removed before the next
                // check. The removals are saved only after the last check.
                var checkup = db.Add(new CheckupRegisteredAttractionOperation { AttractionOperation = change, OperationDate = Day });
                Refused(() => dao.DeleteChangeOperation(change), "записи технического осмотра");
                Operations(db).Remove(checkup);
                var technical = db.Add(new AttractionTechnicalCheckup { Attraction_Id = reg.Attraction.Id });
                Refused(() => dao.CheckAttractionOperationForDelete(change), "записи технического освидетельствования");
                db.UnitOfWork.DbSet<AttractionTechnicalCheckup>().Remove(technical);
                var suspension = db.Add(new AttractionSuspension { Attraction_Id = reg.Attraction.Id, DateSuspension = Day });
                Refused(() => dao.DeleteRenewalOperation(change), "есть активное приостановление");
                // Once linked to the change, the suspension no longer blocks it as active.
                // Deleting the renewal then clears the link.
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
                // Any suspension record still blocks deleting the registration. Once it is gone,
                // deleting the registration removes the attraction too.
                Refused(() => dao.DeleteRegistrationOperation(dao.GetById(reg.Id)), "записи о приостановлении");
                new AttractionSuspensionDAO(db.UnitOfWork).DeleteAndCommit(suspension.Id);
                dao.DeleteRegistrationOperation(dao.GetById(reg.Id));
                Assert.Empty(db.Renew().DbSet<Core.Data.Attraction>());
            }
        }

        [Fact]
        public void SuspensionsConstraintsCheckupsExaminations_ByAttraction()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var id = reg.Attraction.Id;
                // Two suspensions on the same date, and only the first is linked to the
                // registration as its renewal.
                db.Add(new AttractionSuspension { Attraction_Id = id, DateSuspension = Day, Inspector = db.Inspector, AttractionRenewalOperation = reg });
                db.Add(new AttractionSuspension { Attraction_Id = id, DateSuspension = Day, Inspector = db.Inspector });
                var other = db.Add(new Inspectorate { Code = 8 });
                db.Add(new AttractionConstraint { Attraction = reg.Attraction, ConstraintReason = "Арест",
                    AttractionConstraintRemoval = { new AttractionConstraintRemoval { Inspectorate = other }, new AttractionConstraintRemoval { Inspectorate = db.Inspectorate } } });
                db.Add(new AttractionConstraint { Attraction = reg.Attraction, ConstraintReason = "Залог", AttractionConstraintRemoval = { new AttractionConstraintRemoval { Inspectorate = other } } });
                db.Add(new AttractionTechnicalCheckup { Attraction_Id = id, CheckupDate = Day.AddDays(3), Inspector = db.Inspector });
                db.Add(new AttractionTechnicalCheckup { Attraction_Id = id, CheckupDate = Day, Inspector = db.Inspector });
                db.Add(new Examination { AttractionOperation = reg, ExaminationDate = Day });
                db.Add(new Examination { AttractionOperation = reg, ExaminationDate = Day.AddDays(4) });
                var uow = db.Renew();

                var suspensions = new AttractionSuspensionDAO(uow);
                // GetByAttractionId gives suspension 2, the unlinked one, while
                // GetByRenewalOperationId gives suspension 1.
                Is("2|2|1|Инспекция 7|2", suspensions.Get(id).Count, suspensions.GetByAttractionId(id).Id, suspensions.GetByRenewalOperationId(reg.Id).Id,
                    suspensions.GetByRenewalOperationId(reg.Id).Inspector.Inspectorate.Name, suspensions.GetAll(new AttractionSuspensionQueryParam { AttractionId = id }).Count);
                // A parameter of the wrong type throws a plain Exception, not an
                // ApplicationException.
                Assert.Equal("param не является типом AttractionSuspensionQueryParam.", Assert.Throws<Exception>(() => suspensions.GetAll(new BaseQueryParam())).Message);

                // Current.Inspectorate_Id is static, so it is restored in finally even when an
                // assertion fails.
                var current = Current.Inspectorate_Id;
                try
                {
                    Current.Inspectorate_Id = db.Inspectorate.Id;
                    var constraints = new AttractionConstraintWebDAO(uow).GetWithSortAndSearch(id, null, null, null);
                    // Without a sort the newest constraint comes first. The current removal is the
                    // one of the current inspectorate (1) when there is one; otherwise
                    // inspectorate 2's.
                    Is("Залог,Арест|1|2|1,1", N(constraints, "ConstraintReason"), AttractionConstraintDAO.GetCurrentRemoval(constraints[1]).Inspectorate_Id,
                        AttractionConstraintDAO.GetCurrentRemoval(constraints[0]).Inspectorate_Id, N(constraints, "CurrentInspectorate_Id"));
                    Is("Арест", N(new AttractionConstraintWebDAO(uow).GetWithSortAndSearch(id, "ConstraintReason:true", Search("ConstraintReason", "арест"), null), "ConstraintReason"));
                }
                finally
                {
                    Current.Inspectorate_Id = current;
                }

                // Both lists come by id descending, not by date: checkup 2 is dated earlier yet
                // listed first.
                Is("2,1|2,1", N(new AttractionTechnicalCheckupWebDAO(uow).GetWithSearchAndSort(id, null, null, null), "Id"),
                    N(new ExaminationWebDAO(uow).GetExaminationsByAttractionOperationIDWithSortAndSearch(reg.Id, null, null, null), "Id"));
            }
        }

        [Fact]
        public void CheckupsAndReferences_SavedThroughOperationDAO_InTransaction_FindPersonByNumber_KeepChargesInStep()
        {
            using (var db = new Db())
            {
                var reg = db.Register(Day);
                var checkup = new CheckupRegisteredAttractionOperation { AttractionOperation = reg, OperationDate = Day, OperationSpecialDocument = { Db.Document(5, "ТО", 7) } };
                var dao = new OperationDAO(db.UnitOfWork);
                string error;
                // An unknown person number gives this error, and nothing is saved: Id stays 0.
                dao.Save(checkup, db.Inspector.Id, false, out error, 999, 3, 5, null);
                Is("Не найдено лицо с номером 999.|0", error, checkup.Id);
                dao.Save(checkup, db.Inspector.Id, false, out error, 1001, 3, 5, null);
                Func<string> charges = () => N(db.UnitOfWork.DbSet<GISGMPChargeReference>().OrderBy(x => x.Id), "Charge_Id");
                // Charge 5 is stored as a GISGMPChargeReference of the checkup.
                Is("|1|1|5", error, checkup.Person_Id, checkup.Inspector.Id, charges());
                checkup.OperationDate = Day.AddDays(1);
                var handled = false;
                // The handler save swaps the old charge 5 for 6 and calls the handler.
                new HandlerDAO(db.UnitOfWork).Save(checkup, db.Inspector.Id, 6, 5, () => handled = true);
                var other = new AttractionCheckupOtherInspectorate { AttractionMark = reg.Attraction.AttractionMark, OperationDate = Day };
                new AttractionCheckupOtherInspectorateDAO(db.UnitOfWork).SaveAttractionCheckupOtherInspectorateOperation(other, db.Inspector.Id, 0, false, out error, 1001, 3, 7, null);
                var issue = db.Add(new AttractionIssueReferenceOperation { AttractionOperation = reg, OperationDate = Day, EPGUStatement_Id = "R1", PaidAction = { new PaidAction() } });
                Is("True|6,7", handled, charges());
                var uow = db.Renew();

                int count;
                var rows = new AttractionCheckupOtherInspectorateViewWebDAO(uow).GetWithSearchAndSort(1001, out count, null, null, null);
                // count is the total row count. Person 1002 has no checkups from other
                // inspectorates.
                Is("|Вихрь|1001|1|Вихрь|0", error, new AttractionCheckupOtherInspectorateDAO(uow).GetById(other.Id).AttractionMark.Name, other.Person.Number, count,
                    rows.Single().AttractionName, new AttractionCheckupOtherInspectorateViewDAO(uow).Get(1002).Count);

                var checkupDao = new CheckupRegisteredAttractionOperationDAO(uow);
                Is("1|ТО", checkupDao.GetById(checkup.Id).AttractionOperation.Id, N(checkupDao.GetByAttractionId(reg.Attraction.Id).Single().OperationSpecialDocument, "SpecialDocument.SpecialDocumentBlock.Serie"));
                var view = new AttractionCheckupOperationViewDAO(uow);
                // The lookup goes by the padded cached SVR. The date follows the edited checkup,
                // Day+1.
                var seen = view.Get(0, "АТ 000042", 1001).Single();
                Is("1|ТО|7|True|0", seen.Attraction_Id, seen.Serie, seen.Number, seen.CheckupDate == Day.AddDays(1), view.Get(0, "нет", 1001).Count);
                // Dates are embedded as 'yyyyMMdd 00:00:00', cut to the day: Day+5 h gives
                // 00:00:00. A null end becomes NULL, so ISNULL leaves that bound open.
                Assert.Equal("SELECT * FROM vwAttractionCheckupOperation WHERE PersonNumber = 1001 AND (Serie is not null OR Number is not null) AND CheckupDate BETWEEN ISNULL('20260310 00:00:00', CheckupDate) AND ISNULL(NULL, CheckupDate)",
                    view.GetAllSpecialDocumentByPersonNumberQuery(1001, Day.AddHours(5), null));

                var issueDao = new AttractionIssueReferenceOperationDAO(uow);
                Is("1|2|Парк|1|", issueDao.GetById(issue.Id).PaidAction.Count, issue.AttractionOperation.OperationSpecialDocument.Count,
                    issue.AttractionOperation.AttractionInstallationPosition.Name, issueDao.GetAttractionByEPGUStatementId("R1").Id, issueDao.GetAttractionByEPGUStatementId("R2"));

                new AttractionCheckupOtherInspectorateDAO(uow).DeleteAttractionCheckupOtherInspectorateOperation(other);
                checkupDao.DeleteAndCommit(checkup.Id);
                // Deleting both checkups also deletes their charge references.
                Is("", charges());
                // What remains is the registration (1) and the issue reference (4). The checkups
                // were 2 and 3.
                Is("1,4", N(Operations(db).OrderBy(x => x.Id), "Id"));
            }
        }
    }
}
