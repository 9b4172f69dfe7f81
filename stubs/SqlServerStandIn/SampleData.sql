-- Sample fitting database for the SQL Server stand-in: a few devices, one for each case the
-- reports show. The analysis covers implant types from 20 up (Controller.LowestReportedImplantTypeId).
CREATE TABLE Patient (PatientID INT PRIMARY KEY, FirstName NVARCHAR(50), LastName NVARCHAR(50),
    BirthDate DATETIME, Archived INT);
CREATE TABLE Implant (ImplantID INT PRIMARY KEY, PatientID INT, ElectronicSerialNumber NVARCHAR(20),
    ImplantTypeID INT, ImplantedDate DATETIME, SideTypeID INT, IsActive INT, Archived INT);
CREATE TABLE EFIMeasurement (EFIMeasurementID INT PRIMARY KEY, ImplantID INT, CreationDate DATETIME,
    DataValues NVARCHAR(2000), Archived INT);

INSERT INTO Patient VALUES
    (1, 'Ada', 'Lovelace', '1950-03-01', 0),
    (2, 'Brian', 'Moore', '1961-07-12', 0),
    (3, 'Carla', 'Diaz', '1975-11-30', 0),
    (4, 'Dan', 'Evans', '1982-05-05', 0),
    (5, 'Eva', 'Fischer', '1990-01-20', 0),
    (6, 'Frank', 'Green', '1948-09-09', 0),
    (7, 'Gina', 'Hall', '2001-02-14', 0),
    (8, 'Hugo', 'Ives', '1955-06-06', 1),
    (9, 'Iris', 'Jones', '1969-12-24', 0);

-- Serials in [1000000, 2000000) go to the first block of the reports, all others to the second.
INSERT INTO Implant VALUES
    (1, 1, '1000001', 20, '2019-01-10', 1, 1, 0),
    (2, 2, '1000002', 20, '2019-02-10', 2, 1, 0),
    (3, 3, '1500000', 21, NULL, 1, 1, 0),
    (4, 4, '1999999', 20, '2019-04-10', 2, 1, 0),
    (5, 5, '1000005', 20, '2019-05-10', 1, 1, 0),
    (6, 6, '2500000', 21, '2019-06-10', 2, 1, 0),
    (7, 7, 'AB12345', 21, '2019-07-10', NULL, 1, 0),
    (8, 8, '1000008', 20, '2019-08-10', 1, 1, 0),
    (9, 9, '1000009', 10, '2019-09-10', 1, 1, 0);

-- The 16 electrode impedances of each measurement, fewer for an incomplete one. The lowest
-- ratio to the first complete measurement (rMin) makes the case: Lovelace 0.40 high, Moore 0.52
-- moderate, Diaz 0.60 flagged but no problem, Evans no drop, Fischer one complete measurement
-- only, Green 0.30 high, Hall no drop; Ives is archived and Jones's implant type is not covered.
CREATE TEMP TABLE Sample (EFIMeasurementID INT, ImplantID INT, CreationDate DATETIME, Impedances TEXT);
INSERT INTO Sample VALUES
    (1, 1, '2020-01-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (2, 1, '2021-01-15 10:00:00', '10,10,10,10,4,10,10,10,10,10,10,10,10,10,10,10'),
    (3, 2, '2020-02-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (4, 2, '2020-08-15 10:00:00', '9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9'),
    (5, 2, '2021-02-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,5.2,10,10'),
    (6, 3, '2020-03-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (7, 3, '2021-03-15 10:00:00', '6,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (8, 4, '2020-04-15 10:00:00', '8,8,8,8,8,8,8,8,8,8,8,8,8,8,8,8'),
    (9, 4, '2021-04-15 10:00:00', '8,9,8,9,8,9,8,9,8,9,8,9,8,9,8,9'),
    (10, 5, '2020-05-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (11, 5, '2021-05-15 10:00:00', '10,10,10,10,10,10,10,10'),
    (12, 6, '2020-06-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (13, 6, '2021-06-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,3'),
    (14, 7, '2020-07-15 10:00:00', '7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7'),
    (15, 7, '2021-07-15 10:00:00', '7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7'),
    (16, 8, '2020-08-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (17, 8, '2021-08-15 10:00:00', '1,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (18, 9, '2020-09-15 10:00:00', '10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10'),
    (19, 9, '2021-09-15 10:00:00', '1,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10');

-- DataValues holds electrode k's impedance at position k(k+1)/2 (1, 3, 6 ... 136) and other
-- values (0) between them, up to the last impedance given.
INSERT INTO EFIMeasurement
    SELECT EFIMeasurementID, ImplantID, CreationDate,
        (WITH RECURSIVE Position(p, k) AS (
            SELECT 1, 1
            UNION ALL
            SELECT p + 1, CASE WHEN k * (k + 1) / 2 = p THEN k + 1 ELSE k END FROM Position
            WHERE p < (length(Impedances) - length(replace(Impedances, ',', '')) + 1)
                * (length(Impedances) - length(replace(Impedances, ',', '')) + 2) / 2)
         SELECT group_concat(CASE WHEN k * (k + 1) / 2 = p THEN ab_GetDataValue(k, Impedances) ELSE '0' END, ',')
         FROM Position),
        0
    FROM Sample;
DROP TABLE Sample;
