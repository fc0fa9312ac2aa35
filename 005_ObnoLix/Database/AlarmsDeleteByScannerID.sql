CREATE TEMP TABLE ScannerAlarms AS SELECT AlarmID AS Id FROM Alarm WHERE ScannerID = @ScannerID;
DELETE FROM Alarm WHERE AlarmID IN (SELECT Id FROM ScannerAlarms);
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'Alarm', Id, '', 0, 0, 2, strftime('%Y-%m-%d %H:%M:%f', 'now') FROM ScannerAlarms;
DROP TABLE temp.ScannerAlarms;
