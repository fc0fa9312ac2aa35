SELECT AlarmID FROM Alarm WHERE ScannerID = @ScannerID;
