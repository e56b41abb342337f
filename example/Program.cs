/*
 * Registers one attraction and then reads it back from the register, printing the results to the
 * console. A single connection on a temporary file is shared by two units of work. The first
 * builds the schema, adds reference data (inspectorate, inspector, owner, a two-level mark group
 * tree, mark and factory) and saves it. It then links the factory to the mark and submits a
 * registration operation carrying two special documents. The second unit of work lists today's
 * register rows and the operation history of the first row's attraction. The order is fixed:
 * schema first, reference rows saved before the mark–factory link, registration before any read.
 */
using System;
using System.IO;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Attraction;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using SqlServerStandIn;

// Регистрация аттракциона и чтение его из реестра на замене SQL Server (SQLite во временном файле).
var file = Path.GetTempFileName();
// The connection outlives both units of work below and closes when this block ends, which comes
// before the file is deleted.
using (var connection = SqlServerStandInConnection.Open(file))
{
    using (var unitOfWork = new UnitOfWork(connection))
    {
        // Runs before any entity is added, so every insert below depends on it. The script path is
        // built from the application's base directory, not the working directory.
        SqlServerStandInConnection.CreateDatabase(unitOfWork, Path.Combine(AppContext.BaseDirectory, "Database", "Views.sql"));

        // This inspectorate is set as Inspectorate on the inspector, mark, factory, installation
        // position and attraction, and its Id is passed to the registration call.
        var inspectorate = unitOfWork.DbSet<Inspectorate>().Add(new Inspectorate { Code = 7, Name = "Инспекция №7" });
        var inspector = unitOfWork.DbSet<Inspector>().Add(new Inspector { Inspectorate = inspectorate });
        // Number 1001 is the same value passed later as an argument of
        // SaveAttractionRegistrationOperation.
        new PersonDAO(unitOfWork).Add(new Person { Number = 1001, Name = "ООО \"Парк\"", InitialsName = "ООО \"Парк\"" });
        // Top group with GroupLevel 0; the subgroup on the next line gets GroupLevel 1 and this
        // group as its parent object, and the mark is attached to the subgroup.
        var group = new AttractionMarkGroupDAO(unitOfWork).Add(new AttractionMarkGroup { Name = "Карусели", GroupLevel = 0 });
        var subgroup = new AttractionMarkGroupDAO(unitOfWork).Add(new AttractionMarkGroup { Name = "Цепочные карусели", GroupLevel = 1, ParentAttractionMarkGroup = group });
        var mark = new AttractionMarkDAO(unitOfWork).Add(new AttractionMark { Name = "Вихрь", IsActive = true, AttractionMarkGroup = subgroup, Inspectorate = inspectorate });
        var factory = new AttractionOriginFactoryDAO(unitOfWork).Add(new AttractionOriginFactory { Name = "Завод аттракционов", IsActive = true, Inspectorate = inspectorate });
        // Stores the seeded rows so that the mark and factory are saved before the link between
        // them is added on the next line.
        unitOfWork.SaveChanges();
        new AttractionMarkOriginFactoryDAO(unitOfWork).AddAttractionOriginFactoryToMark(mark, new AttractionMarkOriginFactory { AttractionOriginFactory = factory, IsDefault = true });

        // The attraction and installation position are created inline and are not added to any
        // DbSet here; the registration call receives them only through this operation.
        // Registration ends one year after today.
        var operation = new AttractionOperation
        {
            Attraction = new Attraction { AttractionMark = mark, Inspectorate = inspectorate },
            OperationDate = DateTime.Today,
            OperationType = new OperationType { Id = 1, Name = "Регистрация" },
            AttractionInstallationPosition = new AttractionInstallationPosition { Name = "Парк им. Горького", Address = "ул. Крымский Вал, 9", IsActive = true, Inspectorate = inspectorate },
            WorkNumber = "ЗН-15",
            DateEndRegistration = DateTime.Today.AddYears(1)
        };
        // First special document, of type GrzAttraction, with number 15 and block serie "77".
        operation.OperationSpecialDocument.Add(new OperationSpecialDocument
        {
            SpecialDocumentType_Id = PlatformSpecialDocumentTypeConsts.GrzAttraction,
            HasSpecialDocument = true,
            SpecialDocument = new SpecialDocument { Number = 15, SerieNumber = "77 0015", SpecialDocumentBlock = new SpecialDocumentBlock { Serie = "77" } }
        });
        // Second special document, of type Drat, with number 42 and block serie "АТ".
        operation.OperationSpecialDocument.Add(new OperationSpecialDocument
        {
            SpecialDocumentType_Id = PlatformSpecialDocumentTypeConsts.Drat,
            HasSpecialDocument = true,
            SpecialDocument = new SpecialDocument { Number = 42, SerieNumber = "АТ 000042", SpecialDocumentBlock = new SpecialDocumentBlock { Serie = "АТ" } }
        });

        string errorMessage;
        // Passes the inspector and inspectorate ids, the literal 0 and false, the out error text,
        // person number 1001 and three nulls.
        new AttractionOperationDAO(unitOfWork).SaveAttractionRegistrationOperation(operation, inspector.Id, inspectorate.Id, 0, false,
            out errorMessage, 1001, null, null, null);
        // Reads the ids from the operation object after the call. The error text is appended only
        // when errorMessage differs from string.Empty.
        Console.WriteLine("Регистрация: операция {0}, аттракцион {1}{2}", operation.Id, operation.Attraction.Id, errorMessage == string.Empty ? "" : ", ошибка: " + errorMessage);
    }

    // A fresh unit of work on the same open connection; the first one has already been disposed.
    using (var unitOfWork = new UnitOfWork(connection))
    {
        int count;
        // Queries today-to-today with sort "RegistrationDate:false" and paging arguments 0 and 10;
        // the out count is printed separately from the rows returned.
        var register = new AttractionViewWebDAO(unitOfWork).GetWithPaging(null, DateTime.Today, DateTime.Today, null, null, out count,
            "RegistrationDate:false", null, null, 0, 10, 0, null);
        Console.WriteLine("Реестр: записей {0}", count);
        foreach (var item in register)
        {
            Console.WriteLine("  {0} | ГРЗ {1} | СВР {2} | марка {3} | владелец {4} ({5}) | зарегистрирован {6:d} до {7:d} | инспекция {8}",
                item.Attraction_Id, item.IssuedGRZ, item.IssuedDrat, item.AttractionMark, item.PersonName, item.PersonNumber,
                item.RegistrationDate, item.DateEndRegistration, item.Inspectorate_Id);
        }

        Console.WriteLine("История:");
        // Needs at least one register row: if the query returns none, indexing register[0] throws.
        foreach (var item in new AttractionOperationDAO(unitOfWork).GetAttractionOperationViewByAttractionId(register[0].Attraction_Id))
        {
            Console.WriteLine("  {0:d} {1} | {2} / {3} | ГРЗ {4} | СВР {5} | {6} | {7} | {8}",
                item.OperationDate, item.OperationTypeName, item.AttractionType, item.AttractionSubType, item.AttractionGrz, item.AttractionSvr,
                item.PersonName, item.InspectorateName, item.Placement);
        }
    }
}

// Runs after the connection's using block has closed it.
File.Delete(file);
