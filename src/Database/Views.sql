-- Представления, из которых DAL читает реестры и списки.
-- Простой SQL, который принимают и SQL Server, и его замена (SQLite); пакеты разделены строками GO.

-- Проверяемые лица.
CREATE VIEW vwPersonCommon AS
SELECT p.Id, p.Number, p.Version, p.Name, p.Address
FROM PersonSet p
GO

-- Реестр аттракционов: строка на аттракцион. Id и Operation_Id - операция регистрации (первая),
-- сведения о владельце, инспекции и размещении - из действующей операции (последней по дате, при равных датах - по Id).
CREATE VIEW vwAttraction AS
SELECT reg.Id AS Id,
       a.Id AS Attraction_Id,
       a.AttractionIdentity,
       reg.Id AS Operation_Id,
       p.Number AS PersonNumber,
       p.Name AS PersonName,
       cur.IsTempRegistration,
       CAST(CASE WHEN d.Id IS NULL THEN 0 ELSE 1 END AS BIT) AS IsArchive,
       i.Inspectorate_Id,
       CAST(CASE WHEN s.Id IS NULL THEN 0 ELSE 1 END AS BIT) AS IsSuspended,
       cur.DateEndRegistration,
       cur.DateEndPlacement,
       a.Grz AS IssuedGRZ,
       a.Svr AS IssuedDrat,
       m.Name AS AttractionMark,
       cur.WorkNumber,
       cur.AttractionSvr,
       co.OperationDate,
       (SELECT MAX(tc.EndCheckupDate) FROM AttractionTechnicalCheckupSet tc WHERE tc.Attraction_Id = a.Id) AS TechnicalEndCheckupDate,
       c.EndDate AS CurrentCertificateEndDate,
       s.DateSuspension,
       ro.OperationDate AS RegistrationDate,
       dop.OperationDate AS DeregistrationDate
FROM AttractionSet a
JOIN OperationSet_AttractionOperation reg ON reg.Id = (SELECT MIN(x.Id) FROM OperationSet_AttractionOperation x WHERE x.Attraction_Id = a.Id)
JOIN OperationSet ro ON ro.Id = reg.Id
JOIN OperationSet_AttractionOperation cur ON cur.Attraction_Id = a.Id
JOIN OperationSet co ON co.Id = cur.Id AND NOT EXISTS (SELECT * FROM OperationSet_AttractionOperation x JOIN OperationSet xo ON xo.Id = x.Id
    WHERE x.Attraction_Id = a.Id AND (xo.OperationDate > co.OperationDate OR xo.OperationDate = co.OperationDate AND x.Id > co.Id))
LEFT JOIN PersonSet p ON p.Id = co.Person_Id
LEFT JOIN InspectorSet i ON i.Id = co.Inspector_Id
LEFT JOIN AttractionMarkSet m ON m.Id = a.AttractionMark_Id
LEFT JOIN AttractionMarkOriginFactoryCertificateSet mc ON mc.Id = a.AttractionMarkOriginFactoryCertificate_Id
LEFT JOIN AttractionCertificateSet c ON c.Id = mc.AttractionCertificate_Id
LEFT JOIN AttractionSuspensionSet s ON s.Attraction_Id = a.Id AND s.AttractionRenewalOperation_Id IS NULL
LEFT JOIN OperationSet_AttractionDeregistrationOperation d ON d.Attraction_Id = a.Id
LEFT JOIN OperationSet dop ON dop.Id = d.Id
GO

-- Торговые марки.
CREATE VIEW vwAttractionMark AS
SELECT m.Id,
       dt.Name AS AttractionDocumentTypeText,
       rg.Name AS AttractionRiskGroupText,
       m.DocumentNumber,
       i.Code AS InspectorateCodeText,
       m.Name,
       m.Note,
       g.Name AS Mark,
       (SELECT COUNT(*) FROM AttractionSet a WHERE a.AttractionMark_Id = m.Id) AS AttractionCount
