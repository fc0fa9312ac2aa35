DELETE FROM DataHistory;
