CREATE TEMP TABLE IDs (Id int);
DELETE FROM Alarm WHERE AlarmID IN (SELECT Id FROM IDs);
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'Alarm', Id, '', 0, 0, 2, strftime('%Y-%m-%d %H:%M:%f', 'now') FROM IDs;
