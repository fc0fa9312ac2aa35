-- Keeps the newest @TotalNumOfAlarmPerCategory alarms of each category; returns how many were deleted for each.
CREATE TEMP TABLE AlarmsCleanup AS SELECT CategoryID, COUNT(*) - @TotalNumOfAlarmPerCategory AS DelCount FROM Alarm
    WHERE CategoryID IS NOT NULL GROUP BY CategoryID HAVING COUNT(*) > @TotalNumOfAlarmPerCategory;
DELETE FROM Alarm WHERE AlarmID IN (SELECT AlarmID FROM
    (SELECT AlarmID, row_number() OVER (PARTITION BY CategoryID ORDER BY Date DESC) AS Number FROM Alarm WHERE CategoryID IS NOT NULL)
    WHERE Number > @TotalNumOfAlarmPerCategory);
SELECT CAST(CategoryID AS int) AS CategoryID, CAST(DelCount AS int) AS DelCount FROM AlarmsCleanup;
DROP TABLE temp.AlarmsCleanup;
