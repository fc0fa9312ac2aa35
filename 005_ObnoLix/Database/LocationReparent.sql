UPDATE Location SET ParentID = NULLIF(@NewParentID, 0),
    SequentialNum = (SELECT COALESCE(MAX(SequentialNum), 0) + 1 FROM Location WHERE ParentID IS NULLIF(@NewParentID, 0))
WHERE LocationID = @LocationID;
