-- The locations below @ParentID (0: the top) down to @Level levels.
WITH RECURSIVE Tree (LocationID, Depth) AS (
    SELECT LocationID, 1 FROM Location WHERE ParentID IS NULLIF(@ParentID, 0)
    UNION ALL
    SELECT l.LocationID, t.Depth + 1 FROM Location l JOIN Tree t ON l.ParentID = t.LocationID WHERE t.Depth < @Level)
SELECT l.* FROM Location l JOIN Tree t ON t.LocationID = l.LocationID ORDER BY l.SequentialNum;
