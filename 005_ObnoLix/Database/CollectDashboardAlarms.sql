INSERT INTO DashboardAlarm (Message, CreateDate, SendStatus, Parameters)
    SELECT Message, Date, 0, Parameters FROM Alarm WHERE julianday(Date) > julianday(@Timestamp);
