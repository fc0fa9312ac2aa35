CREATE TEMP TABLE IDs (Id int);
UPDATE WorkOrder SET PortConnectionID = NULL WHERE PortConnectionID IN (SELECT Id FROM IDs);
UPDATE Alarm SET PortConnectionID = NULL WHERE PortConnectionID IN (SELECT Id FROM IDs);
DELETE FROM PortConnection WHERE Discriminator = 'PatchCord' AND Id IN (SELECT Id FROM IDs);
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'PortConnection', Id, '', 0, 0, 2, strftime('%Y-%m-%d %H:%M:%f', 'now') FROM IDs;
