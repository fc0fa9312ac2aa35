-- One sample of the data history: scanners online and offline, open alarms per category.
INSERT INTO DataHistory (ObjectType, State, Value, Date) VALUES ('Scanner', 'Online', @Online, strftime('%Y-%m-%d %H:%M:%f', 'now'));
INSERT INTO DataHistory (ObjectType, State, Value, Date) VALUES ('Scanner', 'Offline', @Offline, strftime('%Y-%m-%d %H:%M:%f', 'now'));
INSERT INTO DataHistory (ObjectType, State, Value, Date, Category1)
    SELECT 'Alarm', 'Open', COUNT(*), strftime('%Y-%m-%d %H:%M:%f', 'now'), CAST(CategoryID AS nvarchar) FROM Alarm WHERE CompletionDate IS NULL GROUP BY CategoryID;
