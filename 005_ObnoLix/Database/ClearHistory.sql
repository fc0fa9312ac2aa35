-- Keeps one year of data history before @Timestamp.
DELETE FROM DataHistory WHERE julianday(Date) < julianday(@Timestamp) - 365;
