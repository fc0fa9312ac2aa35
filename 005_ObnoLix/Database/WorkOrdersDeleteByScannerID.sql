CREATE TEMP TABLE ScannerWorkOrders AS SELECT WoID AS Id FROM WorkOrder WHERE ScannerID = @ScannerId;
UPDATE Alarm SET WorkOrderID = NULL WHERE WorkOrderID IN (SELECT Id FROM ScannerWorkOrders);
DELETE FROM WorkOrder WHERE WoID IN (SELECT Id FROM ScannerWorkOrders);
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'WorkOrder', Id, '', 0, 0, 2, strftime('%Y-%m-%d %H:%M:%f', 'now') FROM ScannerWorkOrders;
DROP TABLE temp.ScannerWorkOrders;
