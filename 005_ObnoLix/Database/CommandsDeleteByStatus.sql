DELETE FROM ScannerCommands WHERE Status = @Status;