FROM AttractionMarkSet m
JOIN InspectorateSet i ON i.Id = m.Inspectorate_Id
LEFT JOIN AttractionDocumentTypeSet dt ON dt.Id = m.AttractionDocumentType_Id
LEFT JOIN AttractionRiskGroupSet rg ON rg.Id = m.AttractionRiskGroup_Id
LEFT JOIN AttractionMarkGroupSet g ON g.Id = m.AttractionMarkGroup_Id
GO

-- Проверки зарегистрированных аттракционов со спец. документами проверки.
CREATE VIEW vwAttractionCheckupOperation AS
SELECT p.Number AS PersonNumber,
       ao.Attraction_Id,
       a.Svr AS RegistrationCertificateNumber,
       b.Serie,
       sd.Number,
       o.OperationDate AS CheckupDate
FROM OperationSet_CheckupRegisteredAttractionOperation cro
JOIN OperationSet o ON o.Id = cro.Id
JOIN OperationSet_AttractionOperation ao ON ao.Id = cro.AttractionOperation_Id
JOIN AttractionSet a ON a.Id = ao.Attraction_Id
LEFT JOIN PersonSet p ON p.Id = o.Person_Id
LEFT JOIN OperationSpecialDocumentSet osd ON osd.Operation_Id = o.Id
LEFT JOIN SpecialDocumentSet sd ON sd.Id = osd.SpecialDocument_Id
LEFT JOIN SpecialDocumentBlockSet b ON b.Id = sd.SpecialDocumentBlock_Id
GO

-- Проверки аттракционов инспекторами других инспекций.
CREATE VIEW vwAttractionCheckupOtherInspectorate AS
SELECT p.Number AS PersonNumber,
       m.Name AS AttractionName
FROM OperationSet_AttractionCheckupOtherInspectorate coi
JOIN OperationSet o ON o.Id = coi.Id
LEFT JOIN PersonSet p ON p.Id = o.Person_Id
LEFT JOIN AttractionMarkSet m ON m.Id = coi.AttractionMark_Id
GO

-- Аттракционы для внешних систем. Метка изменения - номер последней операции по аттракциону.
CREATE VIEW vwAttractionExport AS
SELECT a.Id AS Attraction_Id,
       MAX(o.Id) AS UpdateTimestamp
FROM AttractionSet a
JOIN (SELECT Id, Attraction_Id FROM OperationSet_AttractionOperation
      UNION ALL
      SELECT Id, Attraction_Id FROM OperationSet_AttractionDeregistrationOperation) o ON o.Attraction_Id = a.Id
GROUP BY a.Id
GO

-- Аттракционы для АПК ОДОПМ: тип места установки по действующей операции (как в vwAttraction).
CREATE VIEW vwAttractionForOdopm AS
SELECT a.Id AS Attraction_Id,
       ip.AttractionInstallationPositionType_Id
FROM AttractionSet a
JOIN OperationSet_AttractionOperation cur ON cur.Attraction_Id = a.Id
JOIN OperationSet co ON co.Id = cur.Id AND NOT EXISTS (SELECT * FROM OperationSet_AttractionOperation x JOIN OperationSet xo ON xo.Id = x.Id
    WHERE x.Attraction_Id = a.Id AND (xo.OperationDate > co.OperationDate OR xo.OperationDate = co.OperationDate AND x.Id > co.Id))
JOIN AttractionInstallationPositionSet ip ON ip.Id = cur.AttractionInstallationPosition_Id
GO

-- Места установки аттракционов.
CREATE VIEW vwAttractionInstallationPosition AS
SELECT ip.Id,
       ip.Name,
       ip.Address,
       i.Code AS InspectorateCode,
       ip.IsActive
FROM AttractionInstallationPositionSet ip
JOIN InspectorateSet i ON i.Id = ip.Inspectorate_Id
GO
