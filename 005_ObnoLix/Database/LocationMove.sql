-- Puts the location just before @BeforeLocationID among its siblings (last when there is no such location).
UPDATE Location SET SequentialNum = SequentialNum + 1
WHERE ParentID IS (SELECT ParentID FROM Location WHERE LocationID = @LocationID)
    AND SequentialNum >= (SELECT SequentialNum FROM Location WHERE LocationID = @BeforeLocationID)
    AND LocationID <> @LocationID;
UPDATE Location SET SequentialNum = COALESCE(
        (SELECT SequentialNum - 1 FROM Location WHERE LocationID = @BeforeLocationID),
        (SELECT MAX(s.SequentialNum) + 1 FROM Location s WHERE s.ParentID IS Location.ParentID))
WHERE LocationID = @LocationID;
