/*
 * Data access for attraction operations. It loads one operation with its related records, lists an
 * attraction's history by merging operations with deregistrations and suspensions, and refreshes
 * cached plate (GRZ) and certificate (SVR) fields before saving. It also deletes change, renewal
 * and registration operations behind guard checks. Save runs three cache updates in a fixed order
 * and then hands off to the base SaveWithDelegate. Each delete method runs all its checks first,
 * then removes the GIS GMP charge reference, then calls DeleteAndCommit. Other DAOs are created
 * inline on the same _unitOfWork, so everything they touch shares one context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Attraction.Views;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
	/// <summary>
	/// Repository for AttractionOperation built on AbstractOperationDAO. It adds
	/// attraction-specific queries, cache refreshing and deletion rules.
	/// </summary>
	public class AttractionOperationDAO : AbstractOperationDAO<AttractionOperation>, IAttractionOperationDAO
	{
		public AttractionOperationDAO(UnitOfWorkBase context) : base(context)
		{
		}

		/// <summary>
		/// Single throws when no row has this id, so callers get an exception rather than null for
		/// a missing operation.
		/// </summary>
		public override AttractionOperation GetById(long id)
		{
			AttractionOperation operation = DbSet.Include(x => x.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup)
												.Include(x => x.Attraction.AttractionTechnicalCheckup)
												.Include(x => x.OperationType)
												.Include(x => x.Tenant)
												.Include(x => x.AttractionOwner)
												.Include(x => x.AttractionInstallationPosition)
												.Include(x => x.AttractionSupplier)
												.Include(x => x.Attraction.DesignatedLifeTimeUnitType)
												.Include(x => x.Examination)
												.Include(x => x.Inspector).Single(x => x.Id == id);
			// The results of these four calls are discarded, so they matter only for what they
			// load into the shared unit of work. Person_Id.Value throws if the operation has no
			// person.
			new PersonDAO(_unitOfWork).GetById(operation.Person_Id.Value);
			new OperationSpecialDocumentDAO(_unitOfWork).Load(id);
			new PaidActionDAO(_unitOfWork).Load(id);
			new SubmittedDocumentDAO(_unitOfWork).Load(id);
			return operation;
		}

		/// <summary>
		/// Returns both regular and deregistration operations of one attraction as the common base
		/// type. Each date bound is inclusive, and a null bound is not applied: with beginDate null
		/// and endDate set, only the upper limit filters. Both sources are materialised before the
		/// in-memory Union.
		/// </summary>
		public List<Platform.Core.Data.Operation> GetAttractionOperations(long attraction_Id, DateTime? beginDate = null, DateTime? endDate = null)
		{
			return DbSet.Include(x => x.OperationType).Include(x => x.Inspector).Where(x => x.Attraction.Id == attraction_Id && (beginDate == null || x.OperationDate >= beginDate) && (endDate == null || x.OperationDate <= endDate)).AsEnumerable<Platform.Core.Data.Operation>().Union(_unitOfWork.DbSet<AttractionDeregistrationOperation>().Include(x => x.OperationType).Include(x => x.Inspector).Where(x => x.Attraction.Id == attraction_Id && (beginDate == null || x.OperationDate >= beginDate) && (endDate == null || x.OperationDate <= endDate)).AsEnumerable<Platform.Core.Data.Operation>()).ToList();
		}

		/// <summary>
		/// Returns null when no operation has this work number. Only Id, AttractionOperation_Id,
		/// mark name and parent group name are filled in the projection.
		/// </summary>
		public AttractionOperationViewIssueCertificate GetAttractionOperationByWorkNumber(string WorkNumber)
		{
			return DbSet.Where(x => x.WorkNumber == WorkNumber).Include(x => x.Child).Include(x => x.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup).Select(p => new AttractionOperationViewIssueCertificate
			{
				Id = p.Attraction.Id,
				AttractionOperation_Id = p.Id,
				AttractionMarkName = p.Attraction.AttractionMark.Name,
				AttractionType = p.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup.Name
			}).FirstOrDefault();
		}

		/// <summary>
		/// Builds the history view from three sources merged in memory after AsEnumerable: regular
		/// operations, deregistrations and suspensions. The combined list is sorted by
		/// OperationDate, ascending.
		/// </summary>
		public List<AttractionOperationViewIssueCertificate> GetAttractionOperationViewByAttractionId(long? attraction_Id)
		{
			List<AttractionOperationViewIssueCertificate> operations = null;

			try
			{
				// GRZ and SVR come from the first attached special document of each type. The ?.
				// operators leave them null when no such document exists. OperationType_Id.Value
				// and OperationDate.Value throw for rows where those are null.
				operations = DbSet.Where(x => x.Attraction.Id == attraction_Id).Include(x => x.OperationType).Include(x => x.Inspector.Inspectorate)
								  .Include(x => x.OperationSpecialDocument.Select(z => z.SpecialDocument.SpecialDocumentBlock))
								  .Include(x => x.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup).Include(x => x.Person)
								  .Include(x => x.AttractionInstallationPosition).AsEnumerable().Select(p => new AttractionOperationViewIssueCertificate
								  {
									  Id = p.Attraction.Id,
									  AttractionOperation_Id = p.Id,
									  AttractionGrz = p.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.GrzAttraction).FirstOrDefault()?.SpecialDocument?.SerieNumber,
									  AttractionMarkName = p.Attraction.AttractionMark.Name,
									  AttractionType =
										  p.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup.Name,
									  AttractionSubType = p.Attraction.AttractionMark.AttractionMarkGroup.Name,
									  AttractionSvr = p.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.Drat).FirstOrDefault()?.SpecialDocument?.SerieNumber,
									  InspectorateName = p.Inspector.Inspectorate.Name,
									  OperationType_Id = p.OperationType_Id.Value,
									  OperationTypeName =
										  p.OperationType.Name,
									  PersonName = p.Person.InitialsName,
									  Placement =
										  p.AttractionInstallationPosition.Address,
									  OperationDate = p.OperationDate.Value,
									  CustomSvrSerieNumber = p.CustomSvrSerieNumber
								  }).Union(_unitOfWork.DbSet<AttractionDeregistrationOperation>().Include(x => x.OperationType)
													  .Include(x => x.Inspector.Inspectorate).Where(x => x.Attraction.Id == attraction_Id)
													  .Include(x => x.Person).AsEnumerable<AttractionDeregistrationOperation>().Select(x =>
														  new AttractionOperationViewIssueCertificate
														  {
															  Id = x.Attraction.Id,
															  AttractionOperation_Id = null,
															  AttractionGrz = string.Empty,
															  AttractionMarkName = string.Empty,
															  AttractionType = string.Empty,
															  AttractionSubType = string.Empty,
															  AttractionSvr = string.Empty,
															  InspectorateName = x.Inspector.Inspectorate.Name,
															  OperationType_Id = x.OperationType_Id.Value,
															  OperationTypeName = x.OperationType.Name,
															  PersonName = x.Person.InitialsName,
															  OperationDate = x.OperationDate.Value,
															  CustomSvrSerieNumber = string.Empty
														  })).Union(_unitOfWork.DbSet<AttractionSuspension>()
																			   .Include(x => x.Inspector.Inspectorate)
																			   .Where(x => x.Attraction_Id == attraction_Id)
					 .AsEnumerable()
					 .Select(x => new AttractionOperationViewIssueCertificate
					 {
						 Id = x.Attraction_Id.Value,
						 OperationTypeName = "Приостановка регистрации",
						 InspectorateName = x.Inspector.Inspectorate.Name,
						 OperationDate = x.DateSuspension.Value
					 })).OrderBy(x => x.OperationDate).ToList();
			}
			catch (Exception ex)
			{
				// The original exception is not attached as inner exception; only the text from
				// ExceptionHelper.GetFullMessage is carried.
				throw new Exception(ExceptionHelper.GetFullMessage(ex));
			}

			return operations;
		}

		/// <summary>
		/// Writes the cached GRZ, SVR and LastDateEdit fields onto operation.Attraction, using
		/// whichever operation is newer: the attraction's active one or the one being saved.
		/// </summary>
		public void UpdateCacheAttraction(AttractionOperation operation)
		{
			try
			{
				AttractionOperation latestOperation = null;

				// A positive Attraction_Id means the attraction already exists, so its active
				// operation is compared with the incoming one. Otherwise the incoming operation is
				// used directly.
				if (operation.Attraction_Id > 0)
				{
					AttractionOperation lastOperation = GetActiveOperation(operation.Attraction);
					// The comparison is strict, so on equal dates the incoming operation wins.
					latestOperation = lastOperation.OperationDate > operation.OperationDate ? lastOperation : operation;
				}
				else
				{
					latestOperation = operation;
				}

				OperationSpecialDocument specialDocumentGrz = latestOperation?.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.GrzAttraction).FirstOrDefault();
				// The cache is only rewritten when the document and its block are both present.
				// Otherwise the previous GRZ values on the attraction stay unchanged.
				if (specialDocumentGrz != null && specialDocumentGrz.HasSpecialDocument && specialDocumentGrz.SpecialDocument != null && specialDocumentGrz.SpecialDocument.SpecialDocumentBlock != null)
				{
					operation.Attraction.GrzIssueDate = latestOperation.OperationDate;
					operation.Attraction.GrzNumber = specialDocumentGrz.SpecialDocument.Number;
					operation.Attraction.GrzRegion = specialDocumentGrz.SpecialDocument.SpecialDocumentBlock.Serie;
					// The region is joined to the number padded to four digits, so region "AB"
					// with number 7 gives "AB 0007".
					operation.Attraction.Grz = $"{operation.Attraction.GrzRegion} {operation.Attraction.GrzNumber:d4}";
				}

				OperationSpecialDocument specialDocumentSvr = latestOperation?.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.Drat).FirstOrDefault();
				if (specialDocumentSvr != null && specialDocumentSvr.HasSpecialDocument && specialDocumentSvr.SpecialDocument != null && specialDocumentSvr.SpecialDocument.SpecialDocumentBlock != null)
				{
					operation.Attraction.SvrIssueDate = latestOperation.OperationDate;
					operation.Attraction.SvrNumber = specialDocumentSvr.SpecialDocument.Number;
					operation.Attraction.SvrSerie = specialDocumentSvr.SpecialDocument.SpecialDocumentBlock.Serie;
					// Same pattern with six-digit padding: serie "X" and number 42 give "X
					// 000042".
					operation.Attraction.Svr = $"{operation.Attraction.SvrSerie} {operation.Attraction.SvrNumber:d6}";
				}
				else if (!string.IsNullOrWhiteSpace(latestOperation.CustomSvrSerieNumber))
				{
					operation.Attraction.SvrIssueDate = latestOperation.OperationDate;
					operation.Attraction.SvrNumber = null;
					operation.Attraction.SvrSerie = null;
					operation.Attraction.Svr = latestOperation.CustomSvrSerieNumber;
				}
				else if (operation.OperationType_Id == 94 && !string.IsNullOrWhiteSpace(latestOperation.AttractionSvr))
				{
					operation.Attraction.SvrIssueDate = latestOperation.OperationDate;
					operation.Attraction.SvrNumber = null;
					operation.Attraction.SvrSerie = null;
					operation.Attraction.Svr = latestOperation.AttractionSvr;
				}

				// LastDateEdit is set in every case that reaches here, even when no GRZ or SVR
				// branch applied.
				operation.Attraction.LastDateEdit = latestOperation.OperationDate;
			}
			catch (Exception ex)
			{
				throw new Exception("Ошибка при обновлении кэша аттракциона", ex);
			}
		}

		/// <summary>
		/// Copies the GRZ and SVR serie-number text onto the operation itself. Because Save calls
		/// UpdateCacheAttraction first, that method sees the values held before this refresh.
		/// </summary>
		public void UpdateCacheAttractionOperation(AttractionOperation operation)
		{
			try
			{
				var specialDocumentGrz = operation.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.GrzAttraction).FirstOrDefault();
				if (specialDocumentGrz != null && specialDocumentGrz.SpecialDocument != null)
				{
					// For type id 94 the stored AttractionGrz and AttractionSvr are left as they
					// are. UpdateCacheAttraction's type 94 branch reads that AttractionSvr value.
					if (!(operation.OperationType_Id == 94))
					{
						operation.AttractionGrz = specialDocumentGrz.SpecialDocument.SerieNumber;
					}
				}

				var specialDocumentSvr = operation.OperationSpecialDocument.Where(x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.Drat).FirstOrDefault();
				if (specialDocumentSvr != null && specialDocumentSvr.SpecialDocument != null)
				{
					if (!(operation.OperationType_Id == 94))
					{
						operation.AttractionSvr = specialDocumentSvr.SpecialDocument.SerieNumber;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Ошибка при обновлении кэша операции аттракциона", ex);
			}
		}

		/// <summary>
		/// Only for an already saved operation (Id &gt; 0) of type id 1 or 94, the risk id is
		/// copied to every other operation of the same attraction. The change is made on the loaded
		/// entities and nothing is saved here.
		/// </summary>
		public void UpdatePotentialBiomechRisk(AttractionOperation operation)
		{
			if (operation.Id > 0)
			{
				if (operation.OperationType_Id == 1 || operation.OperationType_Id == 94)
				{
					GetChildOperationsByAttractionRegistration(operation).ForEach(x =>
					{
						x.PotentialBiomechanicalRisk_Id = operation.PotentialBiomechanicalRisk_Id;
					});
				}
			}
		}

		/// <summary>
		/// Forwards to Save with change tracking enabled.
		/// </summary>
		public void SaveAttractionRegistrationOperation(AttractionOperation operation, long inspector_Id, long inspectorate_Id,
			int workplaceCode, bool isEdit, out string errorMessage, long personNumber, long? paymentDocument_Id, long? charge_Id,
			long? oldCharge_Id)
		{
			Save(operation, inspector_Id, isEdit, out errorMessage, personNumber, paymentDocument_Id, charge_Id,
				oldCharge_Id, true);
		}

		/// <summary>
		/// Order matters: both cache updates and the risk propagation must change the entities
		/// before SaveWithDelegate persists them.
		/// </summary>
		public override void Save(AttractionOperation operation, long inspector_Id, bool isEdit, out string errorMessage,
			long personNumber, long? paymentDocument_Id, long? charge_Id, long? oldCharge_Id, bool isTrackerEnabled = true)
		{
			UpdateCacheAttraction(operation);
			UpdateCacheAttractionOperation(operation);
			UpdatePotentialBiomechRisk(operation);

			SaveWithDelegate(operation, inspector_Id, isEdit, out errorMessage, personNumber, paymentDocument_Id, charge_Id, oldCharge_Id, null, isTrackerEnabled);
		}

		/// <summary>
		/// Throws ApplicationException on the first dependent record found. The checks are:
		/// checkups linked to this operation, any technical checkup of the attraction, and
		/// suspensions of the attraction.
		/// </summary>
		public void CheckAttractionOperationForDelete(AttractionOperation operation)
		{
			if (_unitOfWork.DbSet<CheckupRegisteredAttractionOperation>().Where(x => x.AttractionOperation.Id == operation.Id).Count() > 0)
				throw new ApplicationException("По машине имеются записи технического осмотра. Удаление операции запрещено.");

			if (operation.Attraction != null)
			{
				if (_unitOfWork.DbSet<AttractionTechnicalCheckup>().Where(x => x.Attraction_Id == operation.Attraction.Id).Count() > 0)
					throw new ApplicationException("По машине имеются записи технического освидетельствования. Удаление операции запрещено.");
			}

			if (operation.Attraction != null)
			{
				// Suspensions whose renewal operation is this one are excluded, so a renewal
				// operation is not blocked by the suspension it closed.
				if (_unitOfWork.DbSet<AttractionSuspension>().Where(x => x.Attraction_Id == operation.Attraction.Id && x.AttractionRenewalOperation_Id != operation.Id).Count() > 0)
					throw new ApplicationException("По машине имеются записи о приостановлении. Удаление операции запрещено.");
			}
		}

		/// <summary>
		/// Refuses deletion while any operation names this one as parent, a deregistration exists,
		/// or constraints exist for the attraction. All checks run before anything is removed.
		/// </summary>
		public void DeleteChangeOperation(AttractionOperation operation)
		{
			if (DbSet.Where(x => x.Parent.Id == operation.Id).Count() > 0)
			{
				throw new ApplicationException("Разрешено удаление только последней операции по аттракциону.");
			}

			if (DbSet.Where(x => x.Parent.Id == operation.Id).Count() > 0)
				throw new ApplicationException("Запрещено удалять операцию регистрации, пока не удалены все операции изменения.");

			//Удаление операции снятия до удаления операции регистрации
			if (_unitOfWork.DbSet<AttractionDeregistrationOperation>().Where(x => x.Attraction.Id == operation.Attraction.Id).Any())
				throw new ApplicationException("Запрещено удалять операцию регистрации, пока не удалена операция снятия.");

			//При операции регистрации все возможные ограничения снимаются, а значит мы удаляем операцию не зная, существует ли ограничение.
			if (_unitOfWork.DbSet<AttractionConstraint>().Where(x => x.Attraction.Id == operation.Attraction.Id).Any())
				throw new ApplicationException("По аттракциону имеются ограничения. Удаление операции запрещено.");

			// The charge reference is removed before DeleteAndCommit, after every check has
			// passed.
			CheckAttractionOperationForDelete(operation);
			DeleteGISGMPChargeReference(operation.Id);
			DeleteAndCommit(operation.Id);
		}

		/// <summary>
		/// Like a change deletion, but it is also refused while the attraction has an open
		/// suspension, meaning one with no renewal operation.
		/// </summary>
		public void DeleteRenewalOperation(AttractionOperation operation)
		{
			if (DbSet.Where(x => x.Parent.Id == operation.Id).Count() > 0)
			{
				throw new ApplicationException("Разрешено удаление только последней операции по аттракциону.");
			}

			//Удаление операции снятия до удаления операции регистрации
			if (_unitOfWork.DbSet<AttractionDeregistrationOperation>().Where(x => x.Attraction.Id == operation.Attraction.Id).Any())
				throw new ApplicationException("Запрещено удалять операцию регистрации, пока не удалена операция снятия.");

			if (_unitOfWork.DbSet<AttractionSuspension>().Where(x => x.Attraction_Id == operation.Attraction.Id && x.AttractionRenewalOperation_Id == null).Any())
				throw new ApplicationException("Запрещено удалять операцию возобновления регистрации, пока есть активное приостановление регистрации.");

			CheckAttractionOperationForDelete(operation);
			DeleteGISGMPChargeReference(operation.Id);

			// The suspension that this renewal closed is unlinked before the delete, so it no
			// longer points at the removed operation and becomes open again.
			AttractionSuspension suspension = new AttractionSuspensionDAO(_unitOfWork).GetByRenewalOperationId(operation.Id);
			if (suspension.AttractionRenewalOperation_Id == operation.Id)
			{
				suspension.AttractionRenewalOperation_Id = null;
				suspension.AttractionRenewalOperation = null;
			}

			DeleteAndCommit(operation.Id);
		}

		/// <summary>
		/// Deleting a registration also deletes the attraction itself, but only when no child
		/// operations, deregistration or constraints remain.
		/// </summary>
		public void DeleteRegistrationOperation(AttractionOperation operation)
		{
			if (DbSet.Where(x => x.Parent.Id == operation.Id).Count() > 0)
			{
				throw new ApplicationException("Запрещено удалять операцию регистрации, пока не удалены все операции изменения.");
			}

			//Удаление операции снятия до удаления операции регистрации
			if (_unitOfWork.DbSet<AttractionDeregistrationOperation>().Where(x => x.Attraction.Id == operation.Attraction.Id).Any())
				throw new ApplicationException("Запрещено удалять операцию регистрации, пока не удалена операция снятия.");

			//При операции регистрации все возможные ограничения снимаются, а значит мы удаляем операцию не зная, существует ли ограничение.
			if (_unitOfWork.DbSet<AttractionConstraint>().Where(x => x.Attraction.Id == operation.Attraction.Id).Any())
				throw new ApplicationException("По аттракциону имеются ограничения. Удаление операции запрещено.");

			CheckAttractionOperationForDelete(operation);
			DeleteGISGMPChargeReference(operation.Id);

			// The attraction is deleted before DeleteAndCommit, so both removals are committed
			// together.
			new AttractionDAO(_unitOfWork).Delete(operation.Attraction.Id);
			DeleteAndCommit(operation.Id);
		}

		/// <summary>
		/// Calls the SQL table function with the inspectorate id (which may be null), the year
		/// taken from date, and the full date as separate arguments.
		/// </summary>
		public List<ReportAttractionCheckupByOwner> AttractionCheckupByOwnerOnYear(long? inspectorate_id, DateTime date)
		{
			List<ReportAttractionCheckupByOwner> collection = _unitOfWork.ExecuteQuery<ReportAttractionCheckupByOwner>(
				"SELECT * FROM fnReportAttractionCheckupByOwnerOnYear({0},{1},{2})", inspectorate_id, date.Year, date)
																		   .ToList();
			return collection;
		}

		/// <summary>
		/// SingleOrDefault returns null when no statement matches and throws if several do. Paid
		/// actions are loaded only for a found operation.
		/// </summary>
		public AttractionOperation GetByEPGUStatementId(string EPGUStatement_Id)
		{
			var item = DbSetView.Where(x => x.EPGUStatement_Id == EPGUStatement_Id).SingleOrDefault();

			if (item != null)
			{
				new PaidActionDAO(_unitOfWork).Load(item.Id);
			}

			return item;
		}

		/// <summary>
		/// Returns every operation of the same attraction except the given one, queried through
		/// DbSetView.
		/// </summary>
		public List<AttractionOperation> GetChildOperationsByAttractionRegistration(AttractionOperation operation)
		{
			var sql = from t1 in DbSetView
					  where t1.Attraction.Id == operation.Attraction.Id && t1.Id != operation.Id
					  select t1;

			return sql.ToList();
		}
	}
}
