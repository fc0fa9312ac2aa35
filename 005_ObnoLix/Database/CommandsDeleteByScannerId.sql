DELETE FROM ScannerCommands WHERE ScannerID = @ScannerId;
