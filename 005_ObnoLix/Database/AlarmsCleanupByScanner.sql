-- Keeps the newest @TotalNumOfAlarmPerScanner alarms of each scanner; returns how many were deleted for each.
CREATE TEMP TABLE AlarmsCleanup AS SELECT ScannerID, COUNT(*) - @TotalNumOfAlarmPerScanner AS DelCount FROM Alarm
    WHERE ScannerID IS NOT NULL GROUP BY ScannerID HAVING COUNT(*) > @TotalNumOfAlarmPerScanner;
DELETE FROM Alarm WHERE AlarmID IN (SELECT AlarmID FROM
    (SELECT AlarmID, row_number() OVER (PARTITION BY ScannerID ORDER BY Date DESC) AS Number FROM Alarm WHERE ScannerID IS NOT NULL)
    WHERE Number > @TotalNumOfAlarmPerScanner);
SELECT CAST(ScannerID AS int) AS ScannerID, CAST(DelCount AS int) AS DelCount FROM AlarmsCleanup;
DROP TABLE temp.AlarmsCleanup;
