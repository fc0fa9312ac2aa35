CREATE TEMP TABLE IDs (Id int);
UPDATE Alarm SET WorkOrderID = NULL WHERE WorkOrderID IN (SELECT Id FROM IDs);
DELETE FROM WorkOrder WHERE WoID IN (SELECT Id FROM IDs);
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'WorkOrder', Id, '', 0, 0, 2, strftime('%Y-%m-%d %H:%M:%f', 'now') FROM IDs;
