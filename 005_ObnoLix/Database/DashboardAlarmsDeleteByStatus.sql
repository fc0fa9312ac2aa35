DELETE FROM DashboardAlarm WHERE SendStatus = @Status;
