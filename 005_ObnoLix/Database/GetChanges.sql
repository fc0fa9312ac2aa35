-- The changes made after each monitored object's time stamp: to the object itself (MonitoringType 0), to its
-- children (1) or to any row of its table (2).
CREATE TEMP TABLE Objects (Id int, TimeStamp datetime, EntityTypeName nvarchar, MonitoringType int, TempId int);
SELECT c.EntityID, c.EntityType, c.Status, c.ParentEntityType, c.ParentID, c.OldParentID, c.TimeStamp, o.TempId
FROM Change c JOIN Objects o ON julianday(c.TimeStamp) > julianday(o.TimeStamp)
    AND ((o.MonitoringType = 0 AND c.EntityType = o.EntityTypeName AND c.EntityID = o.Id)
        OR (o.MonitoringType = 1 AND c.ParentEntityType = o.EntityTypeName AND (c.ParentID = o.Id OR c.OldParentID = o.Id))
        OR (o.MonitoringType = 2 AND c.EntityType = o.EntityTypeName))
ORDER BY c.TimeStamp;
