SELECT Id, ObjectType, State, Value, Date, Category1, Category2 FROM DataHistory
WHERE ObjectType = @ObjectType AND (@Category1 IS NULL OR Category1 = @Category1) AND (@Category2 IS NULL OR Category2 = @Category2)
ORDER BY Date;
